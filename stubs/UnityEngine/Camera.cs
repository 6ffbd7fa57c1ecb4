// Stand-in for UnityEngine (Unity 4): the orthographic camera.
namespace UnityEngine {

	public sealed class Camera : Behaviour {
		public float orthographicSize = 5f;
		public Color backgroundColor = new Color(0.192156866f, 0.3019608f, 0.4745098f, 0.0196078438f);

		// The enabled camera whose GameObject is tagged "MainCamera" or named "Main Camera".
		public static Camera main { get { return EngineState.MainCamera(); } }

		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		// Half the view's size in world units.
		private Vector2 HalfExtents() {
			float aspect = Screen.height == 0 ? 1f : (float)Screen.width / Screen.height;
			return new Vector2(orthographicSize * aspect, orthographicSize);
		}

		// Screen pixels (origin bottom left) to world; the world z is the camera's z plus the given z.
		public Vector3 ScreenToWorldPoint(Vector3 position) {
			Vector3 cam = transform.position;
			Vector2 half = HalfExtents();
			float x = cam.x + (position.x / Screen.width * 2f - 1f) * half.x;
			float y = cam.y + (position.y / Screen.height * 2f - 1f) * half.y;
			return new Vector3(x, y, cam.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 cam = transform.position;
			Vector2 half = HalfExtents();
			float x = ((position.x - cam.x) / half.x + 1f) * 0.5f * Screen.width;
			float y = ((position.y - cam.y) / half.y + 1f) * 0.5f * Screen.height;
			return new Vector3(x, y, position.z - cam.z);
		}
	}
}
