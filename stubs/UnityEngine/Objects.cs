// Stand-in for the Unity engine, not the engine: objects, components and transforms as the
// scripts in src/ use them.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		// A destroyed object compares equal to null, as in the engine.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull == bNull : (object)a == (object)b;
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return (object)this == o; }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static T Instantiate<T>(T original) where T : Object
		{
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			GameObject copy = ((GameObject)(Object)original).Copy(null, copies);
			foreach(KeyValuePair<Object, Object> pair in copies)
				if(pair.Key is Component)
					CopyFields(pair.Key, pair.Value, copies);
			return (T)(Object)copy;
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			T copy = Instantiate(original);
			((GameObject)(Object)copy).transform.position = position;
			((GameObject)(Object)copy).transform.rotation = rotation;
			return copy;
		}

		// Fields that point inside the copied hierarchy point at the copy; others keep their value.
		static void CopyFields(Object from, Object to, Dictionary<Object, Object> copies)
		{
			for(Type t = from.GetType(); t != typeof(Component) && t != typeof(MonoBehaviour) && t != typeof(Transform); t = t.BaseType)
				foreach(FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object value = field.GetValue(from);
					Object mapped;
					if(value is Object && copies.TryGetValue((Object)value, out mapped))
						value = mapped;
					// Every field is copied, private and non-serialized ones too, where Unity
					// copies only serialized ones.
					field.SetValue(to, value);
				}
		}

		/// <summary>
		/// This removes the object at once, unlike Unity, which destroys it at the end of the
		/// frame. A component passed alone is ignored here, while Unity removes it.
		/// </summary>
		public static void Destroy(Object o)
		{
			GameObject go = o as GameObject;
			if((object)go != null && !go.destroyed)
				go.Remove();
		}

		public static void DestroyImmediate(Object o) { Destroy(o); }

		/// <summary>
		/// A component throws here, while Unity keeps its object.
		/// </summary>
		public static void DontDestroyOnLoad(Object o) { ((GameObject)o).keep = true; }

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach(GameObject go in Engine.objects)
				if(go.activeInHierarchy)
					foreach(Component c in go.components)
						if(c is T)
							return (T)(Object)c;
			return null;
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		public Transform transform;
		internal bool active = true, keep;
		internal List<Component> components = new List<Component>();

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
			Attach(transform);
			Engine.objects.Add(this);
			foreach(Type type in components)
				if(type != typeof(RectTransform))
					AddComponent(type);
		}

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) { active = value; }

		public T GetComponent<T>()
		{
			foreach(Component c in components)
				if(c is T)
					return (T)(object)c;
			return default(T);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		Component AddComponent(Type type)
		{
			foreach(RequireComponentAttribute required in type.GetCustomAttributes(typeof(RequireComponentAttribute), true))
				foreach(Type needed in required.types)
					if(!components.Exists(needed.IsInstanceOfType))
						AddComponent(needed);
			return Attach((Component)Activator.CreateInstance(type));
		}

		Component Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		internal GameObject Copy(Transform parent, Dictionary<Object, Object> copies)
		{
			GameObject copy = new GameObject(name, transform is RectTransform ? new Type[] { typeof(RectTransform) } : new Type[0]);
			copy.tag = tag;
			copy.layer = layer;
			copy.active = active;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localRotation = transform.localRotation;
			copy.transform.SetParent(parent, false);
			copies[this] = copy;
			copies[transform] = copy.transform;
			for(int i = 1; i < components.Count; i++)
				copies[components[i]] = copy.Attach((Component)Activator.CreateInstance(components[i].GetType()));
			foreach(Transform child in transform.children)
				child.gameObject.Copy(copy.transform, copies);
			return copy;
		}

		internal void Remove()
		{
			foreach(Transform child in transform.children.ToArray())
				child.gameObject.Remove();
			transform.SetParent(null, false);
			foreach(Component c in components)
				if(c is MonoBehaviour && ((MonoBehaviour)c).started)
					Engine.Invoke((MonoBehaviour)c, "OnDestroy");
			destroyed = true;
			foreach(Component c in components)
				c.destroyed = true;
			Engine.objects.Remove(this);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// A tag that is not defined gives null here, unlike Unity, which throws.
			GameObject[] found = FindGameObjectsWithTag(tag);
			return found.Length > 0 ? found[0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.objects.FindAll(go => go.tag == tag && go.activeInHierarchy).ToArray();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
	}

	public class MonoBehaviour : Component
	{
		internal bool started;
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponentAttribute : Attribute
	{
		internal Type[] types;
		public RequireComponentAttribute(Type type) { types = new Type[] { type }; }
		public RequireComponentAttribute(Type type, Type type2) { types = new Type[] { type, type2 }; }
	}

	public class Transform : Component
	{
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		internal Vector3 localPosition;
		internal Quaternion localRotation = Quaternion.identity;

		public Transform parent { get { return parentTransform; } }

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			if(parentTransform != null)
				parentTransform.children.Remove(this);
			parentTransform = parent;
			if(parent != null)
				parent.children.Add(this);
			if(worldPositionStays)
			{
				position = pos;
				rotation = rot;
			}
		}

		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
			set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
		}

		public Quaternion rotation
		{
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set
			{
				// An all-zero quaternion (new Quaternion()) is taken as no rotation.
				if(value.x == 0 && value.y == 0 && value.z == 0 && value.w == 0)
					value = Quaternion.identity;
				localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
			}
		}

		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public void Translate(Vector3 translation) { position += rotation * translation; }
		public void Rotate(Vector3 eulers) { Rotate(eulers.x, eulers.y, eulers.z); }
		public void Rotate(float x, float y, float z) { localRotation = localRotation * Quaternion.Euler(x, y, z); }

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 forward = (worldPosition - position).normalized;
			Vector3 right = Vector3.Cross(worldUp, forward).normalized;
			if(right.magnitude == 0)
				return;
			rotation = Quaternion.FromAxes(right, Vector3.Cross(forward, right), forward);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition, sizeDelta, anchorMin, anchorMax;
	}
}
