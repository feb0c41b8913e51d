// Stands in for the Unity player loop: object lifetimes, messages, coroutines, Invoke, the frame loop and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The frame loop that the host and the tests drive: one Frame() call is one frame of 1/60 s.</summary>
	public static partial class Engine
	{
		public const float FrameTime = 1f / 60f;
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Invocation> invocations = new List<Invocation>();
		static readonly List<(Object target, float time)> destroys = new List<(Object, float)>();
		static int buildDepth, assetDepth, orderCounter;
		static string pendingScene;

		static partial void AfterFixedUpdate();
		static partial void BeforeUpdate();
		static partial void OnReset();

		internal static IEnumerable<GameObject> SceneObjects() => objects.Where(g => !g.destroyed && !g.isAsset).ToList();

		/// <summary>Runs one frame: Start, FixedUpdate, triggers, coroutines and Invokes, Update, LateUpdate, end of frame, destroys, scene load.</summary>
		public static void Frame()
		{
			Time.Advance();
			foreach (var mb in Live()) if (!mb.started && mb.awoken && mb.isActiveAndEnabled) { mb.started = true; if (Messages.Call(mb, "Start") is IEnumerator e) StartCoroutine(mb, e); }
			if (Time.timeScale > 0f)
			{
				// FixedUpdate runs exactly once per frame here, while Unity runs it zero or more
				// times per frame to keep a fixed timestep.
				foreach (var mb in Live()) if (mb.started && mb.isActiveAndEnabled) Messages.Call(mb, "FixedUpdate");
				AfterFixedUpdate();
			}
			// Coroutines waiting on yield null, WaitForSeconds, another coroutine or a custom
			// instruction resume here, before Update; Unity resumes them after Update, just before
			// LateUpdate.
			RunCoroutines(false);
			RunInvokes();
			BeforeUpdate();
			foreach (var mb in Live()) if (mb.started && mb.isActiveAndEnabled) Messages.Call(mb, "Update");
			foreach (var mb in Live()) if (mb.started && mb.isActiveAndEnabled) Messages.Call(mb, "LateUpdate");
			RunCoroutines(true);
			// Pending destroys happen after the end-of-frame coroutines; Unity finishes them
			// before rendering, so before WaitForEndOfFrame resumes.
			foreach (var d in destroys.ToArray()) if (d.time <= Time.time) { destroys.Remove(d); DestroyNow(d.target); }
			behaviours.RemoveAll(b => b.destroyed);
			objects.RemoveAll(g => g.destroyed);
			if (pendingScene != null) LoadPendingScene();
		}
		public static void Frames(int count) { for (int i = 0; i < count; i++) Frame(); }
		public static void Seconds(float seconds) => Frames(Mathf.CeilToInt(seconds / FrameTime - 0.001f));

		/// <summary>Sends a message to every active behaviour of the scene, as the player does with OnApplicationPause.</summary>
		public static void Broadcast(string message, object arg)
		{
			foreach (var mb in Live()) if (mb.isActiveAndEnabled && !mb.gameObject.isAsset) Messages.Send(mb, message, arg, true);
		}

		static List<MonoBehaviour> Live() => behaviours.Where(b => !b.destroyed).ToList();

		/// <summary>Destroys every object without messages and clears the loop, the registries and the clock (tests).</summary>
		public static void Reset()
		{
			foreach (var go in objects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
			objects.Clear(); behaviours.Clear(); pendingAwake.Clear(); coroutines.Clear(); invocations.Clear(); destroys.Clear();
			buildDepth = assetDepth = 0;
			pendingScene = null;
			SceneManagement.SceneManager.Clear();
			Resources.Clear();
			Time.Clear();
			Application.targetFrameRate = -1;
			OnReset();
		}

		// ---- building: scenes and prefabs defer Awake until they are whole ----
		/// <summary>Runs build; objects made inside get their Awake (and OnEnable) only when the outermost build ends.</summary>
		public static void Build(Action build)
		{
			buildDepth++;
			try { build(); }
			finally
			{
				if (--buildDepth == 0)
				{
					var pending = pendingAwake.ToList();
					pendingAwake.Clear();
					foreach (var mb in pending) Wake(mb);
				}
			}
		}
		/// <summary>Builds an asset (a prefab): it stays outside the scene and gets no messages.</summary>
		public static T BuildAsset<T>(Func<T> build)
		{
			assetDepth++;
			try { return build(); }
			finally { assetDepth--; }
		}

		internal static void Register(GameObject go)
		{
			go.isAsset = assetDepth > 0;
			objects.Add(go);
		}
		internal static void Added(Component c)
		{
			if (!(c is MonoBehaviour mb) || c.gameObject.isAsset) return;
			// Behaviours get their messages in the order they were added, an order Unity does not
			// promise without script execution order settings.
			mb.order = ++orderCounter;
			behaviours.Add(mb);
			if (buildDepth > 0) pendingAwake.Add(mb);
			else Wake(mb);
		}
		static void Wake(MonoBehaviour mb)
		{
			if (mb.awoken || mb.destroyed || mb.gameObject.isAsset || !mb.gameObject.activeInHierarchy) return;
			mb.awoken = true;
			Messages.Call(mb, "Awake");
			if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy && !mb.onEnableCalled) { mb.onEnableCalled = true; Messages.Call(mb, "OnEnable"); }
		}

		internal static List<(MonoBehaviour mb, bool active)> ActivityOf(GameObject go)
		{
			var list = new List<(MonoBehaviour, bool)>();
			foreach (var mb in go.GetComponentsInChildren<MonoBehaviour>(true)) list.Add((mb, mb.gameObject.activeInHierarchy));
			return list;
		}
		internal static void ActivityChanged(List<(MonoBehaviour mb, bool active)> before)
		{
			foreach (var (mb, was) in before)
			{
				bool now = mb.gameObject.activeInHierarchy;
				if (was == now || mb.destroyed || mb.gameObject.isAsset) continue;
				if (now)
				{
					if (!mb.awoken) { if (buildDepth == 0 || !pendingAwake.Contains(mb)) Wake(mb); }
					else if (mb.enabled && !mb.onEnableCalled) { mb.onEnableCalled = true; Messages.Call(mb, "OnEnable"); }
				}
				else
				{
					StopCoroutines(mb, c => true);
					if (mb.onEnableCalled) { mb.onEnableCalled = false; Messages.Call(mb, "OnDisable"); }
				}
			}
		}
		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (!mb.awoken || mb.destroyed || !mb.gameObject.activeInHierarchy) return;
			if (mb.enabled && !mb.onEnableCalled) { mb.onEnableCalled = true; Messages.Call(mb, "OnEnable"); }
			else if (!mb.enabled && mb.onEnableCalled) { mb.onEnableCalled = false; Messages.Call(mb, "OnDisable"); }
		}

		// ---- destroying ----
		internal static void Destroy(Object obj, float delay)
		{
			if (obj is null || obj.destroyed) return;
			destroys.Add((obj, delay > 0f ? Time.time + delay : float.NegativeInfinity));
		}
		internal static void DestroyNow(Object obj)
		{
			if (obj is null || obj.destroyed) return;
			// A Transform passed on its own matches none of these branches and is left as it is,
			// where Unity logs an error that a Transform can't be destroyed.
			if (obj is GameObject go)
			{
				var all = go.GetComponentsInChildren<Component>(true);
				foreach (var mb in all.OfType<MonoBehaviour>()) if (mb.onEnableCalled) { mb.onEnableCalled = false; Messages.Call(mb, "OnDisable"); }
				foreach (var mb in all.OfType<MonoBehaviour>()) if (mb.awoken) Messages.Call(mb, "OnDestroy");
				foreach (var c in all) { c.destroyed = true; c.gameObject.destroyed = true; if (c is MonoBehaviour m) Forget(m); }
				go.transform.parent?.children.Remove(go.transform);
			}
			else if (obj is Component c && !(c is Transform))
			{
				if (c is MonoBehaviour mb)
				{
					if (mb.onEnableCalled) { mb.onEnableCalled = false; Messages.Call(mb, "OnDisable"); }
					if (mb.awoken) Messages.Call(mb, "OnDestroy");
					Forget(mb);
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else if (!(obj is Component)) obj.destroyed = true;
		}
		static void Forget(MonoBehaviour mb)
		{
			StopCoroutines(mb, c => true);
			invocations.RemoveAll(i => i.owner == mb);
		}

		// ---- scenes ----
		internal static void RequestScene(string name) => pendingScene = name;
		static void LoadPendingScene()
		{
			string name = pendingScene;
			pendingScene = null;
			var builder = SceneManagement.SceneManager.BuilderOf(name);
			foreach (var go in SceneObjects().Where(g => g.transform.parent == null && !g.keptOnLoad).ToList()) DestroyNow(go);
			objects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			SceneManagement.SceneManager.SetActive(name);
			Build(builder);
			SceneManagement.SceneManager.Loaded(name);
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			var co = new Coroutine { owner = owner, routine = routine };
			co.stack.Push(routine);
			if (!owner.gameObject.activeInHierarchy) { Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!"); co.done = true; return co; }
			coroutines.Add(co);
			Step(co);
			// As in the engine, a routine that ends before its first yield gives no Coroutine.
			return co.done ? null : co;
		}
		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (var co in coroutines.Where(c => c.owner == owner && which(c)).ToList()) { co.done = true; coroutines.Remove(co); }
		}
		static void Step(Coroutine co)
		{
			co.stepFrame = Time.frameCount;
			while (!co.done)
			{
				var top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); moved = false; co.stack.Clear(); }
				if (!moved)
				{
					if (co.stack.Count > 0) co.stack.Pop();
					if (co.stack.Count == 0) { co.done = true; coroutines.Remove(co); }
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested) { co.stack.Push(nested); continue; }
				co.wait = current;
				co.resumeAt = current is WaitForSeconds w ? Time.time + w.seconds : 0f;
				return;
			}
		}
		static bool Ready(Coroutine co, bool endOfFrame)
		{
			switch (co.wait)
			{
				case WaitForEndOfFrame _: return endOfFrame;
				case WaitForSeconds _: return !endOfFrame && Time.time >= co.resumeAt - 1E-5f;
				case Coroutine other: return !endOfFrame && other.done;
				case CustomYieldInstruction custom: return !endOfFrame && !custom.keepWaiting;
				default: return !endOfFrame && co.stepFrame < Time.frameCount;
			}
		}
		static void RunCoroutines(bool endOfFrame)
		{
			foreach (var co in coroutines.ToList())
				if (!co.done && !co.owner.destroyed && Ready(co, endOfFrame)) Step(co);
		}

		// ---- Invoke ----
		class Invocation { public MonoBehaviour owner; public string method; public float due, repeat; }
		internal static void Invoke(MonoBehaviour owner, string method, float time, float repeat) => invocations.Add(new Invocation { owner = owner, method = method, due = Time.time + time, repeat = repeat });
		internal static void CancelInvoke(MonoBehaviour owner, string method) => invocations.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
		internal static bool IsInvoking(MonoBehaviour owner, string method) => invocations.Any(i => i.owner == owner && (method == null || i.method == method));
		static void RunInvokes()
		{
			foreach (var inv in invocations.OrderBy(i => i.due).ToList())
			{
				if (inv.due > Time.time + 1E-5f || !invocations.Contains(inv)) continue;
				if (inv.repeat > 0f) inv.due += inv.repeat; else invocations.Remove(inv);
				if (!inv.owner.destroyed) Messages.Call(inv.owner, inv.method);
			}
		}
	}

	/// <summary>Finds and calls messages by name on a MonoBehaviour, private ones and those of base classes too.</summary>
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();
		static MethodInfo Find(Type type, string name)
		{
			if (cache.TryGetValue((type, name), out var found)) return found;
			// A message that takes one parameter is also found and later called with a default
			// argument; Unity instead reports an error for parameters on messages such as Update
			// or Start.
			for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
					.OrderBy(m => m.GetParameters().Length).FirstOrDefault();
			return cache[(type, name)] = found;
		}
		internal static object Call(MonoBehaviour mb, string name) => Invoke(mb, name, null);
		internal static object Invoke(MonoBehaviour mb, string name, object arg)
		{
			var m = Find(mb.GetType(), name);
			if (m == null) return null;
			return Run(mb, m, arg);
		}
		internal static bool Send(MonoBehaviour mb, string name, object arg, bool preferArgument)
		{
			var type = mb.GetType();
			MethodInfo m = null;
			if (arg != null)
				for (var t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType.IsInstanceOfType(arg));
			m ??= Find(type, name);
			if (m == null) return false;
			Run(mb, m, arg);
			return true;
		}
		static object Run(MonoBehaviour mb, MethodInfo m, object arg)
		{
			var ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			try { return m.Invoke(mb, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
		}
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal float resumeAt;
		internal int stepFrame;
		internal bool done;
		internal string methodName;
	}
	public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset() { }
	}
}
