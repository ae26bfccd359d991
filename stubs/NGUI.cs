// Stand-in for the NGUI interface library: the widgets and tween that the game sets and reads.
// Nothing is drawn; UICamera only holds the camera of the interface.
using UnityEngine;

public class UIPanel : MonoBehaviour {
	public int depth;
}

public class UISprite : MonoBehaviour {
	public string spriteName;
	public int depth;
}

public class UILabel : MonoBehaviour {
	public string text = "";
}

public class UIScrollView : MonoBehaviour { }

public class UICamera : MonoBehaviour {
	public static Camera currentCamera;
}

/// <summary>While enabled it scales its transform from `from` to `to` over the duration, once or to
/// and fro.</summary>
public class TweenScale : MonoBehaviour {
	public enum Style { Once, PingPong }
	public Vector3 from = Vector3.one, to = Vector3.one;
	public float duration = 1;
	public Style style;
	float factor;

	public void PlayForward() { enabled = true; }
	public void ResetToBeginning() { factor = 0; }

	void Update() {
		factor += Time.deltaTime / duration;
		if (style == Style.Once && factor >= 1) {
			factor = 1;
			enabled = false;
		}
		transform.localScale = Vector3.Lerp(from, to, style == Style.Once ? factor : Mathf.PingPong(factor, 1));
	}
}
