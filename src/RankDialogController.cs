/*
 * Shows the leaderboard and a rename dialog opened from it. RankDialogController builds rows for
 * the top 100 entries and shows the player's rank, name, wave count and a title picked from the
 * wave count, then scrolls the list with a tween. The edit button spawns
 * ChangeNameDialogController, which charges diamonds, stores the new name and calls Refresh to
 * update the open board. The challenge button spends one endless attempt and loads the endless
 * scene once the player's gate level reaches the configured limit.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ChangeNameDialogController : DialogBase
{
    public Button CancelButton;
    public Button ChallengeButton;
    public Button CloseButton;
    public Text InputText;
    public Text CostText;
    public InputField InputFieldComponent;

    private RankDialogController _rankDialogController;
    private MainSceneController _mainSceneController;
    /// <summary>
    /// Diamond price of one rename, also shown on CostText.
    /// </summary>
    private int _costCount = 10;

    protected override void Start()
    {
        base.Start();
        CancelButton.onClick.AddListener(CloseDialog);
        CloseButton.onClick.AddListener(CloseDialog);
        ChallengeButton.onClick.AddListener(_changeName);
        CostText.text = "支付：" + _costCount;
        InputFieldComponent.text = RankManager.Instance.myData.Name;
    }

    private void _changeName()
    {
        // Exactly enough diamonds passes this check: 10 diamonds leave 0.
        if (PlayerInfoManager.Instance.diamond - _costCount >= 0)
        {
            _mainSceneController.AddDiamond(-_costCount);
            GloablCanvasManager.Instance.ShowTips("改名成功");
            // The name is taken from the input field, whose display Text may show only part of it.
            // Refresh then updates the open leaderboard.
            RankManager.Instance.myData.Name = InputFieldComponent.text;
            _rankDialogController.Refresh();
            CloseDialog();
        }
        else
        {
            GloablCanvasManager.Instance.ShowTips("E币不足！");
        }
    }

    /// <summary>
    /// Must be called before the challenge button is pressed, since _changeName calls Refresh on
    /// the stored board.
    /// </summary>
    public void Init(RankDialogController rankDialogController, MainSceneController mainSceneController)
    {
        _rankDialogController = rankDialogController;
        _mainSceneController = mainSceneController;
    }
}
public class RankDialogController : DialogBase
{
    public Button EditorButton;
    public GameObject ChangeNameDialog;
    public Button ChallengeButton;
    public Button CloseButton;
    public Text PlayerRankText;
    public Text PlayerNameText;
    public Image TitleImage;
    public Sprite[] TitleSprite;
    public Text WaveText;
    public GameObject RankItem;
    public Transform Content;
    public FingerEffect effect;
    public ScrollRect scrollRect;
    
    private MainSceneController _sceneController;
    private List<RankItemController> _itemControllerList = new List<RankItemController>();

    protected override void Start()
    {
        base.Start();
        // A wave count of 0 means no endless run yet, so a text replaces the rank number.
        if (RankManager.Instance.myData.WaveCount == 0)
        {
            PlayerRankText.text = "未挑战";
        }
        else
        {
            PlayerRankText.text = RankManager.Instance.myData.Rank.ToString();
        }

        PlayerNameText.text = RankManager.Instance.myData.Name;
        WaveText.text = "第" + RankManager.Instance.myData.WaveCount + "波";
        // Builds exactly 100 rows, so allRankList needs at least 100 entries. Row i comes from
        // allRankList[i], and Refresh relies on that order.
        for (int i = 0; i <= 99; i++)
        {
            RankData data = RankManager.Instance.allRankList[i];
            GameObject rankItem = Instantiate(RankItem, Content);
            RankItemController itemController = rankItem.GetComponent<RankItemController>();
            _itemControllerList.Add(itemController);
            itemController.Init(data);
        }

        // Each 10 waves moves the title up one sprite, capped at the last one. With 5 sprites, 37
        // waves gives index 3, and 60 waves gives 6, which is clamped to 4.
        int range = RankManager.Instance.myData.WaveCount / 10;
        int max = TitleSprite.Length - 1;
        range = range > max ? max : range;
        TitleImage.sprite = TitleSprite[range];

        CloseButton.onClick.AddListener(CloseDialog);

        ChallengeButton.onClick.AddListener(_onClickChallengeButton);

        EditorButton.onClick.AddListener(() =>
        {
            Instantiate(ChangeNameDialog, transform.parent).GetComponent<ChangeNameDialogController>().Init(this, _sceneController);
        });
        // The finger effect turns on under the same condition that lets the challenge button start
        // a run.
        if (PlayerInfoManager.Instance.gateLevel >= (int) GameConst.Instance.GetEndlessOption["limit"] &&
            PlayerInfoManager.Instance.endlessCount > 0)
        {
            effect.enabled = true;
        }

        // The bar is set to 0.8 at once, then after 0.01 seconds it is tweened to 1 over one
        // second.
        scrollRect.verticalScrollbar.value = 0.8f;
        Loom.QueueOnMainThreadWithDely(() =>
        {
            DOTween.To(() => scrollRect.verticalScrollbar.value,
                x => scrollRect.verticalScrollbar.value = x, 1, 1f);  
        }, 0.01f);
    }

    public void Init(MainSceneController mainSceneController)
    {
        _sceneController = mainSceneController;
    }

    public void Refresh()
    {
        // Rank r from 1 to 100 is shown by row r-1, so rank 1 updates the first row. Ranks outside
        // that range only update the header name.
        if (RankManager.Instance.myData.Rank <= 100 && RankManager.Instance.myData.Rank > 0)
        {
            _itemControllerList[RankManager.Instance.myData.Rank - 1].NameText.text = RankManager.Instance.myData.Name;
        }

        PlayerNameText.text = RankManager.Instance.myData.Name;
    }

    private void _onClickChallengeButton()
    {
        if (PlayerInfoManager.Instance.gateLevel >= (int) GameConst.Instance.GetEndlessOption["limit"])
        {
            if (PlayerInfoManager.Instance.endlessCount > 0)
            {
                // The attempt is spent before the scene load starts.
                PlayerInfoManager.Instance.endlessCount--;
                AudioManager.Instance.StopBgm();
                GloablCanvasManager.Instance.LoadScene("EndlessScene");
            }
            else
            {
                GloablCanvasManager.Instance.ShowTips("今日无尽模式次数已达上限");
            }
        }
        else
        {
            GloablCanvasManager.Instance.ShowTips("闯关模式达到" + GameConst.Instance.GetEndlessOption["limit"] + "关开启");
        }
    }
}
