using System;
using UnityEngine;
using System.Collections.Generic;

namespace Pal
{
/// <summary>
/// Put this class on parent gameObject of ViewModel
/// </summary>
[AddComponentMenu("NGUI/Ext/UI View Model")]
public class UIViewModel : MonoBehaviour
{
	/// <summary>
	/// Registered gameObjects by key
    /// 不是Ext的原代码，本身NGUI的RegisterGameObject就没有实现，这里进行了实现
	/// </summary>
	private Dictionary<String, GameObject> _registerGameObjDict = new Dictionary<String, GameObject>();
	
	/// <summary>
	/// The setter swaps the whole dictionary, so earlier registrations are dropped.
	/// </summary>
	public Dictionary<String, GameObject> RegisterGameObjDict
	{
		get{return _registerGameObjDict;}
		set{_registerGameObjDict=value;}
	}
	/// <summary>
	/// A missing key logs an error and returns null instead of throwing.
	/// </summary>
	public GameObject GetObject(String key)
	{
		if (_registerGameObjDict.ContainsKey(key))
		{
			return _registerGameObjDict[key];
		}
		Debug.LogError(" PalViewModel: register key[" + key + "] is null in _RegisterGameObjDict, please check it.And gameObject's name is "+gameObject.name);
		return null;
	}
	
	/// <summary>
	/// Registering an existing key overwrites its object.
	/// </summary>
	public void SetObject(String key, GameObject val)
	{
		if (_registerGameObjDict.ContainsKey(key)){
			_registerGameObjDict[key] = val;
		}else
			_registerGameObjDict.Add(key, val);
	}

	public bool HasObject(String key){
		if(_registerGameObjDict.ContainsKey(key)){
			return true;
		}
		return false;
	}
	/// <summary>
	/// Tries the get value.提供一种安全的取值方式
	/// </summary>
	/// <returns><c>true</c>, if get value was tryed, <c>false</c> otherwise.</returns>
	/// <param name="key">Key.</param>
	/// <param name="go">Go.</param>
	public bool TryGetValue(String key, out GameObject go)
	{
		// Unlike GetObject, a missing key logs nothing here.
		return _registerGameObjDict.TryGetValue(key, out go);
	}
			
	public GameObject this[string key]
	{
		// The getter goes through GetObject, so a missing key is logged.
		get {return GetObject(key);}
		set {SetObject(key, value);}
	}


	/// <summary>
	/// 事件接受对象
	/// </summary>
	public IEventAggregator EventHandle { get; set; }

	/// <summary>
	/// UI点击
	/// </summary>
	public void OnClick()
	{
		if (EventHandle == null)
			return;
		if (UIButton.current == null)
			return;

		EventHandle.OnUIClick(UIButton.current);

        // Cleared after dispatch, so a repeated OnClick returns early instead of reporting the
        // same button again.
        UIButton.current = null;
	}

	/// <summary>
	/// UI按回车提交
	/// </summary>
	public void OnSubmit()
	{
		if (EventHandle == null)
			return;
		
		EventHandle.OnUISubmit(UIInput.current);
	}

	/// <summary>
	/// UI toggle改变
	/// </summary>
	public void OnChange()
	{
		if (EventHandle == null)
			return;
		
		EventHandle.OnUIChange(UIToggle.current);
	}

	/// <summary>
	/// 按压
	/// </summary>
	public void HandleOnPress()
	{
		if (EventHandle == null)
			return;
		
		EventHandle.OnUIPress();
	}

	/// <summary>
	/// 松开
	/// </summary>
	public void HandleOnRelease()
	{
		if (EventHandle == null)
			return;
		
		EventHandle.OnUIRelease();
	}

	public void OnDragDropRelease(GameObject dragObj, GameObject targetObj)
	{
		// Only handlers that also implement IDragDropEvtHandle receive drag-drop events. Other
		// handlers ignore them silently.
		IDragDropEvtHandle handle = EventHandle as IDragDropEvtHandle;
		if (handle != null)
		{
			handle.OnDragDropRelease(dragObj, targetObj);
		}
	}

	public void OnDragDropStart(GameObject dragObj)
	{
		IDragDropEvtHandle handle = EventHandle as IDragDropEvtHandle;
		if (handle != null)
		{
			handle.OnDragDropStart(dragObj);
		}
	}

	/// <summary>
	/// key获取对应控件
	/// </summary>
	public GameObject GetObj(string key)
	{
		return GetObject(key);
	}

	/// <summary>
	/// key获取对应label
	/// </summary>
	public UILabel GetUILabel(string key)
	{
		return Get<UILabel>(key);
	}

	public UISprite GetUISprite(string key)
	{
		return Get<UISprite>(key);
	}

	public UIButton GetUIButton(string key)
	{
		return Get<UIButton>(key);
	}

	/// <summary>
	/// Get a Component or child Component of registered GameObject with key,it works like X in NGUI.
	/// </summary>
	/// <typeparam name="T">component's type</typeparam>
	/// <param name="key">key in register list</param>
	/// <returns>Compnent registered with key</returns>
	public T Get<T>(string key) where T : Component
	{
		GameObject go = GetObject(key);
		if (go != null)
		{
			return go.GetComponent<T>();
		}
		return null;
	}
}
}
