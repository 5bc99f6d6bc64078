// Stand-in for Unity and TextMesh Pro, not their code: only the members that src/ and the example call, and
// Engine.Frame, the engine's part. Screen and world are one space; text is one row, one unit a character.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		/// <summary>
		/// Copies only the components of one GameObject, with no children, and remaps fields that
		/// point into it; Unity also clones the whole child hierarchy.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Component {
			GameObject source = original.gameObject, clone = new GameObject();
			var map = new Dictionary<Object, Object> { { source, clone } };
			clone.components.Clear();
			foreach (Component component in source.components) {
				Component copy = (Component)component.MemberwiseClone();
				copy.gameObject = clone;
				clone.components.Add(copy);
				map[component] = copy;
			}
			foreach (Component copy in clone.components) {
				foreach (FieldInfo field in copy.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
					if (field.GetValue(copy) is Object value && map.ContainsKey(value)) {
						field.SetValue(copy, map[value]);
					}
				}
			}
			clone.transform = (RectTransform)map[source.transform];
			clone.transform.parent = null;
			clone.SetActive(source.active);
			return (T)map[original];
		}

		/// <summary>
		/// Only a GameObject is removed, and at once; Unity also accepts a component and destroys
		/// at the end of the frame.
		/// </summary>
		public static void Destroy(Object obj) {
			if (obj is GameObject gameObject) {
				gameObject.SetActive(false);
				Engine.objects.Remove(gameObject);
			}
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool active = true;
		public RectTransform transform;

		public GameObject() {
			transform = AddComponent<RectTransform>();
			Engine.objects.Add(this);
		}

		public T AddComponent<T>() where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		/// <summary>
		/// Only sets the flag; Unity also sends OnEnable or OnDisable.
		/// </summary>
		public void SetActive(bool value) { active = value; }

		public bool activeInHierarchy {
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public RectTransform transform { get { return gameObject.transform; } }
	}

	public class MonoBehaviour : Component {
		public static void print(object message) { Debug.Log(message); }
	}

	// Each frame calls Start once on each active behaviour, then Update, by name.
	public static class Engine {
		public static readonly List<GameObject> objects = new List<GameObject>();
		static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

		public static void Frame(float deltaTime) {
			Time.deltaTime = deltaTime;
			MonoBehaviour[] behaviours = objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();
			// Only Start and Update are sent; Unity also sends Awake and OnEnable when a component
			// is added.
			foreach (string message in new[] { "Start", "Update" }) {
				foreach (MonoBehaviour b in behaviours) {
					if (b.gameObject.activeInHierarchy && (message == "Start" ? started.Add(b) : started.Contains(b))) {
						b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, null);
					}
				}
			}
		}
	}

	public class Camera : MonoBehaviour { }

	public class RectTransform : Component {
		public Rect rect;
		public Vector2 anchoredPosition;
		public RectTransform parent;

		/// <summary>
		/// Ignores rect, pivot and anchors and gives the parent's position plus anchoredPosition,
		/// unlike Unity.
		/// </summary>
		public Vector3 position {
			get {
				Vector3 origin = parent == null ? Vector3.zero : parent.position;
				return new Vector3(origin.x + anchoredPosition.x, origin.y + anchoredPosition.y, origin.z);
			}
		}

		public void SetParent(RectTransform parent, bool worldPositionStays) { this.parent = parent; }
	}

	public struct Rect { public float width, height; }

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
	}

	public struct Vector3 {
		public float x, y, z;
		public static readonly Vector3 zero = new Vector3();
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	}

	public static class Time {
		public static float deltaTime { get; internal set; }
	}

	public static class Mathf {
		public static float Clamp(float value, float min, float max) { return Math.Min(Math.Max(value, min), max); }
	}

	public static class Random {
		static readonly System.Random random = new System.Random();
		public static int Range(int min, int max) { return random.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
	}

	// Unity's console is stderr.
	public static class Debug {
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
	}

	public class TextAreaAttribute : Attribute { }
	public class HideInInspectorAttribute : Attribute { }

	public static class RectTransformUtility {
		/// <summary>
		/// Always returns true with the point unchanged; Unity projects it through the camera onto
		/// the rect's plane and can return false.
		/// </summary>
		public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint) {
			worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
			return true;
		}
	}
}

namespace UnityEngine.UI {
	/// <summary>
	/// A plain field; Unity's fillAmount property clamps to 0 to 1.
	/// </summary>
	public class Image : MonoBehaviour { public float fillAmount = 1f; }
}

namespace UnityEngine.EventSystems {
	public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }

	public interface IDragHandler { void OnDrag(PointerEventData eventData); }

	public class PointerEventData { public Vector2 position, delta; }
}

namespace TMPro {
	using UnityEngine;

	public class TMP_Text : MonoBehaviour {
		string source = string.Empty, parsed = string.Empty;
		public TMP_TextInfo textInfo = new TMP_TextInfo();
		public RectTransform rectTransform { get { return transform; } }

		// Every <...> is a tag; <link="ID">...</link> links the visible characters between.
		public string text {
			get { return source; }
			set {
				source = value;
				string visible = string.Empty;
				List<TMP_LinkInfo> links = new List<TMP_LinkInfo>();
				for (int i = 0; i < value.Length; i++) {
					int end = value[i] == '<' ? value.IndexOf('>', i) : -1;
					if (end < 0) {
						visible += value[i];
						continue;
					}
					string tag = value.Substring(i + 1, end - i - 1);
					if (tag.StartsWith("link=")) {
						links.Add(new TMP_LinkInfo { id = tag.Substring(5).Trim('"'), first = visible.Length });
					} else if (tag == "/link" && links.Count > 0) {
						TMP_LinkInfo link = links[links.Count - 1];
						link.text = visible.Substring(link.first);
					}
					i = end;
				}
				parsed = visible;
				textInfo.linkInfo = links.ToArray();
			}
		}

		public string GetParsedText() { return parsed; }
	}

	public class TMP_TextInfo { public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0]; }

	public class TMP_LinkInfo {
		internal string id, text = string.Empty;
		internal int first;

		public string GetLinkID() { return id; }

		public string GetLinkText() { return text; }
	}

	public static class TMP_TextUtilities {
		public static int FindIntersectingLink(TMP_Text text, Vector2 position, Camera camera) {
			int character = (int)Math.Floor(position.x - text.rectTransform.position.x);
			for (int i = 0; i < text.textInfo.linkInfo.Length; i++) {
				TMP_LinkInfo link = text.textInfo.linkInfo[i];
				if (character >= link.first && character < link.first + link.text.Length) {
					return i;
				}
			}
			return -1;
		}
	}
}
