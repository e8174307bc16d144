/*
 * Shows one page of items for UIPageFrame and moves it as a unit. The first UpdateData clones
 * PageItem once per slot under the UIGrid. A coroutine then measures the grid's middle, so later
 * placements center it on the requested position. UpdateData maps PageIndex to a slice of the
 * frame's data list and refreshes each slot, while ResetToOriPos, MoveToTarPos and
 * PagePosAddOffset place the grid, keeping the z value cached by the last ResetToOriPos.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Pal
{
[RequireComponent(typeof(UIGrid))]
public class UIPageGrid : MonoBehaviour {

	/// <summary>
	/// Maps slot number to UIDisplay. A clone without a UIDisplay gets no entry, and UpdateData
	/// skips that slot.
	/// </summary>
	protected Dictionary<int, UIDisplay> pageItemDic = new Dictionary<int, UIDisplay>();
	//页序号从0开始
	protected int _pageIndex;
	public virtual int PageIndex
	{
		get
		{
			return this._pageIndex;
		}
		set
		{
			this._pageIndex = value;
		}
	}
	

	public virtual Vector2 OriPos 
	{
		get
		{
			return this.oriPos;
		}
		set
		{
			this.oriPos = value;
		}
	}
	
	public virtual Vector2 TarPos 
	{
		get
		{
			return this.tarPos;
		}
		set
		{
			this.tarPos = value;
		}
	}
	
	protected GameObject _PageItem;
	public virtual GameObject PageItem
	{
		get
		{
			if (this._PageItem == null)
			{
				this._PageItem = this.PageFrame.PageItem;
			}
			return this._PageItem;
		}
		set
		{
			this._PageItem = value;
		}
	}
	
	protected UIPageFrame _pageFrame;
	/// <summary>
	/// Looks up the frame on the parent at every read and logs an error when the parent has none.
	/// </summary>
	protected virtual UIPageFrame PageFrame
	{
		get
		{
			this._pageFrame = this.transform.parent.GetComponent<UIPageFrame>();
			if (this._pageFrame == null) Debug.LogError("UIPageGrid not found UIPageFrame from parent,error");
			return this._pageFrame;
		}
	}
	
	protected Transform _mTran;
	protected Vector3 _mLoaclPos;
	
	protected virtual Vector3 mLocalPos 
	{
		get
		{
			return this._mLoaclPos;
		}
	}
	
	protected virtual Transform mTrans 
	{
		get
		{
			if (this._mTran == null)
			{
				this._mTran = this.transform;
			}
			return this._mTran;
		}
	}
	
	/// <summary>
	/// Local position of the middle child, or the midpoint of the two middle children. It is
	/// subtracted when placing the grid, so the middle lands on the requested position.
	/// </summary>
	protected Vector2 offCenter = Vector2.zero; //设置偏移量基准点
	
	protected virtual void Init() 
	{
		// Parks the grid at y 10000 until Reset places it.
		this.mTrans.localPosition = new Vector3(0,10000f,0);
	}
	protected UIGrid _grid;
	protected virtual UIGrid Grid
	{
		get
		{
			if(this._grid==null)
				this._grid = this.GetComponent<UIGrid>();
			return this._grid;
		}
	}

	/// <summary>
	/// Child positions are read only at the end of the frame, after Reposition. With 4 children the
	/// midpoint of children 1 and 2 is used; with 5, child 2.
	/// </summary>
	private IEnumerator MakeGridCenter()
	{
		this.Grid.Reposition ();
		yield return new WaitForEndOfFrame();
		int childCount = Grid.transform.childCount;
		if (childCount == 0)
			yield break;
		if (childCount % 2 == 0)
		{
			int centerinx = childCount / 2;
			Vector3 Loc_up = Grid.transform.GetChild (centerinx - 1).localPosition;
			Vector3 Loc_down = Grid.transform.GetChild (centerinx).localPosition;
			offCenter.y = (Loc_up.y + Loc_down.y) / 2;
			offCenter.x = (Loc_up.x + Loc_down.x) / 2;
		}
		else
		{
			int centerinx = childCount / 2;
			Vector3 Loc_cen = Grid.transform.GetChild (centerinx).localPosition;
			offCenter.y = Loc_cen.y;
			offCenter.x = Loc_cen.x;
		}
		this.ResetToOriPos ();
	}
	protected virtual void Start() 
	{
		// Init runs only on the first Start. isInital must be true before Reset, whose steps
		// otherwise do nothing.
		if (!this.isInital)
		{
			this.Init();
		}
		this.isInital = true;
		
		this.Reset();
	}
	
	protected Vector2 oriPos;
	protected Vector2 tarPos;
	protected bool isInital;

	public virtual void Reset(string namePreStr = "") 
	{
		if (this.isInital)
		{
			this.ResetToOriPos();
			this.UpdateData(namePreStr);
		}
	}
	
	protected bool isItemCreated = false;
	public virtual void CreatePageItems(string namePreStr = "") //创建页项
	{
		// Clones are made once per grid, so a later change to PageItem or ItemCountPerPage does
		// not rebuild them. Each name is the prefix plus a three-digit slot number, for example
		// Center004.
		if(isItemCreated==false)
		{
			if(this.PageItem!=null)
			{
				//Item创建一次
				this.isItemCreated = true;
				this.pageItemDic.Clear();
				for(int i=0; i<PageFrame.ItemCountPerPage; i++)
				{
	
					GameObject go = NGUITools.AddChild(this.Grid.gameObject,this.PageItem);
					go.SetActive(true);
					go.name = string.Format(namePreStr + "{0:D3}",i);
					
					AssemblyType.AddComponentByType(go,"GuideObject");
					
					if (go.GetComponent<UIDragablePageItem>() == null)
					{
						AssemblyType.AddComponentByType(go,"UIDragablePageItem");
					}
					UIDisplay content = go.GetComponent<UIDisplay>();
					if(content!=null)
					{
						pageItemDic.Add(i,content);
					}
					else
					{
						Debug.LogError("翻页Item错误！！ 没有UIPageItem脚本");
					}
				}
				StartCoroutine(MakeGridCenter());
			}
		}

	}

	public virtual void UpdateData(string namePreStr = "")
	{
		CreatePageItems(namePreStr);
		// Example: page 2 with 10 per page and 23 items. Items 20–22 fill slots 0–2, and slots 3–9
		// get Refresh(null) or Hide, depending on ShowExtraItem.
		int dataIndex = this._pageIndex * this.PageFrame.ItemCountPerPage;
		int leftCounts = PageFrame.ItemCountPerPage;
		
		List<object> dataList = this.PageFrame.GetDataList();
		int dataCounts = dataList.Count;
		for(int i=0; i< this.PageFrame.ItemCountPerPage; i++)
		{
			if (leftCounts > 0 && dataIndex < dataCounts)
			{
				object data = dataList[dataIndex];
				if(pageItemDic.ContainsKey(i))
				{
					pageItemDic[i].Refresh(data);
				}
				leftCounts--;
				dataIndex++;
				data = null;
			}
			else 
			{
				if(pageItemDic.ContainsKey(i))
				{
					if (this.PageFrame.ShowExtraItem)
					{
						pageItemDic[i].Refresh(null);
					}
					else 
					{
						pageItemDic[i].Hide();
					}
				}
			}
		}
		dataList = null;
	}
	
	public virtual void ResetToOriPos() 
	{
		if (this.isInital)
		{
			// Subtracting offCenter puts the grid's middle on oriPos; the z value comes from the
			// last cached position.
			this.mTrans.localPosition = new Vector3(this.oriPos.x - offCenter.x, this.oriPos.y - offCenter.y, mLocalPos.z);
			_mLoaclPos =mTrans.localPosition;
		}
	}
	
	public virtual void MoveToTarPos() 
	{
		if (!this.isInital)
		{
			return;
		}
		
		this.mTrans.localPosition = new Vector3(this.tarPos.x - offCenter.x, this.tarPos.y - offCenter.y, _mLoaclPos.z);
		// Later ResetToOriPos calls return to this target.
		this.oriPos = this.tarPos;
	}
	
	public virtual void PagePosAddOffset(Vector2 offset) 
	{
		if (!this.isInital)
		{
			return;
		}
		Vector2 curLocPos = new Vector2();
		curLocPos.x = this.mTrans.localPosition.x;
		curLocPos.y = this.mTrans.localPosition.y;
		curLocPos += offset;
		this.mTrans.localPosition = new Vector3(curLocPos.x, curLocPos.y, _mLoaclPos.z);
	}
}

}
