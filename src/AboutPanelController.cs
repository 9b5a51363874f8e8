using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class AboutPanelController : MonoBehaviour
{
    public Button CloseBtn;
    void Start()
    {
        // The close button removes the panel.
        CloseBtn.onClick.AddListener(() => Destroy(gameObject));
    }
}
