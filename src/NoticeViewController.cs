/*
 * A notice dialog that lists one NoticeItem per entry of UpdateManager.UpdateParam and offers an
 * app update button. Whether the update and close buttons appear depends on the audit status and
 * on whether an update is mandatory.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class NoticeViewController : DialogBase
{
    public Button CloseBtn;
    public GameObject Content;
    public GameObject NoticeItem;
    public Button UpdateBtn;

    protected override void Start()
    {
        base.Start();
        
        // The update button is hidden when AuditStatus is 1.
        if(ConfigManager.Instance.AuditStatus == 1){
            UpdateBtn.gameObject.SetActive(false);
        }
        CloseBtn.onClick.AddListener(CloseDialog);
        UpdateBtn.onClick.AddListener(_updateApp);
        // When MustUpdate is positive the close button is hidden, so the dialog cannot be
        // dismissed with it.
        if (UpdateManager.Instance.MustUpdate > 0) CloseBtn.gameObject.SetActive(false);
        else CloseBtn.gameObject.SetActive(true);
         InitItem();

    }

    private void _updateApp()
    {
        UpdateManager.Instance.UpdateApp();
    }

    public void InitItem()
    {
        for (int i = 0; i < UpdateManager.Instance.UpdateParam.Count; i++)
        {
            // Each entry must be a JObject holding the "title" and "desc" fields that
            // NoticeItem.Init reads.
            var item = (Newtonsoft.Json.Linq.JObject)UpdateManager.Instance.UpdateParam[i];
            GameObject noticeitem = Instantiate(this.NoticeItem, Content.transform);
            NoticeItem noticeitemcomponent = noticeitem.GetComponent<NoticeItem>();
            noticeitemcomponent.Init(item);
        }
        // The outer rebuild runs 0.1 seconds later, after the items have sized themselves, so the
        // list height includes them.
        Loom.QueueOnMainThreadWithDely(delegate
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(Content.GetComponent<RectTransform>());
        }, 0.1f);
    }
}
