/*
 * Coroutine helper that rebuilds Unity UI layout on a RectTransform until it has a width, reached
 * through one lazily created shared instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LayoutUtils {

    private static LayoutUtils _instance;
    public static LayoutUtils Instance {
        get {
            if (_instance == null) {
                _instance = new LayoutUtils();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Must be run with StartCoroutine; it yields once per frame.
    /// </summary>
    public IEnumerator UpdateLayout(RectTransform rect) {
        UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(rect);
        yield return new WaitForEndOfFrame();
        // Repeats while the width stays exactly zero, so it never finishes if the rect never gains
        // width.
        while (rect.rect.width == 0) {
            UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(rect);
            yield return new WaitForEndOfFrame();
        }

        
    }

}
