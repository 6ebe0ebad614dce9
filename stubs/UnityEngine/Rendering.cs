// A stand-in for the Unity engine, not Unity: nothing is drawn. GUI calls write the frame's screen
// text; the camera maps world points to the viewport; the rest hold what the scripts set and read.
using System;
using System.Linq;

namespace UnityEngine
{
	public static class GUI
	{
		public static void Label(Rect position, string text, GUIStyle style)
		{
			Engine.ScreenText.Add(text);
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			Engine.ScreenText.Add(image.name);
		}
	}

	[Serializable]
	public class GUIStyle
	{
		public int fontSize;
		public TextAnchor alignment;
		public GUIStyleState normal = new GUIStyleState();
	}

	[Serializable]
	public class GUIStyleState
	{
		public Color textColor;
	}

	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter
	}

	/// <summary>
	/// Orthographic: sees orthographicSize above and below its position, and that times the
	/// screen's aspect to either side.
	/// </summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		public static Camera main
		{
			get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(); }
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 v = position - transform.position;
			float fHalfWidth = orthographicSize * Screen.width / Screen.height;
			return new Vector3(v.x / (2 * fHalfWidth) + 0.5f, v.y / (2 * orthographicSize) + 0.5f, v.z);
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	public class MeshRenderer : Renderer
	{
		public Material material;
	}

	public class MeshFilter : Component
	{
	}

	public class TextMesh : Component
	{
		public string text;
		public Color color = Color.white;
	}

	public class ParticleSystem : Component
	{
		public bool isStopped;

		public void Stop()
		{
			isStopped = true;
		}
	}

	public class AudioSource : Component
	{
	}

	public class Sprite : Object
	{
	}

	public class Texture : Object
	{
	}

	public class AudioClip : Object
	{
	}

	public class Material : Object
	{
		public Vector2 mainTextureScale;
		public Vector2 mainTextureOffset;
	}
}
