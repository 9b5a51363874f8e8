/*
 * Gives each attack of the enemy a random AttackFactor between 0 and 1 on its animator.
 */
using UnityEngine;

[RequireComponent(typeof(EnemyController))]
public class EnemyAttackFactorUpdater : MonoBehaviour
{
	private EnemyController _enemyController;

	private void Start()
	{
		_enemyController = GetComponent<EnemyController>();
		_enemyController.OnEnemeyAttack += _onAttack;
	}

	private void _onAttack()
	{
		_enemyController.EnemyAnimatior.SetFloat("AttackFactor", Random.Range(0f, 1f));
	}
}
