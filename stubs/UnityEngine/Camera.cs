// Stand-in for Unity's Camera (UnityEngine): no rendering; world/viewport/screen conversions of an orthographic camera over its rect of the screen.
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0, 0, 1, 1);

		public static Camera main => Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");
		public static Camera mainCamera => main;
		/// <summary>
		/// Always orthographic here, so every conversion below ignores perspective and field of
		/// view, unlike Unity's camera.
		/// </summary>
		public bool isOrthoGraphic => true;
		public float GetScreenWidth() => Screen.width;
		public float GetScreenHeight() => Screen.height;
		float Width => rect.width * Screen.width;
		float Height => rect.height * Screen.height;

		public Vector3 WorldToViewportPoint(Vector3 world)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (world - transform.position);
			return new Vector3(l.x / (2f * orthographicSize * Width / Height) + 0.5f, l.y / (2f * orthographicSize) + 0.5f, l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v) =>
			transform.position + transform.rotation * new Vector3((v.x - 0.5f) * 2f * orthographicSize * Width / Height, (v.y - 0.5f) * 2f * orthographicSize, v.z);
		public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(new Vector3((s.x - rect.x * Screen.width) / Width, (s.y - rect.y * Screen.height) / Height, s.z));
		public Ray ScreenPointToRay(Vector3 s) => new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, 0f)), transform.forward);
	}
}
