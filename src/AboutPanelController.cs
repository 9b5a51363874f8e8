using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class AboutPanelController : MonoBehaviour
{
    public Button CloseBtn;
    void Start()
    {
        // Removes the panel as soon as it starts, so it is never shown.
        Destroy(gameObject);
    }
}
