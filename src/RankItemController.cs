/*
 * Fills one leaderboard row from a RankData: rank, name, wave count, a title sprite picked by wave
 * tier, and a medal icon for the top three.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankItemController : MonoBehaviour
{
    public Text RankText;
    public GameObject RankIcon;
    public Sprite[] RankIconSprite;
    public Text NameText;
    public Text WaveText;
    public Image TitleImage;
    public Sprite[] TitleSprite;


    public void Init(RankData data)
    {
        RankText.text = data.Rank.ToString();
        WaveText.text = "第<color=#FF8400>" + data.WaveCount + "</color>波";
        NameText.text = data.Name;
        // One title tier per 10 waves, capped at the last sprite; for example, 25 waves gives
        // index 2, and 75 waves with 5 sprites gives index 4.
        int titleIndex = data.WaveCount / 10;
        int lastIndex = TitleSprite.Length - 1;
        titleIndex = titleIndex > lastIndex ? lastIndex : titleIndex;
        TitleImage.sprite = TitleSprite[titleIndex];
        if (data.Rank <= 3)
        {
            RankIcon.SetActive(true);
            // Rank 1 uses sprite index 0.
            RankIcon.GetComponent<Image>().sprite = RankIconSprite[data.Rank - 1];
        }
    }
}
