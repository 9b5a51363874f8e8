/*
 * Pushes the sibling Button's click action onto BlackManager on enable and pops it on disable, so
 * the two calls stay paired; Awake caches the Button before OnEnable runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class NomalBlackComponent : MonoBehaviour
{
    private Button _button;

    private void Awake()
    {
        _button = GetComponent<Button>();
    }

    private void OnEnable()
    {
        BlackManager.Instance.Push(_button.onClick.Invoke);
    }

    private void _closeDialog()
    {
        AudioManager.Instance.PlayEffect(AudioName.click, 1f);
        Destroy(gameObject);
    }

    private void OnDisable()
    {
        BlackManager.Instance.Pop();
    }
}
