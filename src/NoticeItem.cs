/*
 * Fills notice entries from JSON. ContentTextController sets one line of text, and NoticeItem
 * takes its title from "title" and creates one content line per string in the "desc" array, then
 * rebuilds the layout so the container fits the new lines at once.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ContentTextController : MonoBehaviour
{
    public Text ContentText;
    public void init(string text)
    {
        ContentText.text = text;
    }
}

public class NoticeItem : MonoBehaviour
{
    public Text TitleText;
    public GameObject ContentText;
    public GameObject Content;
    public void Init(JObject item)
    {
        TitleText.text = (string)item["title"];
        JArray contentArray = (JArray)item["desc"];
        for (var i = 0; i < contentArray.Count; i++)
        {
            var contentIntance = Instantiate(ContentText, Content.transform);
            contentIntance.GetComponent<ContentTextController>().init((string)contentArray[i]);
            
        }
        LayoutRebuilder.ForceRebuildLayoutImmediate(Content.GetComponent<RectTransform>());
    }
}
