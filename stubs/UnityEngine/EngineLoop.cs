// Stand-in for the Unity player loop: frames on a virtual clock, Start and Update, coroutines, key presses and messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class EngineLoop
	{
		/// <summary>
		/// Every frame moves the virtual clock by exactly this amount, unlike Unity, where frame
		/// time follows real time.
		/// </summary>
		public const float frameTime = 1f / 30;
		internal static double now;
		internal static int frame;
		internal static List<Action> nextFrame = new List<Action>();
		static List<Routine> routines = new List<Routine>();
		static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> down = new HashSet<KeyCode>();

		public static bool quitting { get; internal set; }

		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public Coroutine handle;
			public object wait;
			public double wakeAt;
			public int readyFrame;
		}

		public static void PressKey(KeyCode key) { pressed.Add(key); }

		public static void Broadcast(string message, params object[] args)
		{
			foreach (MonoBehaviour b in Scene.Components(false).OfType<MonoBehaviour>().ToArray())
				if (!b.destroyed) Scene.Send(b, message, args);
		}

		public static void Frame()
		{
			frame++;
			now += frameTime;
			down = pressed;
			pressed = new HashSet<KeyCode>();
			Action[] calls = nextFrame.ToArray();
			nextFrame.Clear();
			foreach (Action call in calls) call();
			MonoBehaviour[] live = Scene.Components(false).OfType<MonoBehaviour>().Where(b => b.enabled).ToArray();
			foreach (MonoBehaviour b in live)
				if (!b.started && !b.destroyed)
				{
					b.started = true;
					Scene.Send(b, "Start");
				}
			foreach (MonoBehaviour b in live)
				if (!b.destroyed && b.gameObject.activeInHierarchy) Scene.Send(b, "Update");
			foreach (Routine r in routines.ToArray())
				if (routines.Contains(r) && Ready(r)) Step(r);
			down = new HashSet<KeyCode>();
		}

		// Runs frames until nothing is due within one virtual second.
		public static void Settle()
		{
			double end = now + 1;
			do Frame();
			while (now < end && (nextFrame.Count > 0 || routines.Any(r => !(r.wait is WaitForSeconds) || r.wakeAt <= end)));
		}

		public static void Run(double seconds)
		{
			double end = now + seconds;
			while (now < end - frameTime / 2) Frame();
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator body)
		{
			Routine r = new Routine { owner = owner, body = body, handle = new Coroutine() };
			routines.Add(r);
			Step(r);
			return r.handle;
		}

		internal static void Stop(MonoBehaviour owner, IEnumerator body) { routines.RemoveAll(r => r.owner == owner && r.body == body); }

		internal static void StopCoroutines(MonoBehaviour owner) { routines.RemoveAll(r => ReferenceEquals(r.owner, owner)); }

		static bool Ready(Routine r)
		{
			if (!r.owner || !r.owner.gameObject.activeInHierarchy)
			{
				routines.Remove(r);
				return false;
			}
			switch (r.wait)
			{
				case WaitForSeconds: return now >= r.wakeAt - 1e-6;
				case Coroutine c: return c.done;
				// A pending request blocks the whole frame here until it ends, unlike Unity, where
				// frames go on and the coroutine resumes once the download is done.
				case WWW w: w.Wait(); return true;
				default: return frame >= r.readyFrame;
			}
		}

		static void Step(Routine r)
		{
			bool more;
			try
			{
				more = r.body.MoveNext();
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("Exception in coroutine of " + r.owner.GetType().Name + ": " + e);
				more = false;
			}
			if (!more)
			{
				routines.Remove(r);
				r.handle.done = true;
				return;
			}
			r.wait = r.body.Current;
			r.readyFrame = frame + 1;
			if (r.wait is WaitForSeconds w) r.wakeAt = now + w.seconds;
		}
	}

	public class Coroutine
	{
		internal bool done;
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
