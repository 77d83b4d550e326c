/*
 * Pins a minimap camera's viewport near the screen's top-left at Size's dimensions, and applies a
 * GUI skin, falling back to a StyleManager's first skin.
 */
using UnityEngine;

public class MiniMapScaler : MonoBehaviour {
	public Camera MiniMapCamera;
	public GUISkin Skin;
	public Rect Size = new Rect(10,10,200,200);
	
	void Start () {
		StyleManager styleManager = (StyleManager)FindObjectOfType(typeof(StyleManager));
		if(styleManager && Skin == null){
			Skin = styleManager.GetSkin(0);
		}
	}
	
	void Update () {
		if(MiniMapCamera != null) {
			// pixelRect counts from the bottom: with screen height 1080, Size.y 10 and height 200,
			// y is 870, so the top edge sits 10 pixels below the screen top.
			MiniMapCamera.pixelRect = new Rect(10, Screen.height - ( Size.y + (Size.height* 1)) ,Size.width, Size.height);
		}
	}
	
	void OnGUI () {
		if(Skin) {
			GUI.skin = Skin;
		}
	}
}
