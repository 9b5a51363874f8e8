using UnityEngine;
using UnityEngine.UI;

public class WebViewController : MonoBehaviour
{
    private WebViewObject webViewObject;
    private RectTransform rectTransform;
    public Camera UICamera;
    // Start is called before the first frame update
    void Start()
    {
        rectTransform = gameObject.GetComponent<RectTransform>();
        webViewObject = gameObject.AddComponent<WebViewObject>();
        // The page becomes visible only once it has loaded, and on load it reports its user agent
        // back through the JS callback.
        webViewObject.Init(cb: (msg) =>
        {
            Debug.Log(string.Format("CallFromJS[{0}]", msg));
        },
        err: (msg) =>
        {
            Debug.Log(string.Format("CallOnError[{0}]", msg));
        },
        started: (msg) =>
        {
            Debug.Log(string.Format("CallOnStarted[{0}]", msg));
        },
        ld: (msg) =>
        {
            Debug.Log(string.Format("CallOnLoaded[{0}]", msg));
            webViewObject.EvaluateJS("Unity.call('ua=' + navigator.userAgent)");
            webViewObject.SetVisibility(true);

        });
        Vector2[] v = RectTransformToScreenSpace(rectTransform);
        // SetMargins takes distances from each screen edge and screen y starts at the bottom, so the
        // left and bottom values are the rect's bottom-left corner, and the top and right values are
        // the screen size minus its top-right corner.
        webViewObject.SetMargins((int)v[0].x, Screen.height - (int)v[1].y, Screen.width - (int)v[1].x, (int)v[0].y);
        webViewObject.LoadURL("https://static.example/game-static/g23/web/index.html");
    }

    //坐标转换
    public Vector2[] RectTransformToScreenSpace(RectTransform transform)
    {
        //返回的数据  
        Vector2[] v2 = new Vector2[2];
        Vector3[] worldCorners = new Vector3[4];//世界坐标系下的四个坐标  
        transform.GetWorldCorners(worldCorners);
        v2[0] = RectTransformUtility.WorldToScreenPoint(UICamera, worldCorners[0]);
        v2[1] = RectTransformUtility.WorldToScreenPoint(UICamera, worldCorners[2]);
        return v2;
    }
}
