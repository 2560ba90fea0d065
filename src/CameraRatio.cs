using UnityEngine;

public class CameraRatio : MonoBehaviour {
	// The horizontal band of the screen that the 16:9 view covers: (0, 1) at 16:9 or narrower
	public Vector2 Bounds {
		get {
			float visible = Mathf.Min(1f, (16f / 9f) * Screen.height / Screen.width);
			return new Vector2((1 - visible) / 2, (1 + visible) / 2);
		}
	}
}
