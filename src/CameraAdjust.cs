/*
 * Scales this camera's vertical field of view once at Start, by how the screen's aspect ratio
 * compares with the design size in ManualWidth and ManualHeight.
 */
using UnityEngine;

public class CameraAdjust : MonoBehaviour
{
    public int ManualWidth = 750;
    public int ManualHeight = 1334;

    // Use this for initialization
    void Start()
    {
        // This is the height the design width would need at the current aspect ratio. For example,
        // 750 wide on a 1080x2340 screen gives 1625, so the ratio below is 1625/1334, about 1.22,
        // and the view widens.
        int manualHeight = Mathf.RoundToInt((System.Convert.ToSingle(ManualWidth) / Screen.width * Screen.height));

        Camera cam = gameObject.GetComponent<Camera>();
        float sunShu = manualHeight / (float)ManualHeight;
        cam.fieldOfView = cam.fieldOfView * sunShu;
    }
}
