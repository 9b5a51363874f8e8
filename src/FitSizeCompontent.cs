using UnityEngine;
using UnityEngine.UI;

public class FitSizeCompontent : MonoBehaviour
{
    public RectTransform rectTransform;

    public float Height = 667.3311f;
    // Start is called before the first frame update
    void Start()
    {
        // Only y is scaled. A rectTransform 1334.66 high against the default Height gives 2.
        var scale = rectTransform.rect.height / Height;
        GetComponent<RectTransform>().localScale = new Vector3(1, scale, 1);
    }
}
