/*
 * A scroll-strip item that forwards its presses and drags to a UIScaleScrollPanel, taking the
 * panel from its parent if none is assigned. While a drag is active it scales itself by its
 * distance from x = 0. ResetValue supplies the cell width and the scales and must run before
 * Update or SetScale give meaningful sizes. The panel shifts items with MoveItem or MoveToPosition
 * and then settles their sizes with SetScale.
 */
using UnityEngine;

namespace Pal
{
public class UIScaleScrollItem : MonoBehaviour {
	
	public UIScaleScrollPanel draggablePanel;
	[HideInInspector]
	public UIScaleScrollPanel.ScaleType scaleType;
	[HideInInspector]
	public Vector3 scale_center;
	[HideInInspector]
	public Vector3 scale_side;
	[HideInInspector]
	public Vector3 deltaScale;
	[HideInInspector]
	public Transform m_transform;
	
	protected bool isDrag;
	protected bool isInitial;
	
	[HideInInspector]
	public int cellWith = 200;
	
	protected virtual void OnPress(bool pressed)
	{
		// When the item is inactive or has no panel, the press is not forwarded and the drag flag
		// is cleared; a release always clears it, so Update stops rescaling.
		if(enabled && gameObject.active && draggablePanel != null)
		{
			draggablePanel.Press(pressed, this);
		}else{
			isDrag = false;
		}
		
		if(!pressed) {
			isDrag = false;
		}
	}
	
	protected virtual void Start()
	{
		// The panel may already have called Init, so the guard avoids running it twice.
		if (!this.isInitial)
		{
			this.Init();
		}
	}
	public virtual void Init()
	{
		this.isInitial = true;
		m_transform = transform;
		if(draggablePanel == null)
			draggablePanel = m_transform.parent.GetComponent<UIScaleScrollPanel>();
	}
	
	public virtual void ResetValue(UIScaleScrollPanel.ScaleType ScaleType, int CellWidth, float ScaleFactor, float DeltaScale)
	{
		scaleType = ScaleType;
		this.cellWith = CellWidth;
		// In Magnify mode the centred item grows to ScaleFactor and side items stay at 1; in the
		// other mode the centre stays at 1 and the sides become ScaleFactor.
		if (scaleType == UIScaleScrollPanel.ScaleType.Magnify)
		{
			scale_center = Vector3.one * ScaleFactor;
			scale_side = Vector3.one;
		}
		else 
		{
			scale_center = Vector3.one;
			scale_side = new Vector3(ScaleFactor, ScaleFactor, ScaleFactor);	
		}
		
		deltaScale = new Vector3(DeltaScale,DeltaScale,DeltaScale);
	}
	
	public virtual bool IsDrag 
	{
		set
		{
			if(isDrag != value)
			{
				isDrag = value;
				
			}
		}
	}
	
	
	
	protected virtual void OnDrag(Vector2 delta) 
	{
		isDrag = true;
		draggablePanel.Drag(delta);
	}
	
	protected virtual void Update () 
	{
		if(isDrag) 
		{
			float posx = -m_transform.localPosition.x;
			posx = Mathf.Abs(posx);
			if(posx <= this.cellWith)
			{
				// Scale falls linearly from centre to side; for example, with cellWith 200,
				// DeltaScale 0.5 and centre 1.5, an item at x = 100 gets 1.5 - 0.25 = 1.25.
				Vector3 scaleValue = deltaScale * (posx / this.cellWith);
				m_transform.localScale = scale_center - scaleValue;
			}else{
				m_transform.localScale = scale_side;
			}
		}
	}
	
	public virtual void SetScale()
	{
		isDrag = false;
		// Only an item sitting exactly at x = 0 gets the centre scale.
		if(m_transform.localPosition.x != 0)
		{
			m_transform.localScale = scale_side;
		}
		else
		{
			m_transform.localScale = scale_center;	
		}
	}
	
	public virtual void MoveItem(float deltaX)
	{
		// Setting the flag makes Update rescale the item while the panel moves it.
		isDrag = true;
		m_transform.localPosition += new Vector3(deltaX,0,0);
	}
	
	public virtual void MoveToPosition(float targetX)
	{
		Vector3 localPos = m_transform.localPosition;
		m_transform.localPosition = new Vector3(targetX,localPos.y,localPos.z);
	}
	
	public virtual void Click()
	{
		Debug.Log ("content On click");
	}
}
}
