/*
 * Keeps a pool of rows cloned from ItemObj under a UIGrid and maps each clone by item index in
 * loopDic, so a long dataList is shown with only LoopCount lines. headIndex and endIndex count
 * lines: lines headIndex to endIndex - 1 are live, and an item index is its line * CountPerLine
 * plus its column. InitGrid, or Unity's Start, finds the parent UIPanel, places the grid at the
 * panel's top, clears the children, builds the lines, lays them out and fills them. Afterwards
 * UIScrollList calls ItemAddOne and ItemMinusOne while scrolling; each moves one line from one end
 * to the other and binds new data to it.
 */
using UnityEngine;
using System.Collections.Generic;
namespace Pal{
	[RequireComponent(typeof(UIGrid))]
	public class UIScrollListGrid:MonoBehaviour {
		protected UIGrid _uiGrid;
		/// <summary>
		/// Assigned by UIScrollList.Start and used to refresh the scrollbars once the rows are
		/// built.
		/// </summary>
		public UIScrollList _uiScrollListParent;
	public GameObject ItemObj;
	protected int loopCount;
	/// <summary>
	/// Set by Start; InitListItem builds rows only after this is true.
	/// </summary>
	protected bool isInital;
	
	protected UIPanel mPanel;
	protected int headIndex;//显示的子项队列头
	/// <summary>
	/// Exclusive, so endIndex - headIndex is the number of live lines.
	/// </summary>
	protected int endIndex;//显示的子项队列尾部的下一个项
	
	/// <summary>
	/// The list of items that are inside this list
	/// </summary>
	protected List<object> dataList = new List<object>();
	/// <summary>
	/// Dictionary of loop display items add by user
	/// </summary>
	protected Dictionary<int,UIDisplay> loopDic=new Dictionary<int, UIDisplay>();
	
	public virtual float cellHeight{
		get {
			return uiGrid.cellHeight;
		}
	}
	
	public virtual float cellWidth{
		get {
			return uiGrid.cellWidth;
		}
	}
	
	/// <summary>
	/// Keeps the caller's list reference rather than a copy, then reruns the whole setup.
	/// </summary>
	public virtual void InitGrid(List<object> DataList,GameObject itemObj){
			dataList=DataList;
			ItemObj=itemObj;
			Start();
			
		}
		
		protected virtual void Start() {
			mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
			InitPos();
			isInital=true;
			
			InitListItem();
			
			InitRefresh();
			
		}
		
		
		
		[ContextMenu("InitPos")]
		/// <summary>
		/// 根据scrollview的大小和中间goods列数，初始化第一个goods显示的位置
		/// </summary>
		protected virtual void InitPos(){
			// With cellWidth 100, 3 per line and zero clip offsets, originX = 50 - 150 = -100,
			// which centers the middle column at 0. With a panel height of 400 and cellHeight 100,
			// originY = 150, which puts the first row half a cell below the top. Both values are
			// then multiplied by this object's own scale.
			float originX=uiGrid.cellWidth/2-uiGrid.cellWidth*CountPerLine/2+mPanel.clipOffset.x+mPanel.baseClipRegion.x;
			float originY=mPanel.height/2-(uiGrid.cellHeight/2)+mPanel.clipOffset.y+mPanel.baseClipRegion.y;
			Vector3 temp=this.transform.localScale;
			originX*=temp.x;
			originY*=temp.y;
			
			transform.localPosition=new Vector3(originX,originY,0);	
		}
		/// <summary>
		/// 刷新整个列表
		/// </summary>
	public virtual void Refresh(){
	
		// Walks the live item indices; slots past ItemCount, such as the rest of a partly filled
		// last line, are hidden.
		for (int i = headIndex,end=EndItemIndex; i < end; i++) {
			if(loopDic.ContainsKey(i)){
				UIDisplay cell=loopDic[i];
				if(i<ItemCount){
					cell.Refresh(dataList[i]);
				}else{
					cell.Hide();
				}
			}
		}
		
	}
		
		
		/// <summary>
		/// 初始化一个GoodsList的样子:<br/>
		/// 1.删除所有自己的子项,<br/>
		/// 2.添加一个goods样本划到所有的位置,<br/>
		/// 3.整体重排采用NGUI的UIGrid.Reposition<br/>
		/// </summary>
	protected virtual void InitListItem(){

		if(ItemObj!=null&&isInital){
			loopDic.Clear();
			
			List<GameObject> list=new List<GameObject>();
			foreach(Transform child in this.transform){
				list.Add(child.gameObject);
			}
			// The children are collected first and then destroyed immediately, so none of them
			// remain when the grid repositions during this same call.
			GameObject[] childObj=list.ToArray();
			
			for (int i = 0; i < list.Count; i++) {
				DestroyImmediate(childObj[i]);
			}
			endIndex=0;
			headIndex=0;
			
			//创建子项
			
			for (int i = 0; i < LoopCount; i++) {
				AddOneChild();
			}
			
			// Gives the new rows their starting grid positions; ItemAddOne and ItemMinusOne later
			// move rows by hand.
			uiGrid.Reposition();
		}
		
		if(_uiScrollListParent!=null){
			_uiScrollListParent.UpdateScrollbars(true);
		}
		
	}
		
