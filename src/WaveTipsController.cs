/*
 * Sets the banner text from the wave number, so 3 shows 第3波.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 波次提示横幅；显示和隐藏由 BaseGameUIController.ShowWaveTips 控制。
/// </summary>
public class WaveTipsController : MonoBehaviour
{
    public Text WaveText;

    public void Init(int waveNumber)
    {
        WaveText.text = "第" + waveNumber + "波";
    }
}
