/*
 * Drives a two-page flip view inside a UIPanel: two UIPageGrid children take turns as the visible
 * center page and as the buffer page that holds the neighbour being dragged in. OnDrag and
 * SetOffset add each drag step to pageUtil.MoveTotal and move both grids by it; once the total
 * reaches a full page size, the grids swap roles and CurPageIndex moves by one. When the press is
 * released part way, Update keeps stepping the offset until the page either completes the flip or
 * snaps back. PagePlus and PageMinus reuse the same path by feeding synthetic drags from a
 * coroutine. Start must run first, since pageUtil is created there.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Pal
{
[RequireComponent(typeof(UIPanel))]
public class UIPageFrame : MonoBehaviour {
	
	public int ItemCountPerPage = 10;				//每页Item数量
	/// <summary>
	/// Overwritten each time CalculeRuntimePageCount runs, so an inspector value does not last once
	/// that runs.
	/// </summary>
	public int PageCount;			                //总页数
	public int Padding = 10;						//WidthBackGround 的padding
	
	public int CurPageIndex;						//当前页序号
	public delegate void CurrentPageChanged(int curPageIndex);
	public CurrentPageChanged OnCrrentPageChanged;   //当前页面发生修改时
	
	public GameObject _pageItem;
	private PageUtility pageUtil;
	public UIGrid.Arrangement arrangemant;
	
	public UIPageGrid _CenterPage;
	public UIPageGrid _BufferPage;				
	
	public float AutoDragOffX = 40.0f;				//自动拖拽的偏移量
	public float FlippingCutoffScale = 0.4f;		//自动拖拽的阈值，超过阈值拖动，否则回滚
	/// <summary>
	/// Extra speed for automatic moves: each step is AutoDragOffX * (1 + (1 - |MoveTotal|/PageSize)
	/// * linearFactor), so the step shrinks as the page nears a full flip.
	/// </summary>
	public float linearFactor = 1.5f;
	protected float tmpLinearFactor;

	public UIPageSlider PageSlider;
	
	public UIButton _PageMinus;
	

	public UIButton _PageAdd;

	public bool ShowExtraItem = true;
	
	public virtual GameObject PageItem 
	{
		get
		{
			return this._pageItem;
		}
		set
		{
			this._pageItem = value;
		}
	}
	
	public virtual Vector2 CenterPos 
	{
		get
		{ 
			return pageUtil.CenterPos;
		}
	}
	
	public virtual Vector2 PreviousPos 
	{
		get
		{ 
			return pageUtil.PreviousPos;
		}
	}
	
	public virtual Vector2 NextPos 
	{
		get
		{ 
			return pageUtil.NextPos;
		}
	}
	
	protected float dragScale = -1;					//拖动量到滑动量的一个换算系数
	/// <summary>
	/// Converts screen-pixel drag deltas to UIRoot manual-width units. It is computed on first read
	/// and then cached; for example, manualWidth 1280 on a 1920-pixel-wide screen gives about
	/// 0.667.
	/// </summary>
	public virtual float DragScale
	{
		get
		{
			if (dragScale < 0) 
			{
				float width = Screen.width;
				this.dragScale =  UIRoot.instance.manualWidth * 1.0f / width;
			}
			
			return this.dragScale;
		}
	}	
				                
	protected float flippingCutoff = -1;			//翻页的阈值，只有拖动距离大于阈值时是自动翻页，否则回滚
	/// <summary>
	/// Cached on first read from the page size at that moment. With PageSize 600 and scale 0.4, a
	/// release past 240 completes the flip and anything shorter rolls back.
	/// </summary>
	public virtual float FlippingCutoff
	{
		get
		{
			if (this.flippingCutoff < 0)
			{
				this.flippingCutoff = this.pageUtil.PageSize * FlippingCutoffScale;
			}
			
			return this.flippingCutoff;
		}
	}

	protected List<object> DataList = new List<object>();
	/// <summary>
	/// Recounts pages from DataList on every read, so the slider gets the current count.
	/// </summary>
	protected int runtimePageCount
	{
		get
		{
			this.CalculeRuntimePageCount();
			return this.PageCount;
		}
	}
	
	/// <summary>
	/// pageUtil is built here, so the position properties and anything that reads PageSize work
	/// only after Start. Setting isInital lets later InitPageFrame calls reset at once.
	/// </summary>
	protected virtual void Start() {
		this.isInital = true;
		//UIPanel
		this._uiPanel = GetComponent<UIPanel>();
		
		//PageUtil
		this.pageUtil = new PageUtility(arrangemant);
		ResetPageWidth();
		
		//页面
		if (this.PageItem != null)
		{
			this.Reset();	
		}
	}
	
	
	//指定数据并初始化UI
	public virtual void InitPageFrame(List<object> dataList) 
	{
		// Before Start has run, only the list is stored; Start then calls Reset.
		this.DataList = dataList;
		if (this.isInital)
		{
			this.Reset();
		}
	}

	public virtual void InitPageFrame(List<object> dataList,GameObject PageItemObj) 
	{
		this.DataList = dataList;
		this.PageItem = PageItemObj;
		if (this.isInital)
		{
			this.Reset();
		}
	}
	
	public virtual List<object> GetDataList()
	{
		return this.DataList;
	}
	//重新设置数据之后，初始化页面
	protected virtual void Reset() {
		// Must run while CurPageIndex still holds the old value, because ResetCenterAndBuffer
		// tests its parity.
		this.ResetCenterAndBuffer();
		this.CurPageIndex = 0;
		this.ResetPagePos();
		this.ResetPageSlider();
		this.CalculeRuntimePageCount();
		if (this.OnCrrentPageChanged != null)
		{
			this.OnCrrentPageChanged(this.CurPageIndex);
		}
	}
	
	public void ResetByOutCaller()
	{
		this.Reset();
	}
	
	public void CalculeRuntimePageCount()
	{
		// Rounds up: 23 items at 10 per page give 2 full pages plus a remainder of 3, so 3 pages.
		// An empty list gives 0.
		int tmpPageCount = this.DataList.Count / this.ItemCountPerPage;
		int remainder = DataList.Count % this.ItemCountPerPage;
		if(remainder>0)
			tmpPageCount++;
		if (this.DataList.Count > 0 && this.PageCount != tmpPageCount)
			this.PageCount = tmpPageCount;
		if (this.DataList.Count == 0)
			this.PageCount = 0;
		
	}

	public void ShowPageMinusBtn()
	{
		if(this._PageMinus != null)
		{
			this._PageMinus.gameObject.SetActive(true);
		}
	}
	
	public void HidePageMinusBtn()
	{
		if(this._PageMinus != null)
		{
			this._PageMinus.gameObject.SetActive(false);
		}
	}

	public void ShowPageAddBtn()
	{
		if(this._PageAdd != null)
		{
			this._PageAdd.gameObject.SetActive(true);
		}
	}
	
	public void HidePageAddBtn()
	{
		if(this._PageAdd != null)
		{
			this._PageAdd.gameObject.SetActive(false);
		}
	}
	
	public void ShowPageSlider()
	{
		if(this.PageSlider != null)
		{
			this.PageSlider.gameObject.SetActive(true);
			this.ResetPageSlider();
		}
	}
	
	
	public void HidePageSlider()
	{
		if(this.PageSlider != null)
		{
			this.PageSlider.gameObject.SetActive(false);
		}
	}
	
	protected virtual void ResetPageSlider()
	{
		if(this.PageSlider != null)
		{
			this.PageSlider.Reset(runtimePageCount,this.CurPageIndex);
		}
	}
	
	public virtual void ResetPageWidth() 
	{
		this.pageUtil.ResetPageSize(this._uiPanel, this.Padding);
	}
	
	public virtual void ResetPagePos() 
	{
		// Rebuilds the starting layout: the center grid shows page 0 in the middle, and the buffer
		// holds page 1 at NextPos with the middle as its target.
		this._CenterPage.PageIndex = 0;
		this._CenterPage.OriPos = this.pageUtil.CenterPos;
		this._CenterPage.Reset("Center");
		
		this._BufferPage.PageIndex = 1;
		this._BufferPage.TarPos = this.pageUtil.CenterPos;
		this._BufferPage.OriPos = this.pageUtil.NextPos;
		this._BufferPage.Reset("Buffer");
		if(this.PageSlider != null)
		{
			this.PageSlider.ShowIndex(0);
		}
	}
	
	public virtual void ShowPage_from0(int index) 
	{
		// Out-of-range indexes are ignored. Both grids get the same page; the buffer waits at
		// NextPos until SetOffset reloads it with a neighbour when a drag picks a direction.
		if (index >= 0 && index < this.PageCount)
		{
			this._CenterPage.PageIndex = index;
			this._CenterPage.OriPos = this.pageUtil.CenterPos;
			this._CenterPage.ResetToOriPos();
			this._CenterPage.UpdateData("Center");
			
			this._BufferPage.PageIndex = index;
			this._BufferPage.TarPos = this.pageUtil.CenterPos;
			this._BufferPage.OriPos = this.pageUtil.NextPos;
			this._BufferPage.ResetToOriPos();
			this._BufferPage.UpdateData("Buffer");
			
			if(this.PageSlider != null)
			{
				this.PageSlider.ShowIndex(index);
			}
			
			this.CurPageIndex = index;
			if (this.OnCrrentPageChanged != null)
			{
				this.OnCrrentPageChanged(this.CurPageIndex);
			}
		}
	}
	
	/// <summary>
	/// Turns a button press into a pretend user drag, so the flip follows the same SetOffset and
	/// Update path as touch input.
	/// </summary>
	private IEnumerator PageFlipping(Page pageDir)
	{
		// Releasing on each frame hands control to Update until the earlier move has finished or
		// rolled back and MoveTotal is zero.
		while (this.pageUtil.MoveTotal != 0) //上一次的滑动还没结束
		{
			OnPress(false);     //-----a flip stopped while pressed is let go, so it settles.
			yield return null;
		}

		float autoMove = 0;
		this._canDrag = true;
		OnPress(true);
		
		// Sets the sign of the synthetic drag: in Horizontal a next-page flip drags negative, and
		// in Vertical a previous-page flip does. This matches how SetOffset maps totals to
		// ChangeCurrentPageTo.
		float curAutoDragOffx = this.AutoDragOffX;
		switch(arrangemant)
		{
		case UIGrid.Arrangement.Horizontal:{
			if (pageDir == Page.plus)
			{
				curAutoDragOffx = -this.AutoDragOffX;
			}
			break;
		}
		case UIGrid.Arrangement.Vertical:{
			if (pageDir == Page.minus)
			{
				curAutoDragOffx = -this.AutoDragOffX;
			}
			break;
		}
		default:
			break;
		}
		
		float moveAbs = 0;
		// Feeds growing steps until the summed synthetic delta reaches half a page, then releases,
		// so Update finishes or rolls back the flip according to FlippingCutoff.
		while (moveAbs < this.pageUtil.PageSize/2)
		{
			float moveTotalAbs = Mathf.Abs(this.pageUtil.MoveTotal);
			float normalizeSize = moveTotalAbs/this.pageUtil.PageSize;
			this.tmpLinearFactor = ( 1- normalizeSize) * this.linearFactor;
			
			float tmpAutoDragOffX = curAutoDragOffx * (1 + this.tmpLinearFactor);
			OnDrag(new Vector2(tmpAutoDragOffX, tmpAutoDragOffX));
			autoMove += tmpAutoDragOffX;
			moveAbs = Mathf.Abs(autoMove);
			
			yield return null;
		}
		
		OnPress(false);
		yield return null;
	}
	
	public virtual void PageMinus() 
	{
		// Flipping back needs a previous page. StopAllCoroutines cancels an unfinished button flip
		// before the new one starts.
		if (this.CurPageIndex > 0 && this.CurPageIndex < this.PageCount)
		{
			StopAllCoroutines();
			StartCoroutine(PageFlipping(Page.minus));
		}
	}
	
	public virtual void PagePlus() 
	{
		if (this.CurPageIndex >= 0 && this.CurPageIndex < this.PageCount-1)
		{
			StopAllCoroutines();
			StartCoroutine(PageFlipping(Page.plus));
		}
	}
	
	/// <summary>
	/// Optional callbacks set through InitDragGrid: one runs after the buffer grid is loaded with a
	/// neighbour, the other after a flip completes.
	/// </summary>
	protected PageChanged ChangeBufferPageData;
	protected PageChanged FlipOver;
	
	public virtual void InitDragGrid(PageChanged pageChanged, PageChanged changeBufData)
	{
		this.ChangeBufferPageData = changeBufData;
		this.FlipOver = pageChanged;
	}

	/// <summary>
	/// Runs only while not pressed, carrying a partial drag on each frame until it reaches zero or
	/// a full page. Worked case with PageSize 600 and MoveTotal 150: the factor is (1-0.25)*1.5 =
	/// 1.125 and the step is 40*2.125 = 85. Since 150 is below the cutoff 240, the offset is -85
	/// and the page rolls back. On the next frame the total is 65, the step is about 93.5, and
	/// since 65 is smaller, MoveToOriginalPos snaps the page home.
	/// </summary>
	protected virtual void Update() {
		if (this._pressed)
			return;
		
		float absTotal = Mathf.Abs(this.pageUtil.MoveTotal); //绝对值
		float normalizeSize = absTotal/this.pageUtil.PageSize; 
		this.tmpLinearFactor = ( 1- normalizeSize) * this.linearFactor;
		
		if (absTotal > 0 && absTotal < this.pageUtil.PageSize)
		{
			// Blocks OnDrag while the automatic move runs. It is set back to true when the page
			// snaps home or SetOffset completes a flip.
			this._canDrag = false;
			
			float tmpAutoDragOffX = this.AutoDragOffX * (1 + this.tmpLinearFactor);
			
			if (this.pageUtil.MoveTotal > 0) //向右拖动
			{
				// A remainder smaller than one step would overshoot zero, so the grids are snapped
				// back instead.
				if (this.pageUtil.MoveTotal < tmpAutoDragOffX)
				{
					this.MoveToOriginalPos();
					this._canDrag = true;
					return;
				}
				
				if (absTotal > this.FlippingCutoff) //自动下一页
				{
					this.pageUtil.MoveOffset = tmpAutoDragOffX;
				}
				else 
				{
					this.pageUtil.MoveOffset = -tmpAutoDragOffX;
				}
			}
			
			if (this.pageUtil.MoveTotal < 0) //向左拖动
			{
				if (this.pageUtil.MoveTotal > -tmpAutoDragOffX)
				{
					this.MoveToOriginalPos();
					this._canDrag = true;
					return;
				}
				
				
				if (absTotal > this.FlippingCutoff) //自动下一页
				{
					this.pageUtil.MoveOffset = -tmpAutoDragOffX;
				}
				else 
				{
					this.pageUtil.MoveOffset = tmpAutoDragOffX;
				}
			}
			this.SetOffset();
		}
	}

	public virtual void OnDrag(Vector2 delta) 
	{
		if (this._canDrag)
		{
			this.pageUtil.MoveOffsetVec = delta * this.DragScale;
			this.pageUtil.DragDelta = delta;
			
			// Projected total after this delta. The checks below stop a drag past page 0 or past
			// the last page in the direction that would need a missing neighbour.
			float tmpMoveTotal = this.pageUtil.MoveTotal + this.pageUtil.MoveOffset;
			Page pageDir = this.pageUtil.GetPageDir(tmpMoveTotal);
			
			if (this.pageUtil.DragDelta_Dir == Page.minus 
			    && this._CenterPage.PageIndex <= 0
			    && pageDir == Page.minus)
			{   //越界检查
				return;
			}
			
			if (this.pageUtil.DragDelta_Dir == Page.plus 
			    && this._CenterPage.PageIndex >= this.PageCount - 1
			    && pageDir == Page.plus)
			{   //越界检查
				return;
			}
			
			this.SetOffset();
		}
	}
	
	protected bool _autoFlipping;
	protected bool _canDrag = true;
	protected bool _pressed = false;
	protected bool _leftDir = false;
	/// <summary>
	/// _pressed follows the input only while dragging is allowed. A release with a non-zero
	/// MoveTotal disables dragging, so Update's automatic move is not disturbed.
	/// </summary>
	public virtual void OnPress(bool isPressed)
	{
		if (this._canDrag)
		{
			this._pressed = isPressed;
		}
		
		if (!this._pressed && this.pageUtil.MoveTotal != 0)
		{
			this._canDrag = false;
		}
	}
	
	/// <summary>
	/// Adds pageUtil.MoveOffset to the running total, moves both grids by MoveOffsetVec, and then
	/// clears the offset.
	/// </summary>
	protected virtual void SetOffset()
	{
		float tmpMoveTotal = this.pageUtil.MoveTotal;
		tmpMoveTotal += this.pageUtil.MoveOffset;	
		Page pageDir = this.pageUtil.GetPageDir(tmpMoveTotal);
		
		// Loads the buffer grid with the neighbour in the new direction only when the total before
		// this step is zero or has the sign paired with that direction. The sign pairs are
		// mirrored between Horizontal and Vertical.
		switch(arrangemant)
		{
		case UIGrid.Arrangement.Horizontal:
		{
			if (pageDir == Page.minus && this.pageUtil.MoveTotal <=0)
			{
				this.ChangeBufferPageTo(Page.minus);
			}
			else if (pageDir == Page.plus && this.pageUtil.MoveTotal >= 0)
			{
				this.ChangeBufferPageTo(Page.plus);
			}
			break;
		}	
		case UIGrid.Arrangement.Vertical:
		{
			if (pageDir == Page.minus && this.pageUtil.MoveTotal >= 0)
			{
				this.ChangeBufferPageTo(Page.minus);
			}
			else if (pageDir == Page.plus && this.pageUtil.MoveTotal <= 0)
			{
				this.ChangeBufferPageTo(Page.plus);
			}
			break;
		}
		default:
			break;
		}
		
		this.pageUtil.MoveTotal = tmpMoveTotal;
		this._CenterPage.PagePosAddOffset(this.pageUtil.MoveOffsetVec);
		this._BufferPage.PagePosAddOffset(this.pageUtil.MoveOffsetVec);
		
		this.pageUtil.MoveOffset = 0; 
		
		float absTotal = Mathf.Abs(this.pageUtil.MoveTotal);
		// A full page of movement completes the flip: in Horizontal a positive total goes to the
		// previous page, in Vertical to the next. The total then restarts at zero.
		if (absTotal >= this.pageUtil.PageSize) 
		{
			this._canDrag = true;
			
			switch(arrangemant)
			{
			case UIGrid.Arrangement.Horizontal:
			{
				if (this.pageUtil.MoveTotal > 0)
				{
					this.ChangeCurrentPageTo(Page.minus);
				}
				else 
				{
					this.ChangeCurrentPageTo(Page.plus);
				}
				break;
			}
			case UIGrid.Arrangement.Vertical:
			{
				if (this.pageUtil.MoveTotal > 0)
				{
					this.ChangeCurrentPageTo(Page.plus);
				}
				else 
				{
					this.ChangeCurrentPageTo(Page.minus);
				}
				break;
			}
			default:
				break;
				
			}
			this.pageUtil.MoveTotal = 0;
		}
	}
	
	/// <summary>
	/// Puts the buffer on the side the neighbour comes from, aimed at the center, and aims the
	/// center grid at the opposite side it will leave through.
	/// </summary>
	protected virtual void ChangeBufferPageTo(Page page)
	{
		if (page == Page.minus)
		{
			this._BufferPage.OriPos = this.pageUtil.PreviousPos;
			this._BufferPage.PageIndex = this._CenterPage.PageIndex - 1;
			this._BufferPage.UpdateData("Buffer");
			
			this._CenterPage.TarPos = this.pageUtil.NextPos;
		}
		else if (page == Page.plus)
		{
			this._BufferPage.OriPos = this.pageUtil.NextPos;
			this._BufferPage.PageIndex = this._CenterPage.PageIndex + 1;
			this._BufferPage.UpdateData("Buffer");
			
			this._CenterPage.TarPos = this.pageUtil.PreviousPos;
		}
		
		this._BufferPage.TarPos = this.pageUtil.CenterPos;
		this._BufferPage.ResetToOriPos();
		
		if (this.ChangeBufferPageData != null)
		{
			this.ChangeBufferPageData(page);
		}
	}
	
	/// <summary>
	/// Snaps both grids to their targets, then swaps the references so the arriving grid becomes
	/// _CenterPage and the leaving one becomes the buffer for the next drag.
	/// </summary>
	protected virtual void ChangeCurrentPageTo(Page page)
	{
		bool dataChanged = false;
		if (page == Page.minus)
		{
			this._CenterPage.TarPos = this.pageUtil.NextPos;
			this.CurPageIndex--;
			dataChanged = true;
		}
		else if (page == Page.plus)
		{
			this._CenterPage.TarPos = this.pageUtil.PreviousPos;
			this.CurPageIndex++;
			dataChanged = true;
		}
		
		this._CenterPage.MoveToTarPos();
		this._BufferPage.MoveToTarPos();
		
		UIPageGrid tmp = this._CenterPage;
		this._CenterPage = this._BufferPage;
		this._BufferPage = tmp;
		
		if (this.FlipOver != null)
		{
			this.FlipOver(page);
		}
		
		if(this.PageSlider != null)
		{
			this.PageSlider.ShowIndex(this.CurPageIndex);
		}
		
		if (dataChanged && this.OnCrrentPageChanged != null)
		{
			this.OnCrrentPageChanged(this.CurPageIndex);
		}
		this.SetCurPageBtnVisible();
	}
	
	//centerpage 和bufferPage 再滑动过程中会相互转换
	//调用该函数，把centerpage作为center
	public virtual void ResetCenterAndBuffer() 
	{
		// Every completed flip swaps the grids once and moves CurPageIndex by one. So after flips
		// from page 0, an odd index means the grids are swapped, and this swaps them back.
		if (this.CurPageIndex%2 == 1)
		{
			UIPageGrid tmp = this._CenterPage;
			this._CenterPage = this._BufferPage;
			this._BufferPage = tmp;
		}
	}
	
	protected virtual void MoveToOriginalPos()
	{
		this._CenterPage.ResetToOriPos();
		this._BufferPage.ResetToOriPos();
		// Clearing MoveTotal ends Update's automatic move.
		this.pageUtil.MoveTotal = 0;
	}
	
	protected virtual void MoveToTargetPos()
	{
		this._CenterPage.MoveToTarPos();
		this._BufferPage.MoveToTarPos();
	}
	
	protected virtual void OnDisable()
	{
		this.StopAllCoroutines();
	}
	
	public virtual void SetCurPageBtnVisible()
	{
		if(CurPageIndex==0)
		{
			ShowPageAddBtn();
			HidePageMinusBtn();
		}
		else if(CurPageIndex==this.PageCount-1)
		{
			HidePageAddBtn();
			ShowPageMinusBtn();
		}
		else
		{
			ShowPageAddBtn();
			ShowPageMinusBtn();
		}
	}
	
	/// <summary>
	/// plus points toward a higher page index and minus toward a lower one, as ChangeBufferPageTo
	/// shows with its index ±1.
	/// </summary>
	public enum Page{current,plus,minus}
	public delegate void PageChanged(Page page);
	
	protected UIPanel _uiPanel;
	

	protected bool isInital = false;

}
}
