/*
 * Plays a reward animation. StartFly spawns Count gold or diamond icons under StartPos, scatters
 * them to random offsets and shows a "+amount" label near the target. The Fly coroutine then sends
 * the icons one by one to GoldPos or DiamondPos and runs the optional callback at the end. _ojList
 * holds the icons between the two steps. Each new StartFly stops the running coroutine and
 * destroys the previous icons first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CurrencyFlyEffect : MonoBehaviour
{
    public enum FlyType
    {
        Gold,
        Diamond
    }

    private float _offsetX = 16;
    private float _offsetY = 16;
    public int Count = 7;
    public GameObject DiamondObject;
    public GameObject GoldObject;
    public GameObject TextObject;
    public Transform StartPos, GoldPos, DiamondPos;

    private List<GameObject> _ojList = new List<GameObject>();
    private Transform _targetPos;
    private GameObject _textOj;

    public void StartFly(FlyType type, double count, Action action = null)
    {
        StopAllCoroutines();
        CleanList();

        for (var i = 0; i < Count; i++)
        {
            GameObject oj = null;
            switch (type)
            {
                case FlyType.Gold:
                    _targetPos = GoldPos;
                    oj = Instantiate(GoldObject, StartPos);
                    break;
                case FlyType.Diamond:
                    oj = Instantiate(DiamondObject, StartPos);
                    _targetPos = DiamondPos;
                    break;
            }

            // Each icon lands within 16 units of StartPos on x and y, and its z is kept.
            var offx = UnityEngine.Random.Range(-_offsetX, _offsetX);
            var offy = UnityEngine.Random.Range(-_offsetY, _offsetY);
            var pos = new Vector3(oj.transform.position.x + offx, oj.transform.position.y + offy,
                oj.transform.position.z);
            // The scatter takes 0.5s, which Fly waits out before the icons leave.
            oj.transform.DOMove(pos, 0.5f).SetUpdate(true);

            _ojList.Add(oj);
        }

        if (_textOj) Destroy(_textOj);
        if (TextObject)
        {
            _textOj = Instantiate(TextObject, StartPos);
            // The label starts 8 units right of the target and 7 below it, scales to 1.1 over
            // 0.3s, then rises to the target's height over 1s.
            _textOj.transform.position = new Vector3(_targetPos.position.x + 8, _targetPos.position.y - 7,
                _targetPos.position.z);
            var countText = _textOj.GetComponent<Text>();
            countText.text = "+" + EarningsManager.Instance.NumberFormat(count);
            DOTween.Sequence().Append(_textOj.transform.DOScale(1.1f, 0.3f))
                .Append(_textOj.transform.DOMove(
                    new Vector3(_targetPos.position.x + 8, _targetPos.position.y, _targetPos.position.z), 1f));

            // The fade begins 0.3s in, after the scale-up; the check skips a label that a later
            // StartFly has already destroyed.
            Loom.QueueOnMainThreadWithDely(() =>
            {
                if (countText) countText.DOFade(0, 1);
            }, 0.3f);
        }

        StartCoroutine(Fly(action));
    }

    private IEnumerator Fly(Action action = null)
    {
        yield return new WaitForSeconds(0.5f);
        foreach (var oj in _ojList)
        {
            oj.transform.DOMove(_targetPos.position, 0.4f).SetUpdate(true).OnComplete(() => { oj.SetActive(false); });

            // Icons leave 0.1s apart and each is hidden 0.4s after it leaves; with Count 7 the
            // last one leaves 0.6s after the first.
            yield return new WaitForSeconds(0.1f);
        }

        // The callback runs right after the last icon starts moving, about 0.4s before that icon
        // arrives.
        if (action != null) action();
    }

    public void CleanList()
    {
        // Fly only deactivates icons, so they are destroyed here, on the next StartFly.
        for (var i = 0; i < _ojList.Count; i++) Destroy(_ojList[i]);

        _ojList.Clear();
    }
}
