// Stand-in for the Unity engine: the player loop (Host, for the host program and tests) and the
// engine internals (messages by reflection, life cycle, Instantiate, Destroy, coroutines, levels).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// Stand-in only: what the host program and the tests drive the engine with.
	public static class Host
	{
		public const float FrameTime = 1f / 30f;

		/// Destroys every object (OnDestroy runs) and clears resources, levels, coroutines, invokes,
		/// touches, time, PlayerPrefs cache; random seed 0.
		public static void Reset()
		{
			foreach( GameObject go in Engine.objects.Where(g => g.transform.parent == null).ToList() ) Engine.DestroyNow(go);
			Engine.objects.Clear();
			Engine.components.Clear();
			Engine.coroutines.Clear();
			Engine.invokes.Clear();
			Engine.destroys.Clear();
			Engine.levels.Clear();
			Resources.assets.Clear();
			Engine.time = 0;
			Engine.frameCount = 0;
			Engine.loadedLevel = 0;
			Engine.deferDepth = 0;
			Engine.inFrame = false;
			Engine.pendingLevel = null;
			Input.touches = new Touch[0];
			Seed(0);
			PlayerPrefs.Drop();
		}

		/// One frame: time advances by FrameTime, then Start, Update, coroutines, invokes, deferred destroys
		/// and a level load asked for during the frame.
		public static void Frame()
		{
			Engine.inFrame = true;
			Engine.frameCount++;
			Engine.time += FrameTime;
			Component[] snap = Engine.components.ToArray();
			foreach( Component c in snap ) {
				if( c is MonoBehaviour && c.enabledFired && !c.started && !c.destroyed ) {
					c.started = true;
					Engine.Call(c, "Start", Engine.NoArgs, false);
				}
			}
			foreach( Component c in snap ) {
				// Only Start and Update are called on components. Unlike Unity, this stub has no
				// FixedUpdate or LateUpdate pass.
				if( c is MonoBehaviour && c.enabledFired && c.started && !c.destroyed ) Engine.Call(c, "Update", Engine.NoArgs, false);
			}
			foreach( Coroutine co in Engine.coroutines.ToArray() ) {
				if( co.done ) continue;
				if( !Engine.Alive(co.owner) ) Engine.Finish(co);
				else if( Engine.Ready(co) ) Engine.Step(co);
			}
			foreach( Engine.PendingInvoke i in Engine.invokes.Where(i => i.at <= Engine.time + 1e-6).ToList() ) {
				Engine.invokes.Remove(i);
				if( !i.owner.destroyed ) Engine.Call(i.owner, i.method, Engine.NoArgs, true);
			}
			foreach( var d in Engine.destroys.Where(d => d.Value <= Engine.time + 1e-6).ToList() ) {
				Engine.destroys.Remove(d);
				Engine.DestroyNow(d.Key);
			}
			Engine.inFrame = false;
			if( Engine.pendingLevel.HasValue ) Engine.DoLoad(Engine.pendingLevel.Value);
		}

		/// Runs frames for `seconds` of game time (at least one frame).
		public static void Run(float seconds)
		{
			int n = Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 1e-3));
			for( int i = 0; i < n; i++ ) Frame();
		}

		public static void RegisterResource(string path, Object asset)
		{
			Resources.assets[path] = asset;
		}

		/// A prefab asset: not in the scene and gets no messages; objects parented under it are assets too.
		public static GameObject NewPrefab(string name)
		{
			return new GameObject(name) { isAsset = true };
		}

		public static void RegisterLevel(int level, Action build)
		{
			Engine.levels[level] = build;
		}

		/// As Application.LoadLevel: destroys the scene, builds the level with Awake deferred, then
		/// Awake and OnEnable on everything built. Asked for during a frame, it happens at the frame's end.
		public static void LoadLevel(int level)
		{
			if( Engine.inFrame ) Engine.pendingLevel = level;
			else Engine.DoLoad(level);
		}

		public static void Seed(int seed)
		{
			Random.rng = new System.Random(seed);
		}

		public static void SetTouches(params Touch[] touches)
		{
			Input.touches = touches ?? new Touch[0];
		}

		public static IEnumerable<GameObject> SceneRoots
		{
			get { return Engine.objects.Where(g => !g.destroyed && g.transform.parent == null && !g.isAsset).ToList(); }
		}
	}

	internal static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();   // live, in creation order
		internal static readonly List<Component> components = new List<Component>();  // live, in creation order
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
		internal static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
		internal static readonly Dictionary<int, Action> levels = new Dictionary<int, Action>();
		internal static double time;
		internal static int frameCount, loadedLevel, deferDepth;
		internal static bool inFrame;
		internal static int? pendingLevel;
		internal static readonly object[] NoArgs = new object[0];
		static int seqCounter;

		internal class PendingInvoke
		{
			internal MonoBehaviour owner;
			internal string method;
			internal double at;
		}

		internal static int NextSeq() { return ++seqCounter; }

		internal static Component AttachRaw(GameObject go, Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.owner = go;
			c.seq = NextSeq();
			go.components.Add(c);
			components.Add(c);
			return c;
		}

		internal static IEnumerable<Component> SceneComponents()
		{
			return components.Where(c => !c.destroyed && c.owner.InScene).ToList();
		}

		internal static bool TypeNamed(Type t, string name)
		{
			if( t.GetInterfaces().Any(i => i.Name == name) ) return true;
			for( ; t != null; t = t.BaseType ) {
				if( t.Name == name || t.FullName == name ) return true;
			}
			return false;
		}

		// ---- life cycle ----

		/// Runs the Awake and OnEnable/OnDisable that the object's (or one component's) state calls for.
		internal static void Refresh(GameObject go, Component only = null)
		{
			if( deferDepth > 0 || !go.InScene ) return;
			var list = new List<Component>();
			if( only != null ) list.Add(only);
			else Subtree(go, g => list.AddRange(g.components));
			RefreshList(list.OrderBy(c => c.seq).ToList());
		}

		static void RefreshList(List<Component> list)
		{
			foreach( Component c in list ) {
				if( !c.destroyed && !c.awoken && c.owner.InScene && c.owner.activeInHierarchy ) {
					c.awoken = true;
					if( c is MonoBehaviour ) Call(c, "Awake", NoArgs, false);
				}
			}
			foreach( Component c in list ) {
				if( !(c is MonoBehaviour mb) ) continue;
				bool on = !c.destroyed && c.awoken && mb.enabled && c.owner.InScene && c.owner.activeInHierarchy;
				if( on && !c.enabledFired ) {
					c.enabledFired = true;
					Call(c, "OnEnable", NoArgs, false);
				} else if( !on && c.enabledFired ) {
					c.enabledFired = false;
					Call(c, "OnDisable", NoArgs, false);
				}
			}
		}

		static void Subtree(GameObject go, Action<GameObject> f)
		{
			f(go);
			foreach( Transform t in go.transform.children.ToList() ) Subtree(t.gameObject, f);
		}

		internal static void DoLoad(int level)
		{
			pendingLevel = null;
			foreach( GameObject root in Host.SceneRoots ) DestroyNow(root);
			coroutines.RemoveAll(co => co.owner.destroyed);
			invokes.RemoveAll(i => i.owner.destroyed);
			destroys.RemoveAll(d => d.Key.destroyed);
			loadedLevel = level;
			Action build;
			if( !levels.TryGetValue(level, out build) ) {
				Debug.LogError("Level " + level + " has no builder");
				return;
			}
			deferDepth++;
			try {
				build();
			} finally {
				deferDepth--;
			}
			RefreshList(SceneComponents().ToList());
		}

		// ---- messages ----

		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		/// The most derived method of that name (any visibility) taking `argc` arguments
		/// (one argument may also go to a method without parameters, as SendMessage does).
		static MethodInfo FindMethod(Type type, string name, int argc)
		{
			var key = (type, name, argc);
			MethodInfo m;
			if( methods.TryGetValue(key, out m) ) return m;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for( int n = argc; n >= 0 && m == null; n -= argc > 0 ? argc : 1 ) {
				for( Type t = type; t != null && m == null; t = t.BaseType ) {
					m = t.GetMethods(flags).FirstOrDefault(x => x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length == n);
				}
			}
			methods[key] = m;
			return m;
		}

		internal static bool HasMethod(object target, string name, int argc)
		{
			return FindMethod(target.GetType(), name, argc) != null;
		}

		/// Calls the message by name; exceptions are logged as errors and the frame goes on (as in Unity).
		internal static object Call(object target, string name, object[] args, bool logMissing)
		{
			MethodInfo m = FindMethod(target.GetType(), name, args.Length);
			if( m == null ) {
				if( logMissing ) Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + name + " couldn't be called.");
				return null;
			}
			ParameterInfo[] ps = m.GetParameters();
			object[] a = new object[ps.Length];
			for( int i = 0; i < ps.Length; i++ ) {
				object v = args[i];
				Type pt = ps[i].ParameterType;
				if( v != null && !pt.IsInstanceOfType(v) && v is IConvertible && typeof(IConvertible).IsAssignableFrom(pt) ) v = Convert.ChangeType(v, pt);
				a[i] = v;
			}
			try {
				return m.Invoke(target, a);
			} catch( TargetInvocationException e ) {
				LogException(e.InnerException);
				return null;
			}
		}

		/// As Unity's console: the exception and the game's stack frames (not the reflection ones).
		static void LogException(Exception e)
		{
			var lines = (e.StackTrace ?? "").Split('\n').Where(l => !l.Contains("System.Reflection.") && !l.Contains("InvokeStub_"));
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + string.Join("\n", lines));
		}

		internal static void SendMessage(GameObject go, string name, object[] args)
		{
			if( !go.activeInHierarchy ) return;
			args = args ?? NoArgs;
			bool received = false;
			foreach( Component c in go.components.ToList() ) {
				if( c.destroyed || !(c is MonoBehaviour) || !HasMethod(c, name, args.Length) ) continue;
				received = true;
				Call(c, name, args, false);
			}
			if( !received ) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		// ---- coroutines ----

		internal static bool Alive(MonoBehaviour mb)
		{
			return !mb.destroyed && mb.owner.InScene && mb.owner.activeInHierarchy;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if( !Alive(owner) ) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, methodName = name };
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		/// Runs the coroutine to its next wait (nested enumerators run at once, as in Unity).
		internal static void Step(Coroutine co)
		{
			co.wait = null;
			while( !co.done ) {
				IEnumerator top = co.stack.Peek();
				bool moved;
				try {
					moved = top.MoveNext();
				} catch( Exception e ) {
					LogException(e);
					Finish(co);
					return;
				}
				if( co.done ) return;
				if( !moved ) {
					co.stack.Pop();
					if( co.stack.Count == 0 ) Finish(co);
					continue;
				}
				object y = top.Current;
				if( y is IEnumerator nested ) {
					co.stack.Push(nested);
					continue;
				}
				// Any yielded value that is not a nested enumerator, WaitForSeconds or Coroutine
				// only waits for a later frame, because Ready returns true once frameCount passes
				// waitFrame. In Unity, WaitForEndOfFrame resumes in the same frame, but here it
				// would wait for the next one.
				co.wait = y;
				co.waitFrame = frameCount;
				if( y is WaitForSeconds w ) co.resumeAt = time + w.seconds;
				return;
			}
		}

		internal static bool Ready(Coroutine co)
		{
			if( frameCount <= co.waitFrame ) return false;
			if( co.wait is WaitForSeconds ) return time + 1e-6 >= co.resumeAt;
			if( co.wait is Coroutine other ) return other.done;
			if( co.wait is WWW www ) {
				www.WaitDone();
				return true;
			}
			return true;
		}

		internal static void Finish(Coroutine co)
		{
			co.done = true;
			coroutines.Remove(co);
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach( Coroutine co in coroutines.Where(c => c.owner == (object)owner && (name == null || c.methodName == name)).ToList() ) Finish(co);
		}

		// ---- Instantiate / Destroy ----

		internal static Object Instantiate(Object original)
		{
			if( !original ) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if( src == null ) {
				Object copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, Object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<Component[]>();
			GameObject clone = CloneObject(src, null, map, pairs);
			clone.name = src.name + "(Clone)";
			foreach( Component[] p in pairs ) {
				// Unity copies only serialized fields to the clone. This stub copies every
				// instance field declared below Component, including private and non-serialized
				// ones, and remaps references into the cloned hierarchy.
				foreach( FieldInfo f in Fields(p[0].GetType()) ) f.SetValue(p[1], Remap(f.GetValue(p[0]), map));
				p[1].OnCloned();
			}
			Refresh(clone);
			return original is GameObject ? clone : map[original];
		}

		static GameObject CloneObject(GameObject src, Transform parent, Dictionary<object, Object> map, List<Component[]> pairs)
		{
			var dst = new GameObject(src.name) { layer = src.layer };
			dst.activeSelfValue = src.activeSelf;
			map[src] = dst;
			map[src.transform] = dst.transform;
			dst.transform.localPosition = src.transform.localPosition;
			dst.transform.localScale = src.transform.localScale;
			dst.transform.SetParentRaw(parent);
			foreach( Component c in src.components ) {
				if( c.destroyed || c is Transform ) continue;
				Component n = AttachRaw(dst, c.GetType());
				map[c] = n;
				pairs.Add(new[] { c, n });
			}
			foreach( Transform child in src.transform.children.ToList() ) {
				if( !child.destroyed ) CloneObject(child.gameObject, dst.transform, map, pairs);
			}
			return dst;
		}

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		/// Instance fields of the type and its bases below Component (the engine's bookkeeping is not copied).
		static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] fs;
			if( fieldCache.TryGetValue(type, out fs) ) return fs;
			var list = new List<FieldInfo>();
			for( Type t = type; t != typeof(Component) && t != null; t = t.BaseType ) {
				list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
			}
			return fieldCache[type] = list.ToArray();
		}

		/// References into the cloned hierarchy point at the clones; arrays and lists are copied.
		static object Remap(object v, Dictionary<object, Object> map)
		{
			if( v == null ) return null;
			if( v is Object o ) {
				Object r;
				return map.TryGetValue(o, out r) ? r : o;
			}
			if( v is Array a ) {
				var n = (Array)a.Clone();
				if( !a.GetType().GetElementType().IsValueType ) {
					for( int i = 0; i < n.Length; i++ ) n.SetValue(Remap(n.GetValue(i), map), i);
				}
				return n;
			}
			Type type = v.GetType();
			if( type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ) {
				var n = (IList)Activator.CreateInstance(type);
				foreach( object item in (IList)v ) n.Add(Remap(item, map));
				return n;
			}
			return v;
		}

		internal static void QueueDestroy(Object obj, float t)
		{
			destroys.Add(new KeyValuePair<Object, double>(obj, time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if( obj.destroyed ) return;
			if( obj is Transform ) {
				Debug.LogError("Destroying the transform component is not permitted.");
				return;
			}
			var gos = new List<GameObject>();
			var comps = new List<Component>();
			if( obj is GameObject go ) {
				Subtree(go, g => {
					gos.Add(g);
					comps.AddRange(g.components.Where(c => !c.destroyed));
				});
			} else if( obj is Component c ) {
				comps.Add(c);
			}
			foreach( Component c in comps ) {
				if( c is MonoBehaviour && c.enabledFired ) {
					c.enabledFired = false;
					Call(c, "OnDisable", NoArgs, false);
				}
			}
			foreach( Component c in comps ) {
				if( c is MonoBehaviour && c.awoken ) Call(c, "OnDestroy", NoArgs, false);
			}
			if( obj is GameObject g0 ) g0.transform.SetParentRaw(null);
			if( obj is Component c0 ) c0.owner.components.Remove(c0);
			foreach( Component c in comps ) {
				c.destroyed = true;
				components.Remove(c);
			}
			foreach( GameObject g in gos ) {
				g.destroyed = true;
				objects.Remove(g);
			}
			obj.destroyed = true;
		}
	}
}
