// Stand-in for the Unity engine: Component, Behaviour, Transform and the built-in components
// (Camera, Renderer, Collider, Animation, particles) plus the asset types (Material, AudioClip, TextAsset).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject owner;
		internal int seq;
		internal bool awoken, enabledFired, started;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }

		public override string name
		{
			get { return owner != null ? owner.name : base.name; }
			set { if( owner != null ) owner.name = value; else base.name = value; }
		}

		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public Component GetComponent(string type) { return owner.GetComponent(type); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName) { owner.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }

		public Renderer renderer { get { return owner.renderer; } }
		public Collider collider { get { return owner.collider; } }
		public Animation animation { get { return owner.animation; } }

		/// After Instantiate copied the fields: give the clone its own copies of shared state.
		internal virtual void OnCloned() { }
	}

	public class Behaviour : Component
	{
		bool enabledValue = true;

		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if( enabledValue == value ) return;
				enabledValue = value;
				if( owner != null ) Engine.Refresh(owner, this);
			}
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentValue;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return parentValue; }
			set
			{
				Vector3 world = position, scale = lossyScale;
				SetParentRaw(value);
				position = world;
				Vector3 ps = value != null ? value.lossyScale : Vector3.one;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
				Engine.Refresh(gameObject);
			}
		}

		internal void SetParentRaw(Transform p)
		{
			if( parentValue != null ) parentValue.children.Remove(this);
			parentValue = p;
			if( p != null ) p.children.Add(this);
		}

		static float Div(float a, float b) { return b == 0f ? a : a / b; }

		public Vector3 lossyScale
		{
			get { return parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale); }
		}

		public Vector3 position
		{
			get { return parentValue == null ? localPosition : parentValue.position + Vector3.Scale(parentValue.lossyScale, localPosition); }
			set
			{
				if( parentValue == null ) {
					localPosition = value;
				} else {
					Vector3 d = value - parentValue.position, s = parentValue.lossyScale;
					localPosition = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
				}
			}
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while( t.parentValue != null ) t = t.parentValue;
				return t;
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }

		/// Path relative to this transform ("A/B"); inactive children are found too.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach( string part in name.Split('/') ) {
				t = t.children.FirstOrDefault(c => !c.destroyed && c.name == part);
				if( t == null ) return null;
			}
			return t;
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToList().GetEnumerator();
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0, 0, 1, 1);

		/// The enabled camera on an active object named "Main Camera", else the first enabled camera.
		public static Camera main
		{
			get
			{
				var cams = Engine.SceneComponents().OfType<Camera>().Where(c => c.enabled && c.gameObject.activeInHierarchy).ToList();
				// Unity's Camera.main returns the first enabled camera tagged MainCamera, or null
				// if there is none. This stub instead matches on the object's name and, failing
				// that, falls back to any enabled camera.
				return cams.FirstOrDefault(c => c.name == "Main Camera") ?? cams.FirstOrDefault();
			}
		}
	}

	public class Renderer : Component
	{
		Material materialValue;
		public bool enabled = true;

		public Material material
		{
			// Unity copies the shared material on the first read of material. This stub never
			// copies it: it creates a blank white Material only when none is set, and returns that
			// same instance after that.
			get { return materialValue ?? (materialValue = new Material()); }
			set { materialValue = value; }
		}

		internal override void OnCloned()
		{
			if( materialValue != null ) materialValue = new Material { color = materialValue.color, name = materialValue.name };
		}
	}

	public class MeshRenderer : Renderer { }

	public class Material : Object
	{
		public Color color = Color.white;
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider { }

	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float speed = 1f;
		public float length { get { return clip.length; } }
		internal float startTime;
	}

	/// Named states (added by the host with AddClip); Play runs one for its length in game time.
	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> states = new List<AnimationState>();
		AnimationState playing;
		public WrapMode wrapMode;
		public AnimationClip clip;
		public bool playAutomatically = true;

		/// Stand-in extra: declares a clip and its state.
		public AnimationState AddClip(string name, float length)
		{
			var c = new AnimationClip { name = name, length = length };
			var s = new AnimationState { name = name, clip = c };
			states.RemoveAll(x => x.name == name);
			states.Add(s);
			if( clip == null ) clip = c;
			return s;
		}

		public AnimationState this[string name]
		{
			get { return states.FirstOrDefault(s => s.name == name); }
		}

		public bool Play()
		{
			return clip != null && Play(clip.name);
		}

		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			if( s == null ) return false;
			s.startTime = Time.time;
			playing = s;
			return true;
		}

		public bool IsPlaying(string name)
		{
			return playing != null && playing.name == name && Running(playing);
		}

		public bool isPlaying { get { return playing != null && Running(playing); } }

		bool Running(AnimationState s)
		{
			if( wrapMode == WrapMode.Loop || s.clip.wrapMode == WrapMode.Loop ) return true;
			float speed = Math.Abs(s.speed) > 0f ? Math.Abs(s.speed) : 1f;
			return Time.time - s.startTime < s.length / speed;
		}

		public void Stop()
		{
			playing = null;
		}

		public IEnumerator GetEnumerator()
		{
			return states.ToList().GetEnumerator();
		}

		internal override void OnCloned()
		{
			var old = states;
			states = new List<AnimationState>();
			playing = null;
			foreach( AnimationState s in old ) {
				states.Add(new AnimationState { name = s.name, clip = s.clip, speed = s.speed });
			}
		}
	}

	/// Plays for `duration` seconds of game time.
	public class ParticleSystem : Component
	{
		public float duration = 1f;
		float startTime = float.NegativeInfinity;

		public void Play() { startTime = Time.time; }
		public void Stop() { startTime = float.NegativeInfinity; }
		public bool isPlaying { get { return Time.time - startTime < duration; } }
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
	}

	public class AudioClip : Object { }

	public class TextAsset : Object
	{
		public TextAsset() { }
		public TextAsset(string text) { this.text = text; }
		public string text { get; set; }
	}
}
