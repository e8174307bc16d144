// NGUI replacement (stand-in for the NGUI library): the interaction components that answer NGUI's event messages
// (OnClick, OnPress, OnHover, OnSelect): UIButton, UIToggle, UIInput, UIEventListener, UIPlaySound, UIButtonKeys.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick()
	{
		if (!enabled) return;
		UIButton prev = current;
		current = this;
		EventDelegate.Execute(onClick);
		current = prev;
	}
}

public class UIToggle : MonoBehaviour
{
	public static UIToggle current;

	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] bool mIsActive;

	public bool value
	{
		get { return mIsActive; }
		set
		{
			if (mIsActive == value) return;
			mIsActive = value;
			UIToggle prev = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = prev;
		}
	}

	void OnClick() { if (enabled) value = !value; }
}

public class UIInput : MonoBehaviour
{
	public static UIInput current;

	public string value = "";
	public List<EventDelegate> onSubmit = new List<EventDelegate>();

	public void Submit()
	{
		UIInput prev = current;
		current = this;
		EventDelegate.Execute(onSubmit);
		current = prev;
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	public object parameter;
	public VoidDelegate onClick;
	public BoolDelegate onHover;
	public BoolDelegate onPress;
	public BoolDelegate onSelect;

	void OnClick() { if (onClick != null) onClick(gameObject); }
	void OnHover(bool isOver) { if (onHover != null) onHover(gameObject, isOver); }
	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
	void OnSelect(bool selected) { if (onSelect != null) onSelect(gameObject, selected); }

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

/// <summary>
/// This stub has no event handlers and never plays audioClip, unlike NGUI's UIPlaySound, which
/// plays it on its trigger.
/// </summary>
public class UIPlaySound : MonoBehaviour
{
	public enum Trigger { OnClick, OnPress, OnRelease }

	public AudioClip audioClip;
	public Trigger trigger = Trigger.OnClick;
	public float volume = 1f;
}

/// <summary>
/// Empty here; NGUI's UIButtonKeys moves the selection between buttons with keyboard or controller
/// keys.
/// </summary>
public class UIButtonKeys : MonoBehaviour
{
}
