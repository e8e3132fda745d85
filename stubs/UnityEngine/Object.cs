// Stand-in for the Unity engine: UnityEngine.Object (names, Instantiate, Destroy, "destroyed == null").
using System;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName = "";

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public static Object Instantiate(Object original)
		{
			return Engine.Instantiate(original);
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if( obj ) Engine.QueueDestroy(obj, t);
		}

		public static Object FindObjectOfType(Type type)
		{
			return Engine.SceneComponents().FirstOrDefault(c => type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if( an || bn ) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			if( other == null ) return destroyed;
			return other is Object o && this == o;
		}

		/// <summary>
		/// This stub hashes the C# object itself, while Unity returns the object's instance ID.
		/// </summary>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		internal Object ShallowCopy()
		{
			var o = (Object)MemberwiseClone();
			o.destroyed = false;
			return o;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }
}
