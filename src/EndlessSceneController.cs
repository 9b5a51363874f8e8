/*
 * Runs endless mode. Awake spawns a random map, Start resets the run's money and box count and
 * loads the revive count, and Update starts a new wave each time the current one is cleared.
 * GenerateEnemyWave builds a shuffled monster list, then after the wave interval schedules each
 * spawn at growing random offsets, plus an optional blood bag. A box earned on one wave is
 * credited when the next wave starts.
 */
using System.Collections.Generic;
using UnityEngine;

public class EndlessSceneController : BaseGameController
{
	public GameObject[] Maps;

	private bool _haveBox;
	private double _endlessMoney;
	private int _endlessBoxCount;
	private int _rebornCount;

	public double endlessMoney
	{
		get
		{
			return _endlessMoney;
		}
		set
		{
			_endlessMoney = value;
		}
	}

	public int endlessBoxCount
	{
		get
		{
			return _endlessBoxCount;
		}
		set
		{
			_endlessBoxCount = value;
		}
	}

	public int rebornCount
	{
		get
		{
			return _rebornCount;
		}
		set
		{
			_rebornCount = value;
		}
	}

	protected override void Awake()
	{
		base.Awake();

		int index = Random.Range(0, Maps.Length);
		Instantiate(Maps[index], transform);
	}

	protected override void Start()
	{
		base.Start();

		_endlessMoney = 0;
		_endlessBoxCount = 0;

		_rebornCount = (int)GameConst.Instance.GetEndlessOption["resurrection"];
		StartGame();
	}

	protected override void Update()
	{
		if (_gamePause)
		{
			return;
		}

		// A wave number of zero or below, or a current wave whose recorded enemy count has dropped
		// to zero, starts the next wave.
		if (_currentWave <= 0 || _waveEnemyCount[_currentWave] <= 0)
		{
			_currentWave++;
			// This rises by one every ten waves: waves 1 to 9 give 1, wave 10 gives 2, and wave 25
			// gives 3.
			_gateCount = _currentWave / 10 + 1;
			GenerateEnemyWave(_currentWave);
			UIController.UpdateProgressText();
		}

		base.Update();
	}

	private int _gateCount = 1;

	public void GenerateEnemyWave(int waveCount)
	{
		if (waveCount <= 0)
		{
			return;
		}

		// Wave 1 pays nothing. Each later wave pays total earnings times the endless coin option
		// and credits any box flagged on the previous wave.
		if (waveCount > 1)
		{
			endlessMoney += EarningsManager.Instance.GetAllEarnings() * (int)GameConst.Instance.GetEndlessOption["coin"];
			UIController.UpdateMoney();

			if (_haveBox)
			{
				endlessBoxCount++;
				UIController.UpdateBox();
				_haveBox = false;
			}
		}

		UIController.ShowWaveTips(waveCount);

		List<MonsterType> monsterKey = new List<MonsterType>();

		int melegeCount = ConfigManager.Instance.endlessConfig.MeleeAmount[Random.Range(0, ConfigManager.Instance.endlessConfig.MeleeAmount.Count)];
		for (int i = 0; i < melegeCount; i++)
			monsterKey.Add(MonsterType.Melee);

		int ramoteCount = ConfigManager.Instance.endlessConfig.RemoteAmount[Random.Range(0, ConfigManager.Instance.endlessConfig.RemoteAmount.Count)];
		for (int i = 0; i < ramoteCount; i++)
			monsterKey.Add(MonsterType.Remote);

		monsterKey = AirDropManager.Instance.RandomSort(monsterKey);

		// The boss or elite is added to the end of the shuffled list, and spawns are taken from
		// the end, so it spawns first.
		if (waveCount % 10 == 0)
		{
			monsterKey.Add(MonsterType.BOSS);
			_haveBox = true;
		}
		else if(Random.Range(0f, 1f) <= ConfigManager.Instance.endlessConfig.EliteProb)
        {
			monsterKey.Add(MonsterType.Elite);
			if (Random.Range(0f, 1f) <= 0.5f)
			{
				_haveBox = true;
			}
		}

		_waveEnemyCount.Add(_currentWave, monsterKey.Count);

		// The wave number is copied now, so delayed spawns stay tied to this wave.
		int generateWaveCount = _currentWave;

		float waveInterval = ConfigManager.Instance.endlessConfig.WaveInterval;
		if (waveCount == 1)
			waveInterval = 0;
		Loom.QueueOnMainThreadWithDely(() =>
		{
			float time = 0;
			while (monsterKey.Count > 0)
			{
				List<float> TimeRange = ConfigManager.Instance.endlessConfig.MonsterInterval;
				// Offsets add up, so spawns are staggered: with an interval range of 1 to 2 and
				// three monsters, the offsets might be 1.5, 3.1 and 4.8 seconds.
				time += Random.Range(TimeRange[0], TimeRange[1]);
				
				MonsterType monsterType = monsterKey[monsterKey.Count - 1];
				monsterKey.RemoveAt(monsterKey.Count - 1);

				List<string> list = ConfigManager.Instance.endlessConfig.MonsterDic[monsterType];
				int monsterIndex = Random.Range(0, list.Count);
				string key = list[monsterIndex];

				if (monsterType == MonsterType.BOSS || monsterType == MonsterType.Elite)
				{
					UIController.ShowWaveTips(WaveType.Elite, 0.8f);
				}

				Loom.QueueOnMainThreadWithDely(() =>
				{
					// The group may have been destroyed before this delayed spawn runs; in that
					// case nothing spawns.
					if (!EnemyGroup)
					{
						return;
					}

					GameObject obj = Instantiate(ResourceManager.Instance.LoadResource($"Monster/{key}"));
					EnemyController enemy = obj.GetComponent<EnemyController>();

					obj.transform.SetParent(EnemyGroup.transform, false);
					obj.transform.localPosition = new Vector3(Random.Range(-10f, 10f), Random.Range(enemy.MinYOffset, enemy.MaxYOffset), Random.Range(-80, -30f));

					// The config key combines type and wave, e.g. a type value of 2 on wave 15
					// gives "2015".
					int masterInfoKey = (int)monsterType * 1000 + waveCount;
					MasterInfo masterInfo = ConfigManager.Instance.GetEndlessMasterInfoConfig(masterInfoKey.ToString());
					enemy.Init(generateWaveCount, this, masterInfo);

					GameObject enemyArrow = Instantiate(EnemyArrow, EnemyArrowGroup.transform);
					enemyArrow.GetComponent<ArrowController>().Init(obj.transform, PlayerController.Eye.transform);
					enemy.Arrow = enemyArrow;
				}, time);
			}

			if (Random.Range(0f, 1f) <= ConfigManager.Instance.endlessConfig.BloodBagOdd)
			{
				float randomTime = Random.Range(ConfigManager.Instance.endlessConfig.BloodBagRandMinTime, ConfigManager.Instance.endlessConfig.BloodBagRandMaxTime);
				Loom.QueueOnMainThreadWithDely(() => 
				{
					// This is checked when the timer fires, since the controller may be gone or
					// the game paused by then.
					if (this && !gamePause)
					{
						DropProp(BloodBag);
					}
				}, randomTime);
			}
		}, waveInterval);
	}

	public void Reborn()
	{
		gamePause = false;
		PlayerController.hp = PlayerController.maxHP;
		UIController.UpdatePlayerHP();
		((EndlessSceneUIController)UIController).ShowRebronImage();

		PlayerController.AddInvincibleTime(2);
	}
}
