using UnityEngine;

/// <summary>
/// Very simple script that lets you scale one camera's view into a rectangle specified by two transforms.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	/// <summary>
	/// Camera whose world-space corner points are projected; defaults to Camera.main in Start.
	/// </summary>
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	Camera mCam;

	// Use this for initialization
	void Start ()
	{
		mCam = GetComponent<Camera>();
		if (sourceCamera == null) {
			sourceCamera = Camera.main;
		}
	}

	// Update is called once per frame
	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null) {
			if (topLeft.gameObject.activeInHierarchy) {
				Vector3 topLeftScreenPos = sourceCamera.WorldToScreenPoint (topLeft.position);
				Vector3 bottomRightScreenPos = sourceCamera.WorldToScreenPoint (bottomRight.position);

				// Rect is in 0–1 screen fractions, with y from bottomRight because screen y grows
				// upward. On 1000x800 with corners at (100,600) and (500,200) it is x 0.1, y 0.25,
				// w 0.4, h 0.5.
				Rect rect = new Rect (
			               topLeftScreenPos.x / Screen.width, 
			               bottomRightScreenPos.y / Screen.height, 
			               (bottomRightScreenPos.x - topLeftScreenPos.x) / Screen.width, 
			               (topLeftScreenPos.y - bottomRightScreenPos.y) / Screen.height);
			
				float h = fullSize * rect.height;
			
				// Writes happen only on change.
				if (rect != mCam.rect)
					mCam.rect = rect;
				if (mCam.orthographicSize != h)
					mCam.orthographicSize = h;
				mCam.enabled = true;
			} else {
				mCam.enabled = false;
			}
		}
	}
}
