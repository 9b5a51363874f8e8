/*
 * Shows the sprite chosen by a difficulty index on DifficultyImage.
 */
using UnityEngine;
using UnityEngine.UI;

public class DifficultyTipsController : MonoBehaviour {
    public Sprite[] Sprites;
    public Image DifficultyImage;

    public void Init(int index)
    {
        // Out-of-range indexes are clamped, e.g. 7 with five sprites shows Sprites[4].
        if (index < 0)
        {
            index = 0;
        }            
        if (index > Sprites.Length - 1)
        {
            index = Sprites.Length - 1;
        }            

        DifficultyImage.sprite = Sprites[index];
    }
}
