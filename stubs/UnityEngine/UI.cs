/*
 * Stand-in for the Unity engine's UI, event, scene and social modules: Text, Image and Button that
 * hold what they show, the pointer event interfaces, SceneManager (scenes are built by the host
 * when sceneLoaded is raised), and UnityEvent. The social module holds nothing the game calls.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public class UnityEvent
	{
		private readonly List<UnityAction> _listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { _listeners.Add(call); }
		public void Invoke() { foreach (UnityAction a in _listeners.ToArray()) a(); }
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : Behaviour
	{
		public Color color { get; set; } = Color.white;
		public Material material { get; set; }
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
		public virtual Texture mainTexture { get { return null; } }
		public void SetNativeSize() { }
	}

	public class Text : Graphic
	{
		private string _text = "";

		public string text { get { return _text; } set { _text = value ?? ""; } }
		public int fontSize { get; set; } = 14;

		// No layout engine: a line is fontSize high and a character half as wide.
		public float preferredWidth
		{
			get
			{
				int longest = 0;
				foreach (string line in _text.Split('\n')) longest = Math.Max(longest, line.Length);
				return longest * fontSize * 0.5f;
			}
		}
		public float preferredHeight { get { return _text.Length == 0 ? 0f : _text.Split('\n').Length * fontSize; } }
	}

	public class Image : Graphic
	{

		public Sprite sprite { get; set; }
		public override Texture mainTexture { get { return sprite == null ? null : sprite.texture; } }
	}

	public class Selectable : Behaviour
	{
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : Events.UnityEvent { }
		public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public Vector2 delta { get; set; }
	}

	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		internal Scene(string name) { this.name = name; }
		public string name { get; private set; }
	}

	/// <summary>LoadScene swaps the scene at the end of the frame, then raises sceneLoaded for the host to build it.</summary>
	public static class SceneManager
	{
		internal static Scene _active = new Scene("");

		public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() { return _active; }
		public static void LoadScene(string sceneName) { Host._pendingScene = sceneName; }

		internal static void raiseLoaded(Scene scene)
		{
			if (sceneLoaded != null) sceneLoaded(scene, LoadSceneMode.Single);
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	internal static class Social { }
}
