/*
 * Lays out a row of page markers centred on the template marker's parent origin and puts a
 * highlight object on the marker for the current page. The template posObj is the first marker,
 * and further markers are cloned from it under the same parent. Start runs InitView and then Reset
 * with the stored count and index. Reset rebuilds the row only when the count or index changed,
 * but it always calls ShowIndex to move the highlight.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Pal
{
	public class UIPageSlider : MonoBehaviour {
		public GameObject posObj;
		public GameObject choosedObj;
		protected int _count;
		protected int _curIndex;
		
		public float withGap = 1.5f;
		protected float spriteWidth = -1;
		
		protected List<GameObject> posList = new List<GameObject>();
		
		protected virtual void InitView()
		{
			
		}
		
		protected virtual float PosWidth 
		{
			get
			{
				// A negative value means the spacing is not computed yet; it is computed once from
				// the highlight sprite's width times withGap and then cached.
				if (this.spriteWidth < 0)
				{
					UISprite sprite = this.choosedObj.GetComponent<UISprite>();
					this.spriteWidth = sprite.width * withGap;
				}
				return this.spriteWidth;
			}
		}
		
		protected virtual void Start()
		{
			this.InitView();
			this.Reset(_count, _curIndex);
		}
		
		
		public virtual void Reset(int count, int index)
		{
			if(_count != count || _curIndex != index)
			{
				_count = count;
				_curIndex = index;
				//清空数组
				for(int i=0; i<posList.Count; i++)
				{
					// Entry 0 is the template posObj itself, so it is kept and reused rather than
					// destroyed.
					if (i == 0) continue;
					Object.Destroy(posList[i]);
				}
				posList.Clear();
				
				posList.Add(this.posObj);
				for(int i=1;i<count; i++)
				{
					GameObject tmp = NGUITools.AddChild(posObj.transform.parent.gameObject, posObj);
					posList.Add(tmp);
				}
				
				// The integer division centres the row; for example, with width 10, three markers
				// give an offset of 10 and positions -10, 0 and 10, while four give 20 - 5 = 15
				// and positions -15, -5, 5 and 15.
				float offSetX = posList.Count / 2 * (this.PosWidth);
				if (posList.Count % 2 == 0)
				{
					offSetX -= (this.PosWidth/2.0f);
				}
				for(int i=0; i<posList.Count; i++)
				{
					GameObject go = posList[i];
					Vector3 goPos = go.transform.localPosition;
					float goOffSet = i * this.PosWidth;
					go.transform.localPosition = new Vector3(goOffSet - offSetX, goPos.y, goPos.z);
				}
			}
			this.ShowIndex(index);
		}
		
		public virtual void ShowIndex(int index)
		{
			// An index past the last marker leaves the highlight where it was.
			if (index < this.posList.Count)
			{
				this.choosedObj.transform.localPosition = this.posList[index].transform.localPosition;
			}
		}
	}

}
