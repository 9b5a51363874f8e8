/*
 * Shows one sign-in day slot, graying it when claimed; SetGetStatus(false) leaves Select alone, so
 * a highlight set by SetHight stays.
 */
using UnityEngine;
using UnityEngine.UI;

public class SignInItemCotroller : MonoBehaviour
{
    public Text DayText;

    public Text CountText;

    public GameObject GrayShow;

    public GameObject Select;


    public void SetGetStatus(bool isGet)
    {
        if (isGet)
        {
            Select.SetActive(false);
            GrayShow.SetActive(true);
        }
        else
        {
            GrayShow.SetActive(false);
        }
        
    }

    public void SetHight()
    {
        Select.SetActive(true);
    }
}