		/// <summary>
		/// 增加一个项，会加到endIndex的位置，队尾
		/// </summary>
		protected virtual void AddOneChild(){
			// Adds one full line of CountPerLine clones, named with three zero-padded digits such
			// as "007". endIndex grows only after the loop, so every key shares the same base.
			for (int i = 0; i < CountPerLine; i++) {
				GameObject obj = NGUITools.AddChild(gameObject, ItemObj);
				obj.SetActive(true);

				obj.name=string.Format("{0:d3}",EndItemIndex+i);
				UIDisplay cell=obj.GetComponent<UIDisplay>();

				loopDic.Add(EndItemIndex+i, cell);
			}
			
			
			
			endIndex++;
		}
		
		/// <summary>
	    /// Initial refresh
		/// </summary>
		protected virtual void InitRefresh() {
			
			// The keys run from 0 up to the pool size because the pool was just rebuilt from index
			// 0.
			for (int i = 0,count=loopDic.Count; i < count; i++) {
				if(dataList.Count>i){					
						loopDic[i].Refresh(dataList[i]);

				}else{
					loopDic[i].Hide();
				}
			
			}
			            

			
			
			
		}
		

		
		/// <summary>
		/// Index by 1
		/// </summary>
		public virtual void ItemAddOne(){
			// Moves the head line to the tail: with 2 per line, head 0 and end 5, keys 0 and 1
			// become 10 and 11. They are placed at y = -cellHeight * 5 and shown or hidden, and
			// then head becomes 1 and end becomes 6.
			if(EndItemIndex<ItemCount){
			for (int i = 0,count=CountPerLine; i < count; i++) {
				int headItemIndex=HeadItemIndex+i;
				int endItemIndex=EndItemIndex+i;

					UIDisplay cell=loopDic[headItemIndex];


					loopDic.Remove(headItemIndex);
					loopDic.Add(endItemIndex,cell);

					if(endItemIndex<ItemCount){
						cell.Refresh(dataList[endItemIndex]);

					}else{
						cell.Hide();
					}


					Vector3 v=cell.transform.localPosition;
					// x is kept so each clone stays in its column.
					cell.transform.localPosition=new Vector3(v.x,-uiGrid.cellHeight*endIndex,v.z);		
				
			}

			headIndex++;
			endIndex++;
			}
		}
		/// <summary>
		/// Index minus 1
		/// </summary>
		public virtual void ItemMinusOne(){

			if(headIndex>0){
				// Both counters drop first, so EndItemIndex now marks the last live line to be
				// recycled and HeadItemIndex marks the line being revealed; with 2 per line, head
				// 1 and end 6, keys 10 and 11 become 0 and 1.
				headIndex--;
				endIndex--;
			
				for (int i = 0,count=CountPerLine; i <count; i++) {
					int endItemIndex=EndItemIndex+i;
					int headItemIndex=HeadItemIndex+i;
					UIDisplay cell=loopDic[endItemIndex];
					

					loopDic.Remove(endItemIndex);
					loopDic.Add(headItemIndex,cell);
					cell.Refresh(dataList[headItemIndex]);

					// The new head line is placed one cellHeight above the first item of the
					// former head line.
					UIDisplay headItem=loopDic[HeadItemIndex+CountPerLine];
					float y=headItem.transform.localPosition.y;
					
					Vector3 cV=cell.transform.localPosition;
					cell.transform.localPosition=new Vector3(cV.x,y+uiGrid.cellHeight,cV.z);
				}
			}
		}
		
		
		/// <summary>
		/// 最后要再加 1 ，为了防止有些不自然的效果，比如直接滚动到让所有显示Item不能铺满
		/// </summary>
		public virtual int LoopCount{
		get{
				// Computed on first read and kept while it is non-zero.
				if(loopCount==0&&ItemObj!=null) {
					if(uiGrid.arrangement==UIGrid.Arrangement.Vertical){
						loopCount=Mathf.CeilToInt(mPanel.height/uiGrid.cellHeight);
					}else{
						loopCount=Mathf.CeilToInt(mPanel.width/uiGrid.cellWidth);
					}
					
					loopCount=Mathf.CeilToInt(mPanel.height/uiGrid.cellHeight);			
					// The stored count is ceil(panel height / cellHeight) plus one spare line, so
					// a height of 450 with cellHeight 100 gives 6.
					loopCount++;
				}
				return loopCount;
		}}
		
		public virtual int CountPerLine {get{
			// A maxPerLine of 0 is treated as one item per line.
			if(uiGrid.maxPerLine==0){
				return 1;
			}else{
				return _uiGrid.maxPerLine;
			}
			}}
		
		public virtual int ItemCount{
			get{
				return dataList.Count;
			}
		}
		
		public virtual int ItemCount_MOD{
			get{
				return dataList.Count%CountPerLine;
			}
		}
		
		public virtual int ItemLineCount{
			get{
				// Rounds up: 25 items at 3 per line give 8 lines with 1 item left over, so 9
				// lines.
				int lineCount=ItemCount/CountPerLine;
				if(ItemCount_MOD>0){
					lineCount++;
				}
				return lineCount;
			}
		}
		
		public int HeadItemIndex{
			get{
				return headIndex*CountPerLine;
			}
		}
		public int HeadIndex{
			get{
				return headIndex;
			}
		}
		
		public int EndIndex{
			get{
				
				return endIndex;
			}
		}
		
		public int EndItemIndex{
			get{
				return endIndex*CountPerLine;
			}
		}
		public virtual UIGrid uiGrid{
			get {
				if(_uiGrid==null){
					_uiGrid=GetComponent<UIGrid>();
				}
				return _uiGrid;
			}
		}
	}
}
