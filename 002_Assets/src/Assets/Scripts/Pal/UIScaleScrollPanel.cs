/*
 * Lays out child items in a horizontal row around a selected index, lets the user drag that row,
 * and on release snaps the item nearest the panel origin into the center. Items come in through
 * AddContent, and Reposition then places each one at (i - currentIndex) * cellWidth and has it set
 * its own scale. Drag scales screen deltas by DragScale and shifts every item. Press, on a release
 * that follows a drag, picks the item with the smallest |x|, updates the index, invokes
 * m_onCurIndexChange and shifts all items by that offset. cellCount mirrors childrenItem.Count,
 * and the loops use it as their bound.
 */
using UnityEngine;
using System.Collections.Generic;
using Pal;

namespace Pal {
	 public class UIScaleScrollPanel : MonoBehaviour {
	/// <summary>
	/// Receives the current index each time m_onCurIndexChange is invoked.
	/// </summary>
	public delegate void OnCurIndexChange(int curIndex);
	public enum ScaleType{
		Shrink,
		Magnify,
	}
		public ScaleType mScaleType=ScaleType.Magnify;
		public int cellWidth=110;
		/// <summary>
		/// Awake turns this into deltaScale = |1 - scaleFactor|, so 0.8 gives 0.2; it must be set
		/// before Awake runs.
		/// </summary>
		public float scaleFactor;
		public bool DragEnable=true;
	
		
		
		[SerializeField]private int _curIndex;
		protected int cellCount;
		protected List<UIScaleScrollItem> childrenItem=new List<UIScaleScrollItem>();
		protected Vector3 scale = new Vector3(1f, 0f, 0f);
		protected bool isDrag;
		protected float deltaScale;
		/// <summary>
		/// A negative value means not yet computed; DragScale fills it on first read and keeps it.
		/// </summary>
		protected float dragScale=-1 ;
		protected int currentIndex{
			get	{
				return _curIndex;
			}
			set{
				_curIndex=value;
			}
		}
		protected Vector3 dragInDevice=Vector3.zero;
		
		public virtual float DragScale{
			get{
				if(dragScale<0){
					float width = Screen.width;
					// Converts screen pixels to UI units: a manualWidth of 1280 on a
					// 640-pixel-wide screen gives 2, so a 10-pixel drag moves the items by 20.
					dragScale = UIRoot.instance.manualWidth / width;
				}
				return dragScale;
			}
		}
		public int CurrentIndex{
			get{	
				return currentIndex;
			}
		}
		public OnCurIndexChange m_onCurIndexChange;
		
		protected virtual  void Awake(){
			// Fixed once here; changing scaleFactor afterwards does not update deltaScale.
			deltaScale=Mathf.Abs(1-scaleFactor);
		}
		
		public virtual void Reset(){
			if(childrenItem.Count>0){
				for (int i = 0; i < childrenItem.Count; i++) {
					// Only the item GameObjects are destroyed; the list is emptied on the next
					// line so cellCount drops to 0.
					GameObject.Destroy(childrenItem[i].gameObject);
				}
			}
			childrenItem.Clear();
			cellCount=childrenItem.Count;
		}
		public virtual void AddContent(UIScaleScrollItem item){
			// Only reparents and resets the item; its real slot is set by a later Reposition.
			item.transform.parent=transform;
			item.transform.localPosition=Vector3.zero;
			item.transform.localScale=Vector3.one;
			childrenItem.Add(item);
			item.Init();
			cellCount=childrenItem.Count;
		}
		    /// <summary>
		    /// Invokes the callback only when the index actually changes, but always re-lays out
		    /// the row.
		    /// </summary>
		    public virtual void Reposition(int centerIndex){
				if(currentIndex!=centerIndex){
					currentIndex=centerIndex;
					if(m_onCurIndexChange!=null){
						m_onCurIndexChange(currentIndex);
					}
				}
				Reposition();
		}
		    public virtual void RepositionCenter() {
				// Picks the middle item: 5 items give index 2, while 4 items give 2, which the
				// even-count step below lowers to 1.
				if(currentIndex!=cellCount/2){
					currentIndex=cellCount/2;
				}
			
				if(cellCount%2==0&&currentIndex>0){
					currentIndex--;
				}
			
				
				// Unlike Reposition(int), this invokes the callback even when the index did not
				// change.
				if(m_onCurIndexChange!=null){
					m_onCurIndexChange(currentIndex);
				}
				Reposition();
		}
		//按照当前的index间距重新排布
		    public virtual void Reposition(){
				for (int i = 0; i < cellCount; i++)
		        {
					// Pushes the layout parameters to the item before it is positioned and scaled.
					childrenItem[i].ResetValue(mScaleType,cellWidth,scaleFactor,deltaScale);
		            Transform transf = childrenItem[i].transform;
		            transf.parent = transform;
		            Vector3 temp=transf.localPosition;
		            // With currentIndex 2 and cellWidth 110, item 0 goes to x = -220, item 2 to 0
		            // and item 4 to 220; y and z are kept.
		            transf.localPosition = new Vector3((i - currentIndex) *cellWidth, temp.y, temp.z);
					
					childrenItem[i].SetScale();
		        }
		        
		}
		/// <summary>
		/// 移动子项位置
		/// </summary>
		/// <param name="delta"></param>
		public virtual void MoveItem(Vector3 delta){
			if(!DragEnable){
				return;
			}
			for (int i = 0; i <cellCount; i++) {
				// Only the x component is passed on, so items move horizontally only.
				childrenItem[i].MoveItem(delta.x);
			}
		}
		/// <summary>
		/// Rescales items at their current positions without moving them.
		/// </summary>
		public virtual void TweenItem(){
			for (int i = 0; i <cellCount; i++) {
				childrenItem[i].SetScale();
			}
		}
		
		public virtual void Press(bool isPress,UIScaleScrollItem content){
			if(!DragEnable){
				return;
			}
			// Acts only on release; a press does nothing.
			if (enabled && gameObject.active && !isPress)
		    {
		        if(isDrag){//选中中间的项，并且停止滚动

					// Item 0 is the first candidate, and the strict < keeps the lower index on
					// ties.
					float chooseItemX=childrenItem[0].transform.localPosition.x;
		            //选中的最小元素
		            int chooseIndex = 0;

		            for (int i = 1; i < childrenItem.Count; i++)
		            {
		                if (Mathf.Abs(childrenItem[i].transform.localPosition.x) < Mathf.Abs(chooseItemX))
		                {
		                    chooseItemX=childrenItem[i].transform.localPosition.x;
		                    chooseIndex = i;
		                }
		            }
		            if(currentIndex!=chooseIndex){
						currentIndex=chooseIndex;
		            	if(m_onCurIndexChange!=null){
							m_onCurIndexChange(currentIndex);
						}
		           	}
		            // Shifting every item by -chooseItemX lands the chosen one at x = 0; if it sat
		            // at 35, all items move by -35.
		            MoveItem(new Vector3(-chooseItemX, 0, 0));
					TweenItem();
		                
		        }
                // Cleared so a later release without a drag does not snap again.
                isDrag = false;

                
		    }
		}
		public virtual void Drag(Vector2 delta){
			if(!DragEnable){
				return;
			}
			
			// Marks a drag so the next release snaps to the nearest item.
			isDrag=true;
		    delta *= DragScale;
			dragInDevice.x = delta.x;
		    dragInDevice.y =delta.y;
		    MoveItem(dragInDevice);
			
			
		}
		
		
		
		
	}
}
