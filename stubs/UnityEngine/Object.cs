// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour): one static world of game objects, message methods found by name,
// deferred Destroy and Unity's null comparison for destroyed objects.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_destroyed;
		private string m_name = string.Empty;

		public virtual string name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.m_destroyed;
			bool bNull = (object)b == null || b.m_destroyed;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return o != null;
		}

		public override bool Equals(object o)
		{
			return o is Object && this == (Object)o;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		public static void Destroy(Object obj)
		{
			if (obj == null)
				return;
			World.QueueDestroy(obj);
		}

		public static Object Instantiate(Object original)
		{
			GameObject source = original is GameObject ? (GameObject)original : ((Component)original).gameObject;
			// Uses the original's local position and rotation, whereas Unity gives the copy the
			// original's world position and rotation; the two differ here whenever the original
			// has a moved or rotated parent.
			return Instantiate(original, source.transform.localPosition, source.transform.localRotation);
		}

		/// <summary>The copy is placed before its components wake.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			if (original is GameObject)
				return World.Clone((GameObject)original, position, rotation);
			Component c = (Component)original;
			GameObject copy = World.Clone(c.gameObject, position, rotation);
			return copy.GetComponent(c.GetType());
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : (GameObject)target;
			// Marks the root of whatever hierarchy the target is in, whereas Unity keeps only root
			// objects and, given a child, warns and keeps nothing.
			go.transform.root.gameObject.m_keepOnLoad = true;
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool m_isAsset;
		internal bool m_keepOnLoad;
		private readonly Transform m_transform;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false)
		{
		}

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			m_isAsset = asset;
			m_transform = new Transform();
			m_transform.m_go = this;
			m_components.Add(m_transform);
			if (!asset)
				World.Register(this);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_activeSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (m_destroyed || !m_activeSelf)
					return false;
				return m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value)
				return;
			List<GameObject> tree = new List<GameObject>();
			World.CollectTree(this, tree);
			bool[] before = new bool[tree.Count];
			for (int i = 0; i < tree.Count; i++)
				before[i] = tree[i].activeInHierarchy;
			m_activeSelf = value;
			if (m_isAsset)
				return;
			for (int i = 0; i < tree.Count; i++)
			{
				bool now = tree[i].activeInHierarchy;
				if (now == before[i])
					continue;
				foreach (Component c in tree[i].m_components.ToArray())
				{
					if (now)
						World.Wake(c);
					else if (c is Behaviour && ((Behaviour)c).enabled)
						World.SendTo(c, "OnDisable", null, false);
				}
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_go = this;
			m_components.Add(c);
			if (!m_isAsset && activeInHierarchy)
				World.Wake(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_components)
				if (c is T && !c.m_destroyed)
					return (T)(object)c;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
				if (type.IsInstanceOfType(c) && !c.m_destroyed)
					return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in m_components)
				for (Type t = c.GetType(); t != null; t = t.BaseType)
					if (t.Name == type && !c.m_destroyed)
						return c;
			return null;
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			List<GameObject> tree = new List<GameObject>();
			World.CollectTree(this, tree);
			List<T> found = new List<T>();
			foreach (GameObject go in tree)
				if (go.activeInHierarchy || go.m_isAsset)
					foreach (Component c in go.m_components)
						if (c is T && !c.m_destroyed)
							found.Add((T)(object)c);
			return found.ToArray();
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver, false);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver, true);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options, false);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			SendMessage(methodName, value, options, true);
		}

		private void SendMessage(string methodName, object value, SendMessageOptions options, bool hasValue)
		{
			if (!activeInHierarchy)
				return;
			bool received = false;
			foreach (Component c in m_components.ToArray())
				if (!c.m_destroyed)
					received |= World.SendTo(c, methodName, value, hasValue);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			// Compares the whole name only, whereas Unity follows a path with slashes down into
			// children.
			foreach (GameObject go in World.Objects)
				if (go.name == name && go.activeInHierarchy)
					return go;
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// Any tag string is accepted and gives null when nothing matches, whereas Unity throws
			// for a tag that is not defined.
			foreach (GameObject go in World.Objects)
				if (go.tag == tag && go.activeInHierarchy)
					return go;
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject m_go;
		internal bool m_awoken;
		internal bool m_started;

		public GameObject gameObject { get { return m_go; } }
		public Transform transform { get { return m_go.transform; } }

		public string tag
		{
			get { return m_go.tag; }
			set { m_go.tag = value; }
		}

		public override string name
		{
			get { return m_go.name; }
			set { m_go.name = value; }
		}

		public T GetComponent<T>()
		{
			return m_go.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return m_go.GetComponent(type);
		}

		public Component GetComponent(string type)
		{
			return m_go.GetComponent(type);
		}

		public T GetComponentInChildren<T>()
		{
			return m_go.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return m_go.GetComponentsInChildren<T>();
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			m_go.SendMessage(methodName, value, options);
		}
	}

	public class Behaviour : Component
	{
		private bool m_enabled = true;

		internal bool enabledRaw
		{
			set { m_enabled = value; }
		}

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value)
					return;
				m_enabled = value;
				if (m_go == null || m_go.m_isAsset || !m_go.activeInHierarchy)
					return;
				if (value && !m_awoken)
					World.Wake(this);
				else
					World.SendTo(this, value ? "OnEnable" : "OnDisable", null, false);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
	}

	/// <summary>The world of live game objects, the message dispatch and the frame's phases.</summary>
	internal static class World
	{
		internal static readonly List<GameObject> Objects = new List<GameObject>();
		private static readonly List<Object> s_destroyQueue = new List<Object>();
		private static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();

		internal static void Register(GameObject go)
		{
			Objects.Add(go);
		}

		internal static void CollectTree(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform child in go.transform.m_children)
				CollectTree(child.gameObject, into);
		}

		internal static void Wake(Component c)
		{
			if (!c.m_awoken)
			{
				c.m_awoken = true;
				SendTo(c, "Awake", null, false);
			}
			if (c is Behaviour && ((Behaviour)c).enabled && c.m_go.activeInHierarchy)
				SendTo(c, "OnEnable", null, false);
		}

		private static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo found;
			if (s_methods.TryGetValue(key, out found))
				return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsAbstract)
					{
						found = m;
						break;
					}
				}
				if (found != null)
					break;
			}
			s_methods[key] = found;
			return found;
		}

		/// <summary>Calls the message method on one component, as Unity does: an exception is logged, not thrown.</summary>
		internal static bool SendTo(Component c, string name, object value, bool hasValue)
		{
			if (!(c is MonoBehaviour))
				return false;
			MethodInfo m = FindMethod(c.GetType(), name);
			if (m == null)
				return false;
			ParameterInfo[] p = m.GetParameters();
			object[] args = null;
			if (p.Length == 1)
			{
				object arg = value;
				if (arg == null && p[0].ParameterType.IsValueType)
					arg = Activator.CreateInstance(p[0].ParameterType);
				if (arg != null && !p[0].ParameterType.IsInstanceOfType(arg))
				{
					Debug.LogError("SendMessage " + name + ": argument of type " + arg.GetType().Name + " does not fit " + c.GetType().Name);
					return false;
				}
				args = new object[] { arg };
			}
			try
			{
				m.Invoke(c, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " in " + c.GetType().Name + "." + name + "\n" + e.InnerException.StackTrace);
			}
			return true;
		}

		private static bool Runs(Component c)
		{
			return !c.m_destroyed && c.m_awoken && c.m_go.activeInHierarchy && (!(c is Behaviour) || ((Behaviour)c).enabled);
		}

		private static List<Component> LiveComponents()
		{
			List<Component> list = new List<Component>();
			foreach (GameObject go in Objects.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.m_components)
						if (c is MonoBehaviour)
							list.Add(c);
			return list;
		}

		internal static void Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			bool started = true;
			while (started)
			{
				started = false;
				foreach (Component c in LiveComponents())
				{
					if (!c.m_started && Runs(c))
					{
						c.m_started = true;
						started = true;
						SendTo(c, "Start", null, false);
					}
				}
			}
			List<Component> live = LiveComponents();
			// Each phase runs exactly once per frame, FixedUpdate included, whereas Unity runs
			// FixedUpdate zero or more times per frame according to its fixed time step.
			foreach (string phase in new string[] { "FixedUpdate", "Update", "LateUpdate" })
				foreach (Component c in live)
					if (c.m_started && Runs(c))
						SendTo(c, phase, null, false);
			Input.EndFrame();
			FlushDestroyed();
		}

		internal static void QueueDestroy(Object obj)
		{
			if (!s_destroyQueue.Contains(obj))
				s_destroyQueue.Add(obj);
		}

		internal static void FlushDestroyed()
		{
			while (s_destroyQueue.Count > 0)
			{
				Object obj = s_destroyQueue[0];
				s_destroyQueue.RemoveAt(0);
				if (obj.m_destroyed)
					continue;
				if (obj is GameObject)
					DestroyObject((GameObject)obj);
				else
					DestroyComponent((Component)obj);
			}
		}

		private static void DestroyComponent(Component c)
		{
			// A Transform is skipped without a message here, whereas Unity refuses to destroy it
			// and logs an error.
			if (c is Transform)
				return;
			if (c.m_awoken && c.m_go.activeInHierarchy && c is Behaviour && ((Behaviour)c).enabled)
				SendTo(c, "OnDisable", null, false);
			if (c.m_awoken)
				SendTo(c, "OnDestroy", null, false);
			c.m_destroyed = true;
			c.m_go.m_components.Remove(c);
		}

		private static void DestroyObject(GameObject go)
		{
			List<GameObject> tree = new List<GameObject>();
			CollectTree(go, tree);
			foreach (GameObject g in tree)
				foreach (Component c in g.m_components.ToArray())
					if (!(c is Transform))
						DestroyComponent(c);
			foreach (GameObject g in tree)
			{
				g.m_destroyed = true;
				g.transform.m_destroyed = true;
				Objects.Remove(g);
			}
			go.transform.parent = null;
		}

		internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(original, null, map);
			copy.name = original.name + "(Clone)";
			copy.transform.localPosition = position;
			copy.transform.localRotation = rotation;
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields((Component)pair.Key, (Component)pair.Value, map);
			List<GameObject> tree = new List<GameObject>();
			CollectTree(copy, tree);
			foreach (GameObject g in tree)
				if (g.activeInHierarchy)
					foreach (Component c in g.m_components.ToArray())
						Wake(c);
			return copy;
		}

		private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name);
			go.tag = source.tag;
			go.layer = source.layer;
			go.m_activeSelf = source.m_activeSelf;
			map[source] = go;
			map[source.transform] = go.transform;
			if (parent != null)
				go.transform.SetParentRaw(parent);
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.m_components)
			{
				if (c is Transform)
					continue;
				Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.m_go = go;
				go.m_components.Add(nc);
				map[c] = nc;
			}
			foreach (Transform child in source.transform.m_children)
				CloneTree(child.gameObject, go.transform, map);
			return go;
		}

		private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Behaviour)
				((Behaviour)to).enabledRaw = ((Behaviour)from).enabled;
			for (Type t = from.GetType(); t != null && t != typeof(Component); t = t.BaseType)
			{
				// Only public fields that are not readonly are copied, and a list, a dictionary,
				// an array of other than engine objects or any other class instance is the same
				// instance in both, whereas Unity's Instantiate also copies private fields marked
				// SerializeField and gives the copy its own serialized lists, arrays and classes.
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly)
						continue;
					object v = f.GetValue(from);
					if (v is Object && map.ContainsKey((Object)v))
						v = map[(Object)v];
					else if (v is Array && typeof(Object).IsAssignableFrom(v.GetType().GetElementType()))
					{
						Array a = (Array)((Array)v).Clone();
						for (int i = 0; i < a.Length; i++)
						{
							Object o = (Object)a.GetValue(i);
							if (o != null && map.ContainsKey(o))
								a.SetValue(map[o], i);
						}
						v = a;
					}
					f.SetValue(to, v);
				}
			}
		}

		internal static void LoadLevel()
		{
			foreach (GameObject go in Objects.ToArray())
				if (go.transform.parent == null && !go.m_keepOnLoad)
					QueueDestroy(go);
		}

		internal static void Clear()
		{
			// An OnDestroy may create objects (a manager reached through Instance): they go too.
			for (int pass = 0; pass < 10 && Objects.Count > 0; pass++)
			{
				foreach (GameObject go in Objects.ToArray())
					if (go.transform.parent == null)
						QueueDestroy(go);
				FlushDestroyed();
			}
			Objects.Clear();
		}
	}
}
