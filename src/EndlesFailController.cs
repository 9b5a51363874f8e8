/*
 * Result dialog for a finished endless run: it shows waves cleared, money earned and a box count,
 * updates the high score and daily task, and pays out when a claim button is pressed. If boxes
 * were earned, the claim buttons stay hidden and an animation plays. OpenBox then rolls a diamond
 * amount per box and reveals the buttons when the fly effect finishes. Claiming adds money and
 * diamonds once, three times over after a rewarded video, and loads the main scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class EndlesFailController : DialogBase
{
    public Sprite[] TitleSprite;
    public Image TitleImage;
    public Button GetButton;
    public Button VideoGetButton;

    public Text WaveText;
    public Text MoneyText;
    public Text DiamondText;
    public GameObject Box;
    public Text BoxCount;
    public GameObject VideoIcon;
    public Animator animator;
    private EndlessSceneController _sceneController;
    private int _diamondCount = 0;
    public CurrencyFlyEffect currencyFlyEffect;
    private bool _isGet = false;
    public RectTransform waveRect;
    protected override void Start()
    {
        base.Start();
    }
    public void Init(EndlessSceneController endlessSceneController)
    {
        VideoIcon.SetActive(GameConst.Instance.ShowVideoIcon);
        _sceneController = endlessSceneController;
        // The count shown and recorded is currentWave minus one, so a currentWave of 12 gives 11.
        var waveCount = _sceneController.currentWave - 1;
        if (waveCount > PlayerInfoManager.Instance.waveHightCount)
        {
            PlayerInfoManager.Instance.waveHightCount = waveCount;
            RankManager.Instance.IRefreshPlayerRank();
        }
        // Runs of ten or more waves count toward the daily endless task.
        if (waveCount >= 10)
        {
            TaskManager.Instance.SetTaskTimes(GameType.TaskLoc.daily_endless.ToString());
        }
        WaveText.text = waveCount + "";
        MoneyText.text = "+" + EarningsManager.Instance.NumberFormat(_sceneController.endlessMoney);
        StartCoroutine(LayoutUtils.Instance.UpdateLayout(waveRect));

        // _diamondCount is still 0 here; OpenBox fills it in.
        DiamondText.text = "+" + _diamondCount;
        BoxCount.text = "X" + _sceneController.endlessBoxCount;
        // One title per 10 waves, capped at the last sprite. With 4 sprites, 25 waves gives index
        // 2, and 47 waves gives 4, capped to 3.
        int index = waveCount / 10;
        int max = TitleSprite.Length - 1;
        index = index > max ? max : index;
        TitleImage.sprite = TitleSprite[index];

        // With no boxes the claim buttons show at once; otherwise they appear in OpenBox's
        // fly-effect callback.
        if (_sceneController.endlessBoxCount <= 0)
        {
            GetButton.gameObject.SetActive(true);
            VideoGetButton.gameObject.SetActive(true);
        }
        GetButton.onClick.AddListener(() =>
        {
            if (_isGet) return;
            _getAward(false);
        });
        VideoGetButton.onClick.AddListener(() =>
        {
            if (_isGet) return;
            GameConst.Instance.sdkManager.showRewardVideo("endless", () => {
                _getAward(true);
            });
        });
        if (_sceneController.endlessBoxCount > 0)
        {
            animator.Play("Aim_EndlesFail", 0);
        }

    }
    public void OpenBox()
    {
        List<int> list = ConfigManager.Instance.endlessConfig.Ecoin;
        // Each box draws one Ecoin entry at random, with repeats allowed: two boxes and a list of
        // {5, 10} give 10, 15 or 20.
        for (int i = 0; i < _sceneController.endlessBoxCount; i++)
        {
            int index = UnityEngine.Random.Range(0, list.Count);
            _diamondCount += list[index];
        }
        currencyFlyEffect.StartFly(CurrencyFlyEffect.FlyType.Diamond, _diamondCount, () =>
        {
            GetButton.gameObject.SetActive(true);
            VideoGetButton.gameObject.SetActive(true);
            DiamondText.text = "+" + _diamondCount;
        });
    }

    private void _getAward(bool isMuilt)
    {
        // _isGet blocks double claims from either button or a late video callback.
        if (_isGet) return;
        _isGet = true;
        int count = 1;
        // A video claim triples both gold and diamonds.
        if (isMuilt) count = 3;
        PlayerInfoManager.Instance.gold += _sceneController.endlessMoney * count;
        PlayerInfoManager.Instance.diamond += _diamondCount * count;
        _closeDialog();
    }

    private void _closeDialog()
    {
        SceneManager.LoadScene("MainScene");
    }
}
