/*
 * Shows one exchange offer that spends diamonds for gold and reports back to its
 * GoldPropsDialogController. Init fills the texts from a GoldPropsData and wires the buy button.
 * _buy pays out and asks the dialog to refresh all red points.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoldPropsItemController : MonoBehaviour
{
    public Button BuyButton;
    public Text NameText;
    public Text DescText;
    public Text CostText;
    public Text AwardText;
    public GameObject RedPoint;
    
    private MainSceneController _sceneController;
    private GoldPropsData _goldPropsData;
    private GoldPropsDialogController _dialogController;

    public void Init(GoldPropsData goldPropsData, MainSceneController mainSceneController,
        GoldPropsDialogController dialogController)
    {
        this._goldPropsData = goldPropsData;
        this._sceneController = mainSceneController;
        this._dialogController = dialogController;
        
        CostText.text = _goldPropsData.cost.ToString();
        DescText.text = "立即获得" + _goldPropsData.hour+"小时挂机收益";
        NameText.text = "兑换现金：" + _goldPropsData.hour+"小时";
        AwardText.text = EarningsManager.Instance.NumberFormat(_goldPropsData.award);
        BuyButton.onClick.AddListener(_buy);
        SetRedPoint();
     }

    void _buy()
    {
        
        // Without enough diamonds, the dialog is switched to its investment tab instead of buying.
        if (PlayerInfoManager.Instance.diamond< _goldPropsData.cost)
        {
            GloablCanvasManager.Instance.ShowTips("兑换失败，E币不足");
            _dialogController.InvestmentButton.onClick.Invoke();
            return;
        }
        GameConst.Instance.sdkManager.reportUserGuide(3009, transform);

        _sceneController.AddDiamond(-_goldPropsData.cost);
        _sceneController.AddGold(_goldPropsData.award);
        _sceneController.currencyFlyEffect.StartFly(CurrencyFlyEffect.FlyType.Gold, _goldPropsData.award, null);
        AudioManager.Instance.PlayEffect(AudioName.cash, 1f);
        GloablCanvasManager.Instance.ShowTips("兑换成功，获得+"+EarningsManager.Instance.NumberFormat(_goldPropsData.award));

        // The balance has dropped, so other rows may lose their red points too.
        _dialogController.UpdateRedPoint();
    }
    public void SetRedPoint()
    {
        // The red point shows only when the balance covers the cost: with a cost of 100, 99
        // diamonds hides it and 100 shows it.
        if (PlayerInfoManager.Instance.diamond< _goldPropsData.cost)
        {
            RedPoint.SetActive(false);
            return;
        }
        RedPoint.SetActive(true);

    }

}
