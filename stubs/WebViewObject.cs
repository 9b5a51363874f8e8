// Stand-in for the in-app web view plugin (WebViewObject): it logs what it is asked and shows no
// page; no URL is fetched.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    public void Init(Action<string> cb = null, Action<string> err = null, Action<string> started = null, Action<string> ld = null) =>
        Debug.Log("WebView: Init");

    public void EvaluateJS(string js) => Debug.Log("WebView: EvaluateJS " + js);
    public void SetVisibility(bool v) => Debug.Log("WebView: SetVisibility " + v);
    public void SetMargins(int left, int top, int right, int bottom) => Debug.Log($"WebView: SetMargins {left} {top} {right} {bottom}");
    public void LoadURL(string url) => Debug.Log("WebView: LoadURL " + url);
}
