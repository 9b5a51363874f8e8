/*
 * Shows the HUD and result dialogs for GameSceneController: gold from showGoldCount, the
 * remaining-monster bar, the map-change fade, and headshot, box and tutorial tips. Both dialogs
 * set the controller's gamePause first, so only the first dialog of a run opens, and Update stops
 * advancing waves.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameSceneUIController : BaseGameUIController
{
    public Transform GoldGroup;
    public Image GoldIcon;
    public Text GoldText;

    public Image MasterHpProgressFill;
    public Text MasterProgressText;
    public GameObject UseItemTutorial;
    public GameObject SuccedDialog;
    public GameObject FailDialog;
    public GameObject GameTutorial;
    private GameObject _gameTutorial;

    public GameObject Tips;
    public GameObject BoxMonsterTips;

    public GameObject FadeInImage;

    public Text MapName;

    protected override void Start()
    {
        base.Start();

        // The first-game tutorial is kept so DestroyTutorial can report guide step 3 and remove it
        // once.
        if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.fistGame)
        {
            _gameTutorial = Instantiate(GameTutorial, transform);
        }

        // On the second scene load, as counted by GameSceneController.Awake, Tips shows for 5
        // seconds.
        if(TutorialStepManager.Instance.recruitCount ==2 ){
            Tips.SetActive(true);
            Loom.QueueOnMainThreadWithDely(()=>{
                if(Tips){
                    Tips.SetActive(false);
                }
            },5F);
        }

    }

    /// <summary>
    /// Shows the map name on a fully opaque overlay, waits time seconds, then fades alpha to 0 over
    /// fadeTime and hides the overlay.
    /// </summary>
    public void FadeIn(float time,float fadeTime,string mapName){
        MapName.text = mapName;
        FadeInImage.SetActive(true);
        CanvasGroup canvas = FadeInImage.GetComponent<CanvasGroup>();
        canvas.alpha = 1f;
        Loom.QueueOnMainThreadWithDely(()=>{
            if(canvas && FadeInImage){
                canvas.DOFade(0,fadeTime).OnComplete(()=>{
                    FadeInImage.SetActive(false);
                });
            }
        },time);
    }

    public override void UpdateProgressText()
    {
    }

    public override void UpdateMasterHpProgress()
    {

        // Wave levels show remaining HP as a share of allMasterHp. Box levels show remaining box
        // enemies against beginBoxMonsterCount, read from wave 1, the single box wave. Example: 6
        // of 12 left gives a fill of 0.5 and 50%.
        if ((SceneController as GameSceneController).currentLevel.BoxMonster == 0)
        {
            MasterHpProgressFill.fillAmount = (SceneController.currentMasterHp / SceneController.allMasterHp);

            MasterProgressText.text = "剩余：" + Mathf.FloorToInt(SceneController.currentMasterHp / SceneController.allMasterHp * 100) + "%";
        }
        else
        {
            //注意当前只有一个怪物是Box
            MasterHpProgressFill.fillAmount = (SceneController.waveEnemyCount[1] / (float)(SceneController as GameSceneController).beginBoxMonsterCount);

            MasterProgressText.text = "剩余：" + Mathf.FloorToInt(SceneController.waveEnemyCount[1] / (float)(SceneController as GameSceneController).beginBoxMonsterCount * 100f) + "%";
        }
    }

    public override void OpenFailDialog()
    {
        if (SceneController.gamePause)
        {
            return;
        }

        SceneController.gamePause = true;

        (SceneController as GameSceneController).RemoveAllEnemy();


        GameObject dialog = Instantiate(FailDialog, transform);
        dialog.GetComponent<NewFailDialogController>().Init((SceneController as GameSceneController));

    }

    public override void OpenSuccedDialog()
    {
        if (SceneController.gamePause)
        {
            return;
        }


        SceneController.gamePause = true;

        GameObject dialog = Instantiate(SuccedDialog, transform);
        dialog.GetComponent<NewSucceedDialogController>().Init((SceneController as GameSceneController), this);
    }

    public override void DestroyTutorial()
    {
        if (_gameTutorial)
        {

            GameConst.Instance.sdkManager.reportUserGuide(3, transform);

            Destroy(_gameTutorial);
        }
    }

    public override void ShowHeadshotTips(double count)
    {
        GameObject go = Instantiate(HeadshotTips, transform);

        go.GetComponentInChildren<Text>().text = "爆头奖励+"+ EarningsManager.Instance.NumberFormat(count);

        // The tip is destroyed after 2 seconds.
        Destroy(go, 2);
    }

    public void UpdateGoldText()
    {
        GoldText.text = EarningsManager.Instance.NumberFormat((SceneController as GameSceneController).showGoldCount);
    }

    public override void ShowLaserFinger()
    {
    }

    public override void ShowInvincibleFinger()
    {
    }

    public override void UpdateLaserFill()
    {
        base.UpdateLaserFill();
    }

    public override void ShowInvincibleEffect(bool show)
    {
        base.ShowInvincibleEffect(show);
    }

}
