/*
 * Slides the sidebar between its start position and TargetPos over 0.5 seconds when either button
 * is clicked. _canClick drops clicks until the tween ends, and the big button is visible only
 * while the sidebar is open.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class SidebarController : MonoBehaviour
{
    public Button SidebarButton;
    public Button BigSidebarButton;
    private bool _isShow;
    private bool _canClick=true;
    private Vector3 _startPos;
    public Transform TargetPos;

    void Start()
    {
        _startPos = transform.position;
        SidebarButton.onClick.AddListener(_move);
        BigSidebarButton.onClick.AddListener(_move);
    }

    void _move()
    {
        if(!_canClick)
        {
            return;
        }

        _canClick=false;
        if (_isShow)
        {
            transform.DOMove(_startPos, 0.5f).OnComplete(()=> { _canClick = true; BigSidebarButton.gameObject.SetActive(false); });
        }else
        {
            transform.DOMove(TargetPos.position, 0.5f).OnComplete(() => { _canClick = true; BigSidebarButton.gameObject.SetActive(true); GameConst.Instance.sdkManager.reportUserGuide(2007,transform); });
        }
        // Flipped when the tween starts, so _isShow holds the target state during the move.
        _isShow = !_isShow;
    }
}
