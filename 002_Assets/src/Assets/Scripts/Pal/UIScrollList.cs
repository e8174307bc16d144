/*
 * Extends UIScrollView for a list whose UIScrollListGrid keeps only a small pool of rows. As the
 * content moves, CheckMove builds up the vertical movement and has the grid recycle one row from
 * head to tail, or back, for each cellHeight passed. newBounds enlarges the bounds of the live
 * rows by the rows that are not currently built, so UpdateScrollbars can size the scrollbars for
 * the whole list. Start links the grid back to this list before the base setup runs.
 */
using UnityEngine;
namespace Pal{
	public class UIScrollList:UIScrollView {

		public UIScrollListGrid listGrid;
		protected float moveOffsets;
		
		protected UIPanel _mPanel;
		protected UIPanel uiPanel{
			get{
				if(_mPanel==null){
					_mPanel=GetComponent<UIPanel>();
				}
				return _mPanel;
			}
		}
	#region 重写父类方法
		public override void Start() {
			if(listGrid==null){
				listGrid=GetComponentInChildren<UIScrollListGrid>();
			}
			// The grid uses this back reference to refresh the scrollbars after it builds its
			// rows.
			listGrid._uiScrollListParent=this;
			
			base.Start();
		}

	    public Bounds newBounds {
	        get {
				Bounds b = bounds;
				if(listGrid==null){
					listGrid=GetComponentInChildren<UIScrollListGrid>();
					if(listGrid==null){
						Debug.LogWarning(" newBounds: listGrid is null for "+gameObject.name);
						return b;
					}
				}
				
				// Lines outside the pool: with ItemLineCount 20, HeadIndex 3 and EndIndex 10,
				// moreLine = 14 and offsetLine = 8.
				int moreLine= listGrid.ItemLineCount-(listGrid.EndIndex-1)+listGrid.HeadIndex;
				int offsetLine= listGrid.ItemLineCount-(listGrid.EndIndex-1)-listGrid.HeadIndex;
				// Moving the center down by offsetLine/2 cells while the size grows by moreLine
				// cells extends the top by HeadIndex lines and the bottom by ItemLineCount -
				// EndIndex + 1 lines; the example gives 3 above and 11 below.
				Vector3 virCenter=b.center+new Vector3(0,-offsetLine*listGrid.cellHeight*0.5f,0);
				Vector3 virSize=b.size+new Vector3(0,moreLine*listGrid.cellHeight,0);
				
				
				b = new Bounds(virCenter,virSize);
				
				return b;
	        }
	    }

		public override void MoveRelative (Vector3 relative)
		{
			
			// Runs before the base move so the pool is recycled for the same delta.
			CheckMove(relative);
			base.MoveRelative (relative);
		}
		public void MoveRelative(int index) {
			Vector3 moveVector;
			float lineCountPerView=0;
			if(listGrid.uiGrid.arrangement==UIGrid.Arrangement.Vertical){
				lineCountPerView=GetComponent<UIPanel>().GetViewSize().y/listGrid.cellHeight;
				int count=listGrid.ItemCount;
				// Nothing moves when every line already fits in the view.
				if(listGrid.ItemLineCount<lineCountPerView){
					return ;
				}
				index/=listGrid.CountPerLine;
				count=count%listGrid.CountPerLine==0?count/listGrid.CountPerLine:count/listGrid.CountPerLine+1;
				float offsets=index>count-lineCountPerView?count-lineCountPerView:index;
				moveVector=new Vector3(0,offsets*listGrid.cellHeight,0);
			}else{
				lineCountPerView=GetComponent<UIPanel>().GetViewSize().x/listGrid.cellWidth;
				int count=listGrid.ItemCount;
				if(listGrid.ItemLineCount<lineCountPerView){
					return ;
				}
				index/=listGrid.CountPerLine;
				count=count%listGrid.CountPerLine==0?count/listGrid.CountPerLine:count/listGrid.CountPerLine+1;
				float offsets=index>count-lineCountPerView?count-lineCountPerView:index;
				// A horizontal list uses cellWidth and moves along x.
				moveVector=new Vector3(offsets*listGrid.cellWidth,0);
			}
			
			MoveRelative(moveVector);
			
		}
		
