/*
 * An enemy projectile that, on hit, hurts the scene's player by its damage minus the player's
 * defence, then is destroyed two seconds later.
 */
using UnityEngine;

public class EnemyBulletController : MonoBehaviour
{
	private BaseGameController _sceneController;
	private double _damage;
	private Color _hurtColor;
	public BaseGameController sceneController
	{
		get
		{
			return _sceneController;
		}
	}

	public void Init(double damage, BaseGameController sceneController, Color color)
	{
		_hurtColor = color;
		_damage = damage;
		_sceneController = sceneController;
	}

	public void AttackHit()
	{
		PlayerCharatorController playerController = _sceneController.PlayerController;
		// Defence is subtracted here, so a defence at or above the damage passes zero or less.
		playerController.Hurt(_damage - playerController.Defence, _hurtColor);

		Destroy(gameObject, 2);
	}
}
