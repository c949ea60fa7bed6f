using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class IngameButtonController : MonoBehaviour {
    
    #region Public
    public RectTransform rectTransJoyStick;
    public RectTransform rectImgJoyStick;
    public RectTransform rectPosDefaultJoy;

    public RectTransform rectTransBtnRun;
    public RectTransform rectImgBtnRun;
    public RectTransform rectPosDefaultRun;

    public GameObject swap;
    #endregion

    #region Private
    /// <summary>
    /// The default layout is joystick left, run right, so the first call swaps to the mirrored
    /// layout.
    /// </summary>
    bool isDefaultLayout = true;
    /// <summary>
    /// Joystick offset from the bottom-left anchor; v3NewPos mirrors x for the bottom-right anchor.
    /// </summary>
    Vector3 v3Default = new Vector3(200,160,0);
    Vector3 v3NewPos = new Vector3(-200,160,0);
    #endregion

    // Chỉ để lấy data lần trước và swap anchor lại
    IEnumerator Start() { 
        // The short delay lets the canvas scaler settle on the screen resolution before anchors
        // change.
        yield return new WaitForSeconds(0.05f); //Chờ để canvascaler get resolution
        // Control type 2 hides the swap option and keeps the default layout.
        if (GameManager.controlType != 2) { //Ẩn swap nếu dùng accelero
            // Any nonzero saved value means the mirrored layout; one toggle from the default
            // reaches it.
            if (PlayerPrefs.GetInt("SwapControl", 0) != 0) //Nếu là 1 thì pos ngược lại default
                SwapControl();
        }else
            swap.SetActive(false);
    }

    // Mặc định OnPointerDowm ban đầu nếu phát hiện lưu data thì tắt và bật object
    public void SwapControl() {
        // Swap anchor của object điều khiển đến điểm của object default
        if (isDefaultLayout) {
            // Set anchor Right Down to rect joystick
            isDefaultLayout = false;
            // Anchors and pivot all go to the bottom-right corner so offsets are measured from
            // there.
            rectTransJoyStick.anchorMax = Vector2.right;
            rectTransJoyStick.anchorMin = Vector2.right;
            rectTransJoyStick.pivot = Vector2.right;

            rectImgJoyStick.anchorMin = Vector2.right;
            rectImgJoyStick.anchorMax = Vector2.right;
            rectImgJoyStick.anchoredPosition = v3NewPos;

            rectPosDefaultJoy.anchorMin = Vector2.right;
            rectPosDefaultJoy.anchorMax = Vector2.right;
            rectPosDefaultJoy.anchoredPosition = v3NewPos;

            // Set anchor Left Bottom to rect btn Run
            rectTransBtnRun.anchorMax = Vector2.zero;
            rectTransBtnRun.anchorMin = Vector2.zero;
            rectTransBtnRun.pivot = Vector2.zero;

            // A pivot x of -0.8 shifts the image right of its anchor, 0.8 of its width.
            rectImgBtnRun.pivot = new Vector2(-0.8f,0);

            rectPosDefaultRun.anchorMax = Vector2.zero;
            rectPosDefaultRun.anchorMin = Vector2.zero;
            rectPosDefaultRun.pivot = Vector2.zero;

            // The saved value must match the layout just applied, or the next session restores the
            // wrong side.
            PlayerPrefs.SetInt("SwapControl",1);

        }else{  // Set anchor Left Bottom to rect joystick  
            isDefaultLayout = true;
            rectTransJoyStick.anchorMax = Vector2.zero;
            rectTransJoyStick.anchorMin = Vector2.zero;
            rectTransJoyStick.pivot = Vector2.zero;

            rectImgJoyStick.anchorMin = Vector2.zero;
            rectImgJoyStick.anchorMax = Vector2.zero;
            rectImgJoyStick.anchoredPosition = v3Default;

            rectPosDefaultJoy.anchorMin = Vector2.zero;
            rectPosDefaultJoy.anchorMax = Vector2.zero;
            rectPosDefaultJoy.anchoredPosition = v3Default;

            // Set anchor Right Down to rect btn Run
            rectTransBtnRun.anchorMax = Vector2.right;
            rectTransBtnRun.anchorMin = Vector2.right;
            rectTransBtnRun.pivot = Vector2.right;

            rectImgBtnRun.pivot = Vector2.right;

            rectPosDefaultRun.anchorMax = Vector2.right;
            rectPosDefaultRun.anchorMin = Vector2.right;
            rectPosDefaultRun.pivot = Vector2.right;

            PlayerPrefs.SetInt("SwapControl",0);
        }
    }
}
