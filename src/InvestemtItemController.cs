/*
 * Shows one investment offer and its state, reading its InvestmentConfig and InvestmentData from
 * GoldPropsManager by key. Button clicks are forwarded to the owning GoldPropsDialogController
 * with that key. The dialog calls UpdateShow after changing the state and UpdateTime on each timer
 * event.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class InvestemtItemController : MonoBehaviour
{
    public GameObject RedPoint;
    public Text NameText;
    public Text CostDescText;
    public Text CostTimeText;
    public Text AwardCount;
    public Text CountText;
    public Button GetButton;
    public Text GetButtonText;
    
    public Button BuyButton;
    public  Button OverGetGayButton;
    public  Button WaitGayButton;
    public Toggle VideoToggle;
    public RectTransform rectTransform;
    public RectTransform rectTransform1;

    private string _key;
    private InvestmentConfig _config;
    /// <summary>
    /// The dialog assigns fields through investmentData[key], which compiles only for a reference
    /// type, so this cached object sees those changes.
    /// </summary>
    private InvestmentData _data;
    private GoldPropsDialogController _controller;
    private bool _isUpdate = true;
    /// <summary>
    /// Whether collecting plays a video for a double reward. The toggle changes it, and the get
    /// button sends it to the dialog.
    /// </summary>
    private bool _videoGet = true;
    public void Init(string key, GoldPropsDialogController controller)
    {
        this._key = key;
        this._controller = controller;
        _config = GoldPropsManager.Instance.investmentConfig[key];
        _data = GoldPropsManager.Instance.investmentData[key];
        NameText.text = _config.title;
        CostDescText.text = "投资" + _config.cost;
        AwardCount.text = _config.reward.ToString();
        CostTimeText.text = _config.desc;
        
        BuyButton.onClick.AddListener(()=>
        {
            _controller.OnClickBuyButton(_key);
        });
        GetButton.onClick.AddListener(() =>
        {
            _controller.OnClickGetButton(_key, _videoGet);
        });
        
        VideoToggle.onValueChanged.AddListener((bool isOn) =>
        {
            _onVideoToggleClick(isOn);
        });
        
        UpdateShow();
    }

    void _onVideoToggleClick(bool isOn)
    {
        _videoGet = isOn;
        if (isOn)
        {
            GetButtonText.text = "双倍领取";
        }
        else
        {
            GetButtonText.text = "领取";
        }
    }
    public void UpdateShow()
    {
        // Each state shows one action control: the get button with the video toggle, the buy
        // button, a finished button or a waiting button.
        switch (_data.state)
        {
            case InvestmentState.CanGet:
                GetButton.gameObject.SetActive(true);
                VideoToggle.gameObject.SetActive(true);
                OverGetGayButton.gameObject.SetActive(false);
                WaitGayButton.gameObject.SetActive(false);
                BuyButton.gameObject.SetActive(false);
                CountText.gameObject.SetActive(false);
                break;
            case InvestmentState.CanInvestment:
                GetButton.gameObject.SetActive(false);
                VideoToggle.gameObject.SetActive(false);
                OverGetGayButton.gameObject.SetActive(false);
                WaitGayButton.gameObject.SetActive(false);
                BuyButton.gameObject.SetActive(true);
                // A config count of 0 hides the remaining-uses text, since there is no limit to
                // show.
                if (_config.count==0)
                {
                    CountText.gameObject.SetActive(false);
                }
                else
                {
                    CountText.gameObject.SetActive(true);
                    CountText.text = "上限:" + _data.count+"次";
                }
                break;
            case InvestmentState.NoCount:
                GetButton.gameObject.SetActive(false);
                VideoToggle.gameObject.SetActive(false);
                OverGetGayButton.gameObject.SetActive(true);
                WaitGayButton.gameObject.SetActive(false);
                BuyButton.gameObject.SetActive(false);
                CountText.gameObject.SetActive(true);
                CountText.text = "上限:"+"<color=#FF1B16>"+ _data.count+"</color>"+"次"; 
                break;
            case InvestmentState.WaitGet:
                GetButton.gameObject.SetActive(false);
                VideoToggle.gameObject.SetActive(false);
                OverGetGayButton.gameObject.SetActive(false);
                WaitGayButton.gameObject.SetActive(true);
                BuyButton.gameObject.SetActive(false);
                CountText.gameObject.SetActive(true);
                // In WaitGet, the count text holds the remaining time instead of the number of
                // uses.
                UpdateTime();
                break;
        }

        SetRedPoint();
    }

    public void UpdateTime()
    {
        CountText.text = "剩余:"+"<color=#FF1B16>"+ EarningsManager.Instance.TransTimeSecondIntToString(this._data.time)+"</color>"; 
        // When a timer event arrives after the state has left WaitGet, the row switches to its new
        // layout. This cannot loop, since UpdateShow calls UpdateTime only in WaitGet.
        if (_data.state != InvestmentState.WaitGet)
        {
            UpdateShow();
        }
    }

    private  void OnEnable()
    {
        // Runs only on the first enable: two delayed calls through Loom each force one rect's
        // layout to rebuild immediately.
        if (_isUpdate)
        {
            _isUpdate = false;
            Loom.QueueOnMainThreadWithDely(() =>
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
            }, 0.01f);
            Loom.QueueOnMainThreadWithDely(() =>
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform1);
            }, 0.01f);
        }
    }

    public void SetRedPoint()
    {
        // Depends only on the balance, not on the state, so it can show while the investment is
        // waiting or used up.
        if (PlayerInfoManager.Instance.diamond>=_config.cost)
        {
            RedPoint.SetActive(true);
        }
        else
        {
            RedPoint.SetActive(false);            
        }
    }
}
