// A stand-in for the Unity engine, not Unity: game objects, components and the transform
// hierarchy, written from what the game's scripts call.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		// Set on prefabs, which are assets and not in the running scene, with their children.
		internal bool m_isAsset;
		public int layer;

		/// <summary>
		/// A new object is in the running scene.
		/// </summary>
		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			Engine.s_objects.Add(this);
		}

		public Transform transform
		{
			get { return (Transform)m_components[0]; }
		}

		internal bool InScene
		{
			get
			{
				Transform root = transform;
				while (root.m_parent != null)
					root = root.m_parent;
				return !root.gameObject.m_isAsset;
			}
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.m_gameObject = this;
			m_components.Add(c);
			return c;
		}

		public T GetComponent<T>()
		{
			return m_components.OfType<T>().FirstOrDefault();
		}

		/// <summary>
		/// Looks at this object first, then its children.
		/// </summary>
		public T GetComponentInChildren<T>()
		{
			T c = GetComponent<T>();
			foreach (Transform child in transform.m_children)
			{
				if (c != null)
					break;
				c = child.gameObject.GetComponentInChildren<T>();
			}
			return c;
		}

		public static GameObject Find(string name)
		{
			return Engine.SceneObjects().FirstOrDefault(go => go.name == name);
		}
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject
		{
			get { return m_gameObject; }
		}

		public Transform transform
		{
			get { return m_gameObject.transform; }
		}

		public override string name
		{
			get { return m_gameObject.name; }
			set { m_gameObject.name = value; }
		}

		public T GetComponent<T>()
		{
			return m_gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return m_gameObject.GetComponentInChildren<T>();
		}

		/// <summary>
		/// Looks at this object first, then up its parents.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.m_parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null)
					return c;
			}
			return default(T);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_started;
	}

	/// <summary>
	/// Children move with their parent: a child's world position is its parent's plus its local
	/// position. Rotation is kept per object and only its z angle matters.
	/// </summary>
	public class Transform : Component
	{
		internal Transform m_parent;
		internal List<Transform> m_children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Vector3 position
		{
			get { return m_parent == null ? localPosition : m_parent.position + localPosition; }
			set { localPosition = m_parent == null ? value : value - m_parent.position; }
		}

		/// <summary>
		/// Setting the parent keeps the world position.
		/// </summary>
		public Transform parent
		{
			get { return m_parent; }
			set
			{
				Vector3 vWorld = position;
				if (m_parent != null)
					m_parent.m_children.Remove(this);
				m_parent = value;
				if (value != null)
					value.m_children.Add(this);
				position = vWorld;
			}
		}

		public Vector3 right
		{
			get
			{
				float fAngle = rotation.eulerAngles.z * Mathf.Deg2Rad;
				return new Vector3(Mathf.Cos(fAngle), Mathf.Sin(fAngle), 0);
			}
			set { rotation = Quaternion.Euler(new Vector3(0, 0, Mathf.Atan2(value.y, value.x) * Mathf.Rad2Deg)); }
		}
	}
}
