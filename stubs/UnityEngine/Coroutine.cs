// Stand-in for the Unity engine's coroutine scheduler (Coroutine, WaitForSeconds, WaitForEndOfFrame), driven by Engine.Frame.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

	public class YieldInstruction {}

	/// <summary>Waits in game time (Time.time).</summary>
	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float _seconds;

		public WaitForSeconds(float seconds) {
			_seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction {}

	/// <summary>
	/// A running routine owned by a MonoBehaviour. A yield of null waits a frame; WaitForSeconds waits game time;
	/// a Coroutine or IEnumerator waits for that routine to end; a WWW waits for its request, and a routine resumed
	/// before its request is done blocks until it is, so every request completes within one frame of game time.
	/// </summary>
	public sealed class Coroutine : YieldInstruction {
		private static readonly List<Coroutine> _running = new List<Coroutine>();

		internal readonly MonoBehaviour _owner;
		internal readonly IEnumerator _routine;
		private readonly bool _nested;
		private bool _done;
		private object _wait;
		private double _resumeAt;
		private int _steppedFrame = -1;
		private List<Coroutine> _waiters;

		private Coroutine(MonoBehaviour owner, IEnumerator routine, bool nested) {
			_owner = owner;
			_routine = routine;
			_nested = nested;
		}

		internal static Coroutine start(MonoBehaviour owner, IEnumerator routine, bool nested) {
			Coroutine co = new Coroutine(owner, routine, nested);
			owner._coroutines.Add(co);
			_running.Add(co);
			co.step();
			return co;
		}

		private void step() {
			while (!_done) {
				_steppedFrame = Engine._frame;
				bool more;
				try {
					more = _routine.MoveNext();
				} catch (System.Exception e) {
					Debug.LogException(e);
					more = false;
				}
				if (_done) {
					return;
				}
				if (!more) {
					finish();
					return;
				}
				_wait = _routine.Current;
				if (_wait is WaitForSeconds seconds) {
					_resumeAt = Engine._time + seconds._seconds;
				} else if (_wait is IEnumerator inner) {
					_wait = start(_owner, inner, true);
				}
				if (_wait is Coroutine child && child != this) {
					if (child._done) {
						continue;
					}
					(child._waiters ??= new List<Coroutine>()).Add(this);
				}
				return;
			}
		}

		private void finish() {
			remove();
			if (_waiters == null) {
				return;
			}
			foreach (Coroutine waiter in _waiters) {
				if (!waiter._done && ReferenceEquals(waiter._wait, this)) {
					waiter.step();
				}
			}
		}

		private void remove() {
			_done = true;
			_running.Remove(this);
			_owner._coroutines.Remove(this);
		}

		internal void stop() {
			if (_done) {
				return;
			}
			remove();
			if (_wait is Coroutine child && child._nested) {
				child.stop();
			}
		}

		private bool ready() {
			if (_done || _steppedFrame == Engine._frame) {
				return false;
			}
			switch (_wait) {
				case WaitForSeconds _:
					return Engine._time >= _resumeAt - 1e-6;
				case Coroutine child:
					return child._done;
				case WaitForEndOfFrame _:
					return false;
				case WWW www:
					www.waitUntilDone();
					return true;
				default:
					return true;
			}
		}

		internal static void resumeAll() {
			foreach (Coroutine co in _running.ToArray()) {
				if (co.ready()) {
					co.step();
				}
			}
		}

		internal static void resumeEndOfFrame() {
			foreach (Coroutine co in _running.ToArray()) {
				if (!co._done && co._wait is WaitForEndOfFrame) {
					co.step();
				}
			}
		}

		internal static void clearAll() {
			foreach (Coroutine co in _running.ToArray()) {
				co.remove();
			}
		}
	}
}