		protected virtual void CheckMove(Vector3 relative){
			if(listGrid==null){
				listGrid=GetComponentInChildren<UIScrollListGrid>();
			}
			// With cellHeight 100, a total of 250 recycles two rows toward the tail and leaves 50;
			// a negative total walks rows back while HeadIndex is above 0.
			moveOffsets+=relative.y;
			while(moveOffsets>listGrid.cellHeight&&listGrid.EndItemIndex<listGrid.ItemCount){
				listGrid.ItemAddOne();
				moveOffsets-=listGrid.cellHeight;
			}
			while(moveOffsets<0&&listGrid.HeadIndex>0){
				listGrid.ItemMinusOne();
				moveOffsets+=listGrid.cellHeight;
			}
		}
		/// <summary>
		/// Follows the base scroll view logic but measures the content with newBounds instead of
		/// the live-row bounds.
		/// </summary>
		public override void UpdateScrollbars (bool recalculateBounds)
		{
			if (mPanel == null) return;
		
			
			mCalculatedBounds = false;
			mShouldMove = shouldMove;
		
			if (horizontalScrollBar != null || verticalScrollBar != null)
			{
				Bounds b = newBounds;
				Vector2 bmin = b.min;
				Vector2 bmax = b.max;
				
			
				if (horizontalScrollBar != null && bmax.x > bmin.x)
				{
					Vector4 clip = mPanel.finalClipRegion;
					int intViewSize = Mathf.RoundToInt(clip.z);
					// An odd size is made even so the half is whole: 301 becomes 300, so the half
					// is 150.
					if ((intViewSize & 1) != 0) intViewSize -= 1;
					float halfViewSize = intViewSize * 0.5f;
					halfViewSize = Mathf.Round(halfViewSize);
			
					// Soft clipping shrinks the usable view by the softness on that axis.
					if (mPanel.clipping == UIDrawCall.Clipping.SoftClip) halfViewSize -= mPanel.clipSoftness.x;
			
					float contentSize = bmax.x - bmin.x;
					float viewSize = halfViewSize * 2f;
					float contentMin = bmin.x;
					float contentMax = bmax.x;
					float viewMin = clip.x - halfViewSize;
					float viewMax = clip.x + halfViewSize;
			
					// contentMin becomes how far the content reaches before the view start, and
					// contentMax how far it reaches past the view end.
					contentMin = viewMin - contentMin;
					contentMax -= viewMax;
					UpdateScrollbars(horizontalScrollBar as UIScrollBar, contentMin, contentMax, contentSize, viewSize, false);
				}
			
				if (verticalScrollBar != null && bmax.y > bmin.y)
				{
					Vector4 clip = mPanel.finalClipRegion;
					int intViewSize = Mathf.RoundToInt(clip.w);
					if ((intViewSize & 1) != 0) intViewSize -= 1;
					float halfViewSize = intViewSize * 0.5f;
					halfViewSize = Mathf.Round(halfViewSize);
			
					if (mPanel.clipping == UIDrawCall.Clipping.SoftClip) halfViewSize -= mPanel.clipSoftness.y;
			
					float contentSize = bmax.y - bmin.y;
					float viewSize = halfViewSize * 2f;
					float contentMin = bmin.y;
					float contentMax = bmax.y;
					float viewMin = clip.y - halfViewSize;
					float viewMax = clip.y + halfViewSize;
			
					contentMin = viewMin - contentMin;
					contentMax -= viewMax;
					UpdateScrollbars(verticalScrollBar as UIScrollBar, contentMin, contentMax, contentSize, viewSize, true);
				}
			}
		}

		#endregion

	}
}
