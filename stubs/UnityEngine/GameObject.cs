// Stand-in for the Unity engine: GameObject (components, activity, Find, SendMessage).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset;          // root of a prefab made with Host.NewPrefab
		internal readonly int seq;      // creation order
		internal bool activeSelfValue = true;
		Transform transformValue;

		/// <summary>
		/// Any int is kept in this stub, while Unity's layer setter logs an error for a value
		/// outside 0 to 31.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			seq = Engine.NextSeq();
			transformValue = (Transform)Engine.AttachRaw(this, typeof(Transform));
			Engine.objects.Add(this);
		}

		public Transform transform { get { return transformValue; } }

		public bool activeSelf { get { return activeSelfValue; } }

		public bool activeInHierarchy
		{
			get
			{
				for( Transform t = transformValue; t != null; t = t.parent ) {
					if( !t.gameObject.activeSelfValue ) return false;
				}
				return true;
			}
		}

		/// Old API: reads as active in the hierarchy; setting changes this object only.
		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if( activeSelfValue == value ) return;
			activeSelfValue = value;
			Engine.Refresh(this);
		}

		public void SetActiveRecursively(bool state)
		{
			SetActiveRaw(this, state);
			Engine.Refresh(this);
		}

		static void SetActiveRaw(GameObject go, bool state)
		{
			go.activeSelfValue = state;
			foreach( Transform c in go.transform ) SetActiveRaw(c.gameObject, state);
		}

		/// In the scene (not under a prefab asset) and not destroyed.
		internal bool InScene
		{
			get { return !destroyed && !transformValue.root.gameObject.isAsset; }
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			Component c = Engine.AttachRaw(this, componentType);
			Engine.Refresh(this, c);
			return c;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
		}

		public Component GetComponent(string type)
		{
			return components.FirstOrDefault(c => !c.destroyed && Engine.TypeNamed(c.GetType(), type));
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentsInChildren<T>(false).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if( !includeInactive && !go.activeInHierarchy ) return;
			foreach( Component c in go.components ) {
				if( !c.destroyed && c is T t ) list.Add(t);
			}
			foreach( Transform child in go.transform ) Collect(child.gameObject, includeInactive, list);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public void SendMessage(string methodName)
		{
			Engine.SendMessage(this, methodName, null);
		}

		public void SendMessage(string methodName, object value)
		{
			Engine.SendMessage(this, methodName, new[] { value });
		}

		/// "/A/B" from a scene root; "A/B" any active object whose path ends so; "A" any active object named A.
		public static GameObject Find(string name)
		{
			bool absolute = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach( GameObject go in Engine.objects ) {
				if( go.destroyed || go.name != parts[parts.Length - 1] || !go.InScene || !go.activeInHierarchy ) continue;
				Transform t = go.transform;
				int i = parts.Length - 1;
				while( i > 0 && t.parent != null && t.parent.name == parts[i - 1] ) {
					t = t.parent;
					i--;
				}
				if( i == 0 && (!absolute || t.parent == null) ) return go;
			}
			return null;
		}
	}
}
