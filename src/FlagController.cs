/*
 * Matches this object's rotation to the player's eye every frame; Init must supply the scene
 * controller first.
 */
using UnityEngine;

public class FlagController : MonoBehaviour
{
	private BaseGameController _sceneController;

    public void Init(BaseGameController gameSceneController) 
	{
		_sceneController = gameSceneController;
	}

	void Update () 
	{
		if (_sceneController.PlayerController.Eye) 
		{
			transform.rotation = _sceneController.PlayerController.Eye.transform.rotation;
		}
	}
}
