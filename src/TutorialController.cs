/*
 * Shows the overlay for the current tutorial step. ChoseStepUI first clears every child, then
 * instantiates the prefab that matches TutorialStepManager's step; any other step leaves the area
 * empty. For the compound step the overlay is moved onto the scene's first point, so Init must
 * have supplied a scene controller before that step is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class CompundTutorialController:MonoBehaviour
{
    public RectTransform rect;

    public void Init(RectTransform pos)
    {
        // Copies only the world position, so the overlay's size and anchors stay as in its prefab.
        rect.transform.position = pos.position;
    }
}

public class TutorialController : MonoBehaviour
{
    public GameObject FistGameTutorial;
    public GameObject CompoundGunTutorial;
    public GameObject BuyGunTutorial;
    public GameObject SecondGameTutorial;
    private MainSceneController _sceneController;

    public void Init(MainSceneController mainSceneController)
    {
        _sceneController = mainSceneController;
        ChoseStepUI();
    }

    public void ChoseStepUI()
    {
        DestroyAllUI();
        switch (TutorialStepManager.Instance.tutorialStep)
        {
            case GameType.TutorialStep.fistGame:
                Instantiate(FistGameTutorial,transform);
                break;
            case GameType.TutorialStep.compoundGun:
                var obj = Instantiate(CompoundGunTutorial, transform).GetComponent<CompundTutorialController>();
                var pos = _sceneController.PointList[0].gameObject.GetComponent<RectTransform>();
                obj.Init(pos);
                break;
            case GameType.TutorialStep.buyGun:
                Instantiate(BuyGunTutorial, transform);
                break;
            case GameType.TutorialStep.secondGame:
                Instantiate(SecondGameTutorial, transform);
                break;
        }
    }

    private void DestroyAllUI()
    {
        foreach (Transform child in transform)
        {
            // Removal happens at the end of the frame, so the newly instantiated overlay is not
            // affected.
            Destroy(child.gameObject);
        }
    }
}
