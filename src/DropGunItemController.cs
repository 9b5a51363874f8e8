/*
 * A dropped gun pickup that, when hit, stores its gun data in the shared gun dictionary, updates
 * the gun list UI and removes itself.
 */
using UnityEngine;

public class DropGunItemController : MonoBehaviour
{
	private GunItemData _data;
	private BaseGameController _controller;

	public GunItemData data
	{
		get
		{
			return _data;
		}
	}

	public void Init(GunItemData data, BaseGameController controller)
	{
		_data = data;
		_controller = controller;
	}

	public void Hit()
	{
		// The dictionary keeps one entry per gun type, so a repeat type replaces the old data.
		if (ChoseGunManager.Instance.gunItemDic.ContainsKey(_data.type))
		{
			ChoseGunManager.Instance.gunItemDic[_data.type] = _data;
			_controller.UIController.gunListController.ReplaceItem(_data);
		}
		else
		{
			ChoseGunManager.Instance.gunItemDic.Add(_data.type, _data);
			_controller.UIController.gunListController.AddItem(_data);
		}

		Destroy(gameObject);
	}
}
