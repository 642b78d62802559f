/*
 * On Awake, scales this object to fill the UI camera's pixel rect, with screen height counting as
 * 2 units. For example, a 1920×1080 full-screen camera gives a scale of (3.56, 2).
 */
using UnityEngine;
/**
 * 2dui背景图片全屏适配脚本
 */

public class BackgroundFullScene : MonoBehaviour {
    public Camera uiCamera;
	
    private void Awake() {
		if (uiCamera == null)
			return;
        Vector3 scale = Vector3.one;
        float sizePerPixel = 2.0f / UnityEngine.Screen.height;
		Rect rect = uiCamera.pixelRect;
        scale.x = rect.width * sizePerPixel;
        scale.y = rect.height * sizePerPixel;
		if( transform.localScale != scale)
        	transform.localScale = scale;
    }
}
