// Stand-in for Unity's GameObject (UnityEngine): components, active state, layer/tag, Find*, AddComponent/GetComponent*, SendMessage family.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true, inScene, dontDestroy;
		public int layer;
		string tagName = "Untagged";

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			inScene = !Engine.loadingAsset;
			Transform t = new Transform();
			Attach(t);
			if (inScene) Engine.Register(this);
			foreach (Type c in components) AddComponent(c);
		}
		internal void Attach(Component c) { c.go = this; components.Add(c); }

		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		/// <summary>
		/// Any string is accepted as a tag here, and null becomes "Untagged"; Unity instead reports
		/// an error when the tag is not defined in its tag manager.
		/// </summary>
		public string tag { get => tagName; set => tagName = value ?? "Untagged"; }
		public bool activeSelf => activeSelfFlag;
		public bool activeInHierarchy => activeSelfFlag && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
		public bool active { get => activeInHierarchy; set => SetActive(value); }
		public void SetActive(bool value)
		{
			if (activeSelfFlag == value) return;
			bool was = activeInHierarchy;
			activeSelfFlag = value;
			Engine.ActiveChanged(this, was);
		}
		public void SetActiveRecursively(bool value) { foreach (Transform t in transform.Walk().ToList()) t.go.SetActive(value); }

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(string className) => AddComponent(Engine.FindType(className));
		public Component AddComponent(Type type)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract) { Debug.LogError("AddComponent: invalid type " + type); return null; }
			// Only the first type named by each RequireComponent attribute is added here, whereas
			// Unity also adds the second and third types.
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(rc.m_Type0) is null) AddComponent(rc.m_Type0);
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (inScene && activeInHierarchy) Engine.Awaken(c);
			return c;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
		public Component GetComponent(string type) => components.FirstOrDefault(c => Engine.TypeNamed(c.GetType(), type) && !c.destroyed);
		public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();
		public Component[] GetComponents(Type type) => components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();
		public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T));
		public Component GetComponentInChildren(Type type) => GetComponentsInChildren(type, false).FirstOrDefault();
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) =>
			transform.Walk().Where(t => includeInactive || t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.GetComponents(type)).ToArray();
		public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
		public Component GetComponentInParent(Type type)
		{
			for (Transform t = transform; t != null; t = t.parent)
				if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent(type) is Component c) return c;
			return null;
		}

		public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options) =>
			Engine.Message(new[] { this }, methodName, value, options);
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) =>
			Engine.Message(transform.Walk().Select(t => t.gameObject).ToList(), methodName, value, options);
		public void SendMessageUpwards(string methodName, object value)
		{
			List<GameObject> chain = new List<GameObject>();
			for (Transform t = transform; t != null; t = t.parent) chain.Add(t.gameObject);
			Engine.Message(chain, methodName, value, SendMessageOptions.RequireReceiver);
		}

		public Renderer renderer => GetComponent<Renderer>();
		public Collider collider => GetComponent<Collider>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Animation animation => GetComponent<Animation>();

		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			string[] parts = name.TrimStart('/').Split('/');
			return Engine.SceneObjects().FirstOrDefault(g => g.activeInHierarchy && Matches(g.transform, parts, name.StartsWith("/")));
		}
		static bool Matches(Transform t, string[] parts, bool rooted)
		{
			for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
				if (t is null || t.name != parts[i]) return false;
			return !rooted || t is null;
		}
	}

}
