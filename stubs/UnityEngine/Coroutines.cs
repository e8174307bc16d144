// Stand-in for the Unity engine (UnityEngine): coroutines and yield instructions
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class YieldInstruction { }

	public sealed partial class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed partial class WaitForEndOfFrame : YieldInstruction { }

	public abstract partial class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public sealed partial class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal bool m_Done;
		internal int m_Frame;
		internal double m_Until = -1;
		internal bool m_EndOfFrame;
		internal Coroutine m_WaitFor;
		internal CustomYieldInstruction m_Custom;
		internal List<Coroutine> m_Waiters;
		internal Coroutine() { }
	}

	internal static class Coroutines
	{
		static readonly List<Coroutine> s_All = new List<Coroutine>();
		static bool s_InEndOfFrame;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine) {
			// A null routine is only logged and gives null in this stub, unlike Unity, which
			// throws NullReferenceException.
			if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
			if (owner.m_Destroyed || !owner.m_GO.m_InScene || !owner.m_GO.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { m_Owner = owner, m_Routine = routine };
			s_All.Add(co);
			Advance(co);
			return co;
		}

		static void Finish(Coroutine co) {
			co.m_Done = true;
			s_All.Remove(co);
			var ws = co.m_Waiters;
			co.m_Waiters = null;
			if (ws != null) foreach (var w in ws) if (!w.m_Done && w.m_WaitFor == co) { w.m_WaitFor = null; Advance(w); }
		}

		static void Advance(Coroutine co) {
			while (!co.m_Done) {
				co.m_Frame = Time.frameCount; co.m_Until = -1; co.m_EndOfFrame = false; co.m_WaitFor = null; co.m_Custom = null;
				bool more;
				try { more = co.m_Routine.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); co.m_Done = true; s_All.Remove(co); return; }
				if (co.m_Done) return;
				if (!more) { Finish(co); return; }
				object y = co.m_Routine.Current;
				if (y is WaitForSeconds ws) co.m_Until = Time.timeAsDouble + ws.m_Seconds;
				else if (y is WaitForEndOfFrame) { co.m_EndOfFrame = true; if (!s_InEndOfFrame) co.m_Frame--; }
				else if (y is CustomYieldInstruction cy) co.m_Custom = cy;
				else if (y is Coroutine || y is IEnumerator) {
					var child = y as Coroutine ?? Start(co.m_Owner, (IEnumerator)y);
					if (child == null || child.m_Done) continue;
					co.m_WaitFor = child;
					(child.m_Waiters = child.m_Waiters ?? new List<Coroutine>()).Add(co);
				}
				return;
			}
		}

		static bool Ready(Coroutine co, bool endOfFrame) {
			if (co.m_Done || co.m_WaitFor != null || co.m_EndOfFrame != endOfFrame || Time.frameCount <= co.m_Frame) return false;
			if (co.m_Until >= 0 && !Time.Reached(co.m_Until)) return false;
			return co.m_Custom == null || !co.m_Custom.keepWaiting;
		}

		internal static void Run(bool endOfFrame) {
			s_InEndOfFrame = endOfFrame;
			try {
				foreach (var co in s_All.ToArray()) {
					if (co.m_Owner.m_Destroyed) { co.m_Done = true; s_All.Remove(co); }
					else if (Ready(co, endOfFrame)) Advance(co);
				}
			}
			finally { s_InEndOfFrame = false; }
		}

		static void Kill(Coroutine co) { co.m_Done = true; s_All.Remove(co); }
		internal static void Stop(MonoBehaviour owner, IEnumerator routine) { foreach (var co in s_All.ToArray()) if (co.m_Owner == owner && co.m_Routine == routine) Kill(co); }
		internal static void Stop(MonoBehaviour owner, Coroutine co) { if (co != null && co.m_Owner == owner) Kill(co); }
		internal static void StopAll(MonoBehaviour owner) { if (s_All.Count > 0) s_All.RemoveAll(co => co.m_Owner == owner && (co.m_Done = true)); }
		internal static void Clear() { foreach (var co in s_All) co.m_Done = true; s_All.Clear(); }
	}
}
