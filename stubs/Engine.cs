// Stand-in for the Unity engine's player loop: not Unity. One Frame() is 1/60 s: Start once
// for new active behaviours (an IEnumerator Start runs as a coroutine), fixed steps of 0.02 s
// (FixedUpdate, bodies move by velocity, box overlaps send the trigger and collision messages),
// Update, LateUpdate, then the coroutines and timed destroys that are due.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	/// <summary>
	/// Keeps the scene in static fields shared by every call: the live objects, the coroutines and
	/// timers waiting on Time.time, the box pairs that overlapped at the last fixed step and a
	/// cache of methods found by name. Reset therefore has to come before a new scene is built.
	/// Call, Clone and FillDefaults work by reflection on named methods and public fields.
	/// </summary>
	public static class Engine
	{
		const float FrameTime = 1 / 60f;
		internal static List<GameObject> objects = new List<GameObject>();

		class Routine { public MonoBehaviour owner; public IEnumerator body; public float resume; }
		static List<Routine> routines = new List<Routine>();
		static List<KeyValuePair<float, Action>> timers = new List<KeyValuePair<float, Action>>();
		static HashSet<Tuple<BoxCollider, BoxCollider>> touching = new HashSet<Tuple<BoxCollider, BoxCollider>>();
		static Dictionary<Tuple<Type, string>, MethodInfo> methods = new Dictionary<Tuple<Type, string>, MethodInfo>();
		static float fixedTime;

		// An empty scene at time 0, with nothing held on the input and PlayerPrefs read again.
		public static void Reset()
		{
			objects.Clear();
			routines.Clear();
			timers.Clear();
			touching.Clear();
			Time.time = fixedTime = 0;
			Input.keys.Clear();
			Input.keysDown.Clear();
			Input.axes.Clear();
			Application.loadedLevel = -1;
			PlayerPrefs.Reload();
		}

		public static void Frame()
		{
			Time.time += FrameTime;
			foreach (MonoBehaviour b in Behaviours())
				if (!b.started && Live(b))
				{
					b.started = true;
					IEnumerator routine = Call(b, "Start") as IEnumerator;
					if (routine != null) StartCoroutine(b, routine);
				}
			Time.deltaTime = Time.fixedDeltaTime;
			while (fixedTime + Time.fixedDeltaTime <= Time.time + 1e-4f)
			{
				fixedTime += Time.fixedDeltaTime;
				Send("FixedUpdate");
				Physics();
			}
			Time.deltaTime = FrameTime;
			Send("Update");
			Send("LateUpdate");
			// Coroutines resume here, after LateUpdate, whereas Unity resumes them after Update
			// and before LateUpdate.
			foreach (Routine r in routines.ToArray())
				if (r.resume <= Time.time + 1e-4f && (!r.owner || !Step(r))) routines.Remove(r);
			foreach (KeyValuePair<float, Action> t in timers.ToArray())
				if (t.Key <= Time.time + 1e-4f)
				{
					timers.Remove(t);
					t.Value();
				}
		}

		static MonoBehaviour[] Behaviours() { return (MonoBehaviour[])Object.FindObjectsOfType(typeof(MonoBehaviour)); }

		static bool Live(MonoBehaviour b) { return b && b.enabled && b.gameObject.activeInHierarchy; }

		static void Send(string message)
		{
			foreach (MonoBehaviour b in Behaviours())
				if (b.started && Live(b)) Call(b, message);
		}

		internal static object Call(Component target, string name, object arg = null)
		{
			Tuple<Type, string> key = Tuple.Create(target.GetType(), name);
			MethodInfo m;
			if (!methods.TryGetValue(key, out m))
				methods[key] = m = target.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (m == null) return null;
			try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : new object[] { arg }); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); return null; }
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			Routine r = new Routine { owner = owner, body = body };
			if (Step(r)) routines.Add(r);
		}

		static bool Step(Routine r)
		{
			if (!r.body.MoveNext()) return false;
			WaitForSeconds wait = r.body.Current as WaitForSeconds;
			r.resume = Time.time + (wait != null ? wait.seconds : 0);
			return true;
		}

		internal static void After(float seconds, Action action)
		{
			timers.Add(new KeyValuePair<float, Action>(Time.time + seconds, action));
		}

		internal static void Destroy(Object obj)
		{
			if (!obj) return;
			Component c = obj as Component;
			if (c != null)
			{
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				return;
			}
			GameObject go = obj as GameObject;
			if (go == null)
			{
				obj.destroyed = true;
				return;
			}
			if (go.transform.parent) go.transform.parent.children.Remove(go.transform);
			Kill(go);
		}

		static void Kill(GameObject go)
		{
			go.destroyed = true;
			objects.Remove(go);
			foreach (Component c in go.components) c.destroyed = true;
			foreach (Transform child in go.transform.children) Kill(child.gameObject);
		}

		// New components get their null serialized lists, arrays and [Serializable] classes.
		internal static void FillDefaults(object target, int depth)
		{
			foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				Type t = f.FieldType;
				if (f.GetValue(target) != null || depth > 7) continue;
				if (t.IsArray)
					f.SetValue(target, Array.CreateInstance(t.GetElementType(), new int[t.GetArrayRank()]));
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
					f.SetValue(target, Activator.CreateInstance(t));
				else if (Serialized(t) && t.GetConstructor(Type.EmptyTypes) != null)
				{
					object value = Activator.CreateInstance(t);
					FillDefaults(value, depth + 1);
					f.SetValue(target, value);
				}
			}
		}

		static bool Serialized(Type t)
		{
			return t.IsClass && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);
		}

		// A copy of the whole hierarchy, a root at the original's pose, whose inner references
		// point at the copies.
		internal static GameObject Clone(GameObject original)
		{
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject copy = CopyTree(original, null, map);
			copy.name = original.name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					foreach (FieldInfo f in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
						f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map, 0));
			return copy;
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(source.name);
			go.SetActive(source.activeSelf);
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.parent = parent;
			go.transform.localPosition = parent == null ? source.transform.position : source.transform.localPosition;
			go.transform.localRotation = parent == null ? source.transform.rotation : source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
				if (!(c is Transform))
				{
					// Only public fields are copied below, so private fields, even ones Unity
					// would serialize, keep their defaults on the copy.
					Component n = (Component)Activator.CreateInstance(c.GetType());
					n.gameObject = go;
					go.components.Add(n);
					map[c] = n;
				}
			foreach (Transform child in source.transform.children)
				CopyTree(child.gameObject, go.transform, map);
			return go;
		}

		static object Remap(object value, Dictionary<object, object> map, int depth)
		{
			object mapped;
			if (value == null || value is string || value.GetType().IsValueType || depth > 7) return value;
			if (map.TryGetValue(value, out mapped)) return mapped;
			Type t = value.GetType();
			if (t.IsArray)
			{
				Array copy = (Array)((Array)value).Clone();
				if (t.GetArrayRank() == 1 && !t.GetElementType().IsValueType)
					for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value) copy.Add(Remap(item, map, depth + 1));
				return copy;
			}
			if (!Serialized(t)) return value;
			object clone = RuntimeHelpers.GetUninitializedObject(t);
			foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance))
				f.SetValue(clone, Remap(f.GetValue(value), map, depth + 1));
			return clone;
		}

		static void Physics()
		{
			foreach (Rigidbody body in (Rigidbody[])Object.FindObjectsOfType(typeof(Rigidbody)))
				if (!body.isKinematic)
				{
					// Bodies get no gravity and no contact response, unlike Unity, where a
					// non-kinematic body falls by default and colliders push apart.
					body.velocity *= Mathf.Clamp01(1 - body.drag * Time.fixedDeltaTime);
					body.transform.position += body.velocity * Time.fixedDeltaTime;
				}
			BoxCollider[] boxes = (BoxCollider[])Object.FindObjectsOfType(typeof(BoxCollider));
			HashSet<Tuple<BoxCollider, BoxCollider>> now = new HashSet<Tuple<BoxCollider, BoxCollider>>();
			for (int i = 0; i < boxes.Length; i++)
				for (int j = i + 1; j < boxes.Length; j++)
				{
					BoxCollider a = boxes[i], b = boxes[j];
					if (!a || !b || !a.enabled || !b.enabled || (!a.rigidbody && !b.rigidbody) || !Overlap(a, b)) continue;
					Tuple<BoxCollider, BoxCollider> pair = Tuple.Create(a, b);
					now.Add(pair);
					bool was = touching.Contains(pair);
					if (a.isTrigger || b.isTrigger)
					{
						string message = was ? "OnTriggerStay" : "OnTriggerEnter";
						a.gameObject.SendMessage(message, b);
						b.gameObject.SendMessage(message, a);
					}
					else if (!was)
					{
						Vector3 relative = Velocity(b) - Velocity(a);
						// Only OnCollisionEnter is sent, once per new overlap; Unity also sends
						// OnCollisionStay and OnCollisionExit.
						a.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = b, relativeVelocity = relative });
						b.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = a, relativeVelocity = -relative });
					}
				}
			foreach (Tuple<BoxCollider, BoxCollider> pair in touching)
				if (!now.Contains(pair) && pair.Item1 && pair.Item2 && (pair.Item1.isTrigger || pair.Item2.isTrigger))
				{
					pair.Item1.gameObject.SendMessage("OnTriggerExit", pair.Item2);
					pair.Item2.gameObject.SendMessage("OnTriggerExit", pair.Item1);
				}
			touching = now;
		}

		static Vector3 Velocity(Collider c) { return c.rigidbody ? c.rigidbody.velocity : Vector3.zero; }

		static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

		static bool Overlap(BoxCollider a, BoxCollider b)
		{
			// Rotation moves a box's centre here but never turns its extents, which are compared
			// along world axes, unlike Unity's oriented boxes.
			Vector3 d = a.transform.position + a.transform.rotation * Scale(a.center, a.transform.localScale)
				- b.transform.position - b.transform.rotation * Scale(b.center, b.transform.localScale);
			Vector3 e = (Scale(a.size, a.transform.localScale) + Scale(b.size, b.transform.localScale)) / 2;
			return Math.Abs(d.x) < Math.Abs(e.x) && Math.Abs(d.y) < Math.Abs(e.y) && Math.Abs(d.z) < Math.Abs(e.z);
		}
	}
}
