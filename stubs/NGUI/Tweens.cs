// NGUI replacement (stand-in for the NGUI library): UITweener and the position, color and scale tweens; each moves its
// value from "from" to "to" over duration seconds of frame time (after delay), eased by method, then runs onFinished.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }

	public Method method = Method.Linear;
	public float duration = 1f;
	public float delay;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor;
	float mDelayLeft;
	bool mStarted;

	protected void Update()
	{
		// Uses scaled frame time, so the stub's tweens halt when Time.timeScale is 0; NGUI's
		// tweens by default ignore the time scale.
		float dt = Time.deltaTime;
		if (!mStarted) { mStarted = true; mDelayLeft = delay; }
		if (mDelayLeft > 0f)
		{
			mDelayLeft -= dt;
			if (mDelayLeft > 0f) return;
			dt = -mDelayLeft;
		}
		mFactor = duration > 0f ? Mathf.Clamp01(mFactor + dt / duration) : 1f;
		Sample(mFactor);
		if (mFactor >= 1f)
		{
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
	}

	public void Sample(float factor)
	{
		float f = Mathf.Clamp01(factor);
		switch (method)
		{
			// These curves are polynomial, where NGUI's EaseIn, EaseOut and EaseInOut use sine
			// curves, so values between the ends differ.
			case Method.EaseIn: f = f * f; break;
			case Method.EaseOut: f = 1f - (1f - f) * (1f - f); break;
			case Method.EaseInOut: f = f * f * (3f - 2f * f); break;
		}
		OnUpdate(f);
	}

	protected abstract void OnUpdate(float factor);

	protected static T Begin<T>(GameObject go, float duration, Action<T> setTarget) where T : UITweener
	{
		T tween = go.GetComponent<T>();
		if (tween == null) tween = go.AddComponent<T>();
		tween.duration = duration;
		tween.mFactor = 0f;
		tween.mStarted = false;
		setTarget(tween);
		tween.enabled = duration > 0f;
		if (duration <= 0f) tween.Sample(1f);
		return tween;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float f) { transform.localPosition = from * (1f - f) + to * f; }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		return Begin<TweenPosition>(go, duration, t => { t.from = t.transform.localPosition; t.to = pos; });
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float f) { transform.localScale = from * (1f - f) + to * f; }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		return Begin<TweenScale>(go, duration, t => { t.from = t.transform.localScale; t.to = scale; });
	}
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void OnUpdate(float f)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.color = from * (1f - f) + to * f;
	}

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		UIWidget w = go.GetComponent<UIWidget>();
		return Begin<TweenColor>(go, duration, t => { t.from = w != null ? w.color : color; t.to = color; });
	}
}
