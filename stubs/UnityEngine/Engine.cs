// Stand-in for Unity's player loop (the host part of UnityEngine): scene registry, life cycle by reflection, frames, Invoke, coroutines, destroys, level loads.
// Host API: Engine.Reset(), Engine.Frame(), Engine.Run(seconds), Engine.FrameTime (1/30 s, again after Reset), Engine.Exceptions (caught in game callbacks,
// which Unity logs and survives), Engine.Logs (every Debug.Log* line of the run).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static float FrameTime = 1f / 30f;
		public static readonly List<Exception> Exceptions = new List<Exception>();
		public static readonly List<string> Logs = new List<string>();
		internal static bool loadingAsset;
		static readonly List<GameObject> scene = new List<GameObject>();
		static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Inv> invokes = new List<Inv>();
		static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		internal static string pendingLevel;
		internal static AsyncOperation pendingAsync;
		static float fixedAccum;

		class Inv { public MonoBehaviour mb; public string name; public float at; }

		public static void Reset()
		{
			foreach (GameObject go in scene.Where(g => g.transform.parent is null).ToList()) DestroyNow(go);
			scene.Clear(); live.Clear(); coroutines.Clear(); invokes.Clear(); doomed.Clear(); Exceptions.Clear(); Logs.Clear();
			pendingLevel = null; pendingAsync = null; fixedAccum = 0; FrameTime = 1f / 30f;
			Time.Reset(); Random.seed = 0; Input.Reset(); Screen.Reset(); Application.Reset(); PlayerPrefs.Drop(); Resources.Drop();
			AudioListener.pause = false; AudioListener.volume = 1f;
		}

		public static void Run(float seconds)
		{
			float end = Time.time + seconds - 1e-4f;
			if (Time.timeScale <= 0) { for (int i = Mathf.CeilToInt(seconds / FrameTime); i > 0; i--) Frame(); return; }
			while (Time.time < end) Frame();
		}

		public static void Frame()
		{
			// Each frame gets the set FrameTime as its length, not the wall-clock time that
			// Unity's player loop measures.
			Time.Advance(FrameTime);
			RunStarts();
			fixedAccum += Time.deltaTime;
			while (fixedAccum >= Time.fixedDeltaTime - 1e-6f && Time.fixedDeltaTime > 0)
			{
				fixedAccum -= Time.fixedDeltaTime;
				Time.inFixed = true;
				Each("FixedUpdate");
				Resume(c => c.kind == Wait.Fixed);
				Time.inFixed = false;
			}
			Each("Update");
			RunInvokes();
			Resume(c => c.kind == Wait.Frame && Time.frameCount > c.frame || c.kind == Wait.Seconds && Time.frameCount > c.frame && Time.time >= c.until - 1e-5f
				|| c.kind == Wait.Other && Done(c.wait));
			Each("LateUpdate");
			Resume(c => c.kind == Wait.EndOfFrame);
			EndOfFrame();
			Input.EndFrame();
			PlayerPrefs.Flush();
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in live.ToList())
				if (!mb.started && Object.Alive(mb) && mb.enabled && mb.go.activeInHierarchy) { mb.started = true; Call(mb, "Start"); }
		}

		static void Each(string method)
		{
			foreach (MonoBehaviour mb in live.ToList())
				if (mb.started && !mb.destroyed && mb.enabledFlag && mb.go.activeInHierarchy) Call(mb, method);
		}

		static void EndOfFrame()
		{
			foreach (var d in doomed.ToList())
				if (d.Value <= Time.time + 1e-5f) { doomed.Remove(d); if (Object.Alive(d.Key)) DestroyNow(d.Key); }
			if (pendingLevel != null)
			{
				// No scene content is read: the root objects without dontDestroy are destroyed,
				// and the new level has only a name and a number, whereas Unity builds the loaded
				// scene's objects.
				string level = pendingLevel; pendingLevel = null;
				foreach (GameObject go in scene.Where(g => g.transform.parent is null && !g.dontDestroy).ToList()) DestroyNow(go);
				Application.loadedLevelName = level;
				Application.loadedLevel = Application.LevelIndex(level);
				if (pendingAsync != null) { pendingAsync.isDone = true; pendingAsync = null; }
				Message(scene.ToList(), "OnLevelWasLoaded", Application.loadedLevel, SendMessageOptions.DontRequireReceiver);
			}
		}

		internal static void Register(GameObject go) => scene.Add(go);
		internal static List<GameObject> SceneObjects() => scene.Where(g => !g.destroyed).ToList();

		internal static void Awaken(Component c)
		{
			if (c.awoken || c.destroyed || !c.go.activeInHierarchy) return;
			c.awoken = true;
			if (c is AudioSource a && a.playOnAwake && a.enabled) a.Play();
			if (!(c is MonoBehaviour mb)) return;
			live.Add(mb);
			Call(mb, "Awake");
			if (mb.enabledFlag && !mb.destroyed && mb.go.activeInHierarchy) Call(mb, "OnEnable");
		}

		static bool ActiveBelow(Transform t, Transform top)
		{
			for (; t != top; t = t.parentT) if (!t.go.activeSelfFlag) return false;
			return true;
		}

		internal static void ActiveChanged(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (was == now || !go.inScene) return;
			List<Component> all = go.transform.Walk().Where(t => ActiveBelow(t, go.transform)).SelectMany(t => t.go.components).ToList();
			foreach (Component c in all)
			{
				if (now && !c.awoken) { Awaken(c); continue; }
				if (!(c is MonoBehaviour mb) || !c.awoken || c.destroyed) continue;
				if (!now) StopCoroutines(mb, x => true);
				if (mb.enabledFlag) Call(mb, now ? "OnEnable" : "OnDisable");
			}
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			if (doomed.Any(d => ReferenceEquals(d.Key, obj) && d.Value <= Time.time + delay)) return;
			doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				List<Transform> all = go.transform.Walk().ToList();
				if (go.inScene && go.activeInHierarchy)
					foreach (Transform t in all) if (ActiveBelow(t, go.transform))
						foreach (Component c in t.go.components.ToList()) if (c is MonoBehaviour mb && mb.awoken && mb.enabledFlag) Call(mb, "OnDisable");
				foreach (Transform t in all)
					foreach (Component c in t.go.components.ToList()) if (c.awoken) Call(c, "OnDestroy");
				go.transform.parentT?.children.Remove(go.transform);
				go.transform.parentT = null;
				foreach (Transform t in all) { t.go.destroyed = true; foreach (Component c in t.go.components) Forget(c); scene.Remove(t.go); }
			}
			else if (obj is Component c)
			{
				if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
				if (c is MonoBehaviour mb && mb.awoken && mb.enabledFlag && mb.go.activeInHierarchy) Call(mb, "OnDisable");
				if (c.awoken) Call(c, "OnDestroy");
				c.go.components.Remove(c);
				Forget(c);
			}
			else obj.destroyed = true;
		}

		static void Forget(Component c)
		{
			c.destroyed = true;
			if (!(c is MonoBehaviour mb)) return;
			live.Remove(mb);
			invokes.RemoveAll(i => i.mb == mb);
			StopCoroutines(mb, x => true);
		}

		// Reflection: methods by name on the type and its base classes, private ones too.
		static MethodInfo[] Methods(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo[] found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition && !list.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition())));
			return methods[(type, name)] = list.ToArray();
		}

		internal static object Call(Component target, string name) => CallWith(target, name, null, out _);

		internal static object CallWith(Component target, string name, object value, out bool found, bool startCoroutine = true)
		{
			found = false;
			MethodInfo[] all = Methods(target.GetType(), name);
			foreach (MethodInfo m in all.Length < 2 ? all : (IEnumerable<MethodInfo>)all.OrderBy(m => m.GetParameters().Length == (value == null ? 0 : 1) ? 0 : 1))
			{
				ParameterInfo[] ps = m.GetParameters();
				bool ok = true;
				object[] args = ps.Length == 0 ? null : new object[] { Convert(value, ps[0].ParameterType, out ok) };
				if (!ok) continue;
				found = true;
				object result = Invoke(m, target, args);
				if (startCoroutine && result is IEnumerator e && target is MonoBehaviour mb) return StartCoroutine(mb, e, name);
				return result;
			}
			return null;
		}

		static object Convert(object value, Type type, out bool ok)
		{
			ok = true;
			if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (type.IsInstanceOfType(value)) return value;
			try { if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type) && !type.IsEnum) return System.Convert.ChangeType(value, type); } catch { }
			ok = false; return null;
		}

		internal static object Invoke(MethodInfo m, object target, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Report(e.InnerException); return null; }
		}

		internal static void Report(Exception e) { Exceptions.Add(e); Debug.LogError(e.ToString()); }

		internal static void Message(IList<GameObject> targets, string name, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (GameObject go in targets)
			{
				if (!Object.Alive(go) || go.inScene && !go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToList())
					if (c is MonoBehaviour && !c.destroyed) { CallWith(c, name, value, out bool found); received |= found; }
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		static ILookup<string, Type> componentTypes;
		static int assemblyCount;
		internal static Type FindType(string name)
		{
			if (types.TryGetValue(name, out Type found)) return found;
			for (int pass = 0; pass < 2 && found == null; pass++)
			{
				if (pass == 1) LoadBaseAssemblies();
				Assembly[] loaded = AppDomain.CurrentDomain.GetAssemblies();
				if (componentTypes == null || loaded.Length != assemblyCount)
				{
					assemblyCount = loaded.Length;
					componentTypes = loaded.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
						.Where(t => typeof(Component).IsAssignableFrom(t)).SelectMany(t => new[] { (t.Name, t), (t.FullName, t) }).ToLookup(p => p.Item1, p => p.t);
				}
				List<Type> all = componentTypes[name].ToList();
				found = all.FirstOrDefault(t => t.Namespace == null) ?? all.FirstOrDefault(t => t.Namespace == "UnityEngine") ?? all.FirstOrDefault();
			}
			if (found != null) types[name] = found;
			return found;
		}

		static void LoadBaseAssemblies()
		{
			foreach (string dll in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
			{
				string n = Path.GetFileNameWithoutExtension(dll);
				if (n.StartsWith("System") || n.StartsWith("Microsoft") || n.StartsWith("xunit")) continue;
				try { Assembly.Load(AssemblyName.GetAssemblyName(dll)); } catch { }
			}
		}

		internal static bool TypeNamed(Type t, string name) { for (; t != null; t = t.BaseType) if (t.Name == name) return true; return false; }

		// Invoke
		internal static void AddInvoke(MonoBehaviour mb, string name, float time) =>
			invokes.Add(new Inv { mb = mb, name = name, at = Time.time + time });
		static void RunInvokes()
		{
			foreach (Inv i in invokes.ToList())
			{
				if (!invokes.Contains(i) || Time.time < i.at - 1e-5f) continue;
				invokes.Remove(i);
				if (!Object.Alive(i.mb)) continue;
				CallWith(i.mb, i.name, null, out bool found);
				if (!found) Debug.LogError("Trying to Invoke method: " + i.mb.GetType().Name + "." + i.name + " couldn't be called.");
			}
		}

		// Coroutines
		internal enum Wait { Frame, Seconds, Fixed, EndOfFrame, Other }

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (mb.go != null && mb.go.inScene && !mb.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = mb, methodName = name };
			c.stack.Push(routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> which)
		{
			foreach (Coroutine c in coroutines.Where(c => c.owner == mb && which(c)).ToList()) { c.stopped = true; coroutines.Remove(c); }
		}

		static bool Done(object wait) => wait is Coroutine co ? co.done || co.stopped : wait is AsyncOperation op ? op.isDone : !(wait is WWW w) || w.isDone;

		static void Resume(Func<Coroutine, bool> ready)
		{
			foreach (Coroutine c in coroutines.ToList())
				if (!c.stopped && !c.done && ready(c)) Step(c);
		}

		static void Step(Coroutine c)
		{
			while (!c.stopped)
			{
				if (c.stack.Count == 0) { c.done = true; coroutines.Remove(c); return; }
				IEnumerator top = c.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Report(e); c.done = true; coroutines.Remove(c); return; }
				if (c.stopped) return;
				if (!moved) { c.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				c.frame = Time.frameCount;
				c.wait = y;
				c.kind = y is WaitForSeconds ? Wait.Seconds : y is WaitForFixedUpdate ? Wait.Fixed : y is WaitForEndOfFrame ? Wait.EndOfFrame
					: y is Coroutine || y is AsyncOperation || y is WWW ? Wait.Other : Wait.Frame;
				if (y is WaitForSeconds w) c.until = Time.time + w.seconds;
				return;
			}
		}
	}
}
