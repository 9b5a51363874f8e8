/*
 * Drives a persistent UI canvas reached through a static instance: a tip banner that fades and
 * slides over three seconds, two looping progress bars, the scene-change transition, dismissal of
 * the loading screen and an animated percentage counter. The tip tweens are built once in Start
 * and replayed by ShowTips, so Start must run before the first tip. LoadScene loads the next scene
 * in the background and lets it activate only when the transition animation is triggered.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GloablCanvasManager : MonoBehaviour
{
    private static GloablCanvasManager _instance;

    public Text ProgressText;
    public Text VersionText;
    private int result;
    private int offset;
    private int targetValue;
    private Coroutine _change;

    public Text TipTips;
    public Image TipTipsBg;
    public Animator TipTipsAnimator;
    public GameObject TipTipsEffect;

    public Image proyollow;
    public Image problue;

    private Tween _alphaTween;
    private Tween _textAlphaTween;
    private Tween _moveTween;
    
    public GameObject TransitionAnimations;

    public GameObject EarnPanel;
    private Animator _animator;
    private GameObject _transitionAnimations;
    public CanvasGroup LoadingCanvasGroup;
    public Image SlashImage;
    public GameObject Effect;

    private bool _canLoad = true;
    public static GloablCanvasManager Instance => _instance;
    private const int MAX_WIDTH = 565;

    private const int ADD_YELLOW_PRO = 40;
    private const int ADD_BLUE_PRO = 20;
    
    private void Awake()
    {
        // Only the first instance is registered; later ones stay alive but cannot be reached
        // through Instance.
        if (_instance == null)
        {
            _instance = this;
        }
    }

    private void Start()
    {
        _alphaTween = TipTipsBg.DOFade(0, 3);
        _textAlphaTween = TipTips.DOFade(0, 3);
        _moveTween = TipTipsBg.rectTransform.DOLocalMoveY(70, 3);

        // Auto-kill is off so the same tweens can be restarted for every tip. When the alpha tween
        // completes, it hides the banner.
        _alphaTween.SetAutoKill(false);
        _moveTween.SetAutoKill(false);
        _textAlphaTween.SetAutoKill(false);

        _alphaTween.OnComplete(() => { TipTipsBg.gameObject.SetActive(false); });

        VersionText.text = "";
    }

    void Update()
    {
        // The bars widen by 40 and 20 per frame and reset to zero once they reach MAX_WIDTH, so
        // they sweep repeatedly at a speed tied to the frame rate.
        if (proyollow.rectTransform.rect.width >= MAX_WIDTH)
        {
            proyollow.rectTransform.sizeDelta = new Vector2(0, proyollow.rectTransform.rect.height);
        }
        proyollow.rectTransform.sizeDelta = new Vector2(proyollow.rectTransform.rect.width + ADD_YELLOW_PRO, proyollow.rectTransform.rect.height);
        if (problue.rectTransform.rect.width >= MAX_WIDTH)
        {
            problue.rectTransform.sizeDelta = new Vector2(0, problue.rectTransform.rect.height);
        }
        problue.rectTransform.sizeDelta = new Vector2(problue.rectTransform.rect.width + ADD_BLUE_PRO, problue.rectTransform.rect.height);
    }

    public void DestroyEffect()
    {
        if (Effect)
        {
            Destroy(Effect);
        }
    }

    public void LoadScene(string sceneName)
    {
        // Blocks further loads until the delayed callback re-enables them.
        if (!_canLoad) return;
        _canLoad = false;
        var operation = SceneManager.LoadSceneAsync(sceneName);
        // Holding activation keeps the current scene in place until the transition animation is
        // triggered.
        operation.allowSceneActivation = false;
        var transitionAnimations = _transitionAnimations = Instantiate(TransitionAnimations, transform);
        var animator = transitionAnimations.GetComponent<Animator>();
        Loom.QueueOnMainThreadWithDely(() =>
        {
            animator.SetTrigger("Open");
            operation.allowSceneActivation = true;
            _canLoad = true;
            Destroy(transitionAnimations, 0.5f);
        },0.8f);

    }

    public void DestroyTransitionAnimations()
    {
        if (_transitionAnimations)
        {
            Destroy(_transitionAnimations);
        }
    }

    public void ShowTips(string tips)
    {
        // The tweens end at zero alpha, so both colours are set back to opaque before replaying.
        TipTipsBg.color = new Color(TipTipsBg.color.r,TipTipsBg.color.g,TipTipsBg.color.b,1);
        TipTips.color = new Color(TipTips.color.r,TipTips.color.g,TipTips.color.b,1);
        TipTipsBg.gameObject.SetActive(true);
        _alphaTween.Restart();
        _textAlphaTween.Restart();
        _moveTween.Restart();
        TipTips.text = tips;
    }

    public void DismissLoadingImage(TweenCallback completeAction)
    {
        if (LoadingCanvasGroup != null)
        {
            // The object is destroyed 5 s later, after the 0.5 s fade. Setting the field to null
            // makes any later call do nothing.
            LoadingCanvasGroup.DOFade(0, 0.5f).OnComplete(completeAction);
            Destroy(LoadingCanvasGroup.gameObject, 5f);
            LoadingCanvasGroup = null;
            DestroyEffect();
        }
    }

    public void UpdateProgressText(int value)
    {
        targetValue = value;
        // Gives the number of steps left to reach the target; a target at or below the shown value
        // gives no steps. Going from 30 to 45 takes 15 steps of 0.05 s each.
        offset = value - result;
        // Restarting replaces any count still in progress.
        if (_change != null) StopCoroutine(_change);
        _change = StartCoroutine(Change());
    }
    
    IEnumerator Change()
    {
        for (var i = 0; i < offset; i++)
        {
            result++;
            if (!ProgressText)
            {
                StopCoroutine(Change());
            }
            else
            {
                ProgressText.text = "正在检测网络状态..（" + result + "%）";
            }

            if (result >= targetValue)
            {
                if (ProgressText)
                {
                    ProgressText.text = "正在检测网络状态..（" + targetValue + "%）";
                }

                StopCoroutine(Change());
            }

            yield return new WaitForSeconds(0.05f);
        }

        StopCoroutine(Change());
    }
}
