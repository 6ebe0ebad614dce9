// A stand-in for the Unity engine, not Unity: objects, Instantiate's copy and Destroy, written from
// what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		// The frame at whose end a pending Destroy takes effect; -1 while none is pending.
		internal int m_destroyFrame = -1;
		internal bool m_destroyed;

		public virtual string name { get; set; }

		/// <summary>
		/// A destroyed object equals null, as the scripts' null checks expect.
		/// </summary>
		public static bool operator ==(Object a, Object b)
		{
			bool bANull = (object)a == null || a.m_destroyed;
			bool bBNull = (object)b == null || b.m_destroyed;
			if (bANull || bBNull)
				return bANull && bBNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return base.Equals(other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		internal bool PendingDestroy
		{
			get { return m_destroyFrame >= 0 && m_destroyFrame <= Engine.s_frame; }
		}

		public static Object Instantiate(Object original)
		{
			return Instantiate<Object>(original);
		}

		/// <summary>
		/// Copies a prefab or a scene object into the running scene with its children and
		/// components. References inside the copied hierarchy point to the copies; arrays, lists
		/// and serializable classes are copied; other references stay.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			GameObject source = (GameObject)(Object)original;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyTree(source, map);
			foreach (KeyValuePair<object, object> pair in map.ToList())
			{
				if (pair.Key is Component)
					CopyFields(pair.Key, pair.Value, map);
			}
			copy.transform.m_parent = null;
			copy.transform.localPosition = source.transform.position;
			return (T)(Object)copy;
		}

		static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.layer = source.layer;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.m_components.Skip(1))
			{
				Component cCopy = (Component)Activator.CreateInstance(c.GetType(), true);
				cCopy.m_gameObject = copy;
				copy.m_components.Add(cCopy);
				map[c] = cCopy;
			}
			foreach (Transform child in source.transform.m_children)
				CopyTree(child.gameObject, map);
			return copy;
		}

		static Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

		static void CopyFields(object source, object copy, Dictionary<object, object> map)
		{
			Type type = source.GetType();
			FieldInfo[] fields;
			if (!s_fields.TryGetValue(type, out fields))
			{
				List<FieldInfo> list = new List<FieldInfo>();
				for (Type t = type; t != typeof(Object) && t != typeof(object); t = t.BaseType)
					list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
				fields = s_fields[type] = list.ToArray();
			}
			foreach (FieldInfo f in fields)
				f.SetValue(copy, CopyValue(f.GetValue(source), map));
			if (copy is MonoBehaviour)
				((MonoBehaviour)copy).m_started = false;
		}

		static object CopyValue(object value, Dictionary<object, object> map)
		{
			if (value == null || value is string || value.GetType().IsValueType)
				return value;
			object mapped;
			if (value is Object)
				return map.TryGetValue(value, out mapped) ? mapped : value;
			if (value is Array)
			{
				Array array = (Array)((Array)value).Clone();
				for (int i = 0; i < array.Length; i++)
					array.SetValue(CopyValue(array.GetValue(i), map), i);
				return array;
			}
			if (value is IList)
			{
				IList list = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in (IList)value)
					list.Add(CopyValue(item, map));
				return list;
			}
			if (value.GetType().IsDefined(typeof(SerializableAttribute), false))
			{
				object copy = Activator.CreateInstance(value.GetType(), true);
				CopyFields(value, copy, map);
				return copy;
			}
			return value;
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0);
		}

		/// <summary>
		/// Takes effect at the end of the frame in which the delay has run.
		/// </summary>
		public static void Destroy(Object obj, float fDelay)
		{
			if (obj == null)
				return;
			int iFrame = Engine.s_frame + (int)Math.Ceiling(fDelay / Time.deltaTime - 0.001f);
			if (obj.m_destroyFrame < 0 || iFrame < obj.m_destroyFrame)
				obj.m_destroyFrame = iFrame;
			Engine.s_pending.Add(obj);
		}

		/// <summary>
		/// Destroys at once: a GameObject with its children, a component off its object.
		/// </summary>
		internal static void DestroyNow(Object obj)
		{
			if (obj.m_destroyed)
				return;
			GameObject go = obj as GameObject;
			if (go == null)
			{
				Component c = (Component)obj;
				c.m_gameObject.m_components.Remove(c);
				c.m_destroyed = true;
				Engine.Call(c, "OnDestroy");
				return;
			}
			foreach (Transform child in go.transform.m_children.ToList())
				DestroyNow(child.gameObject);
			if (go.transform.m_parent != null)
				go.transform.m_parent.m_children.Remove(go.transform);
			go.m_destroyed = true;
			foreach (Component c in go.m_components)
			{
				c.m_destroyed = true;
				Engine.Call(c, "OnDestroy");
			}
			Engine.s_objects.Remove(go);
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Engine.SceneObjects().SelectMany(go => go.m_components.Cast<Object>().Prepend(go)).OfType<T>().ToArray();
		}
	}
}
