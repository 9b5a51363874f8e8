/// <summary>
/// Describes one prop's cooldown, unlock gate level, price and prefab names.
/// </summary>
public struct PropInfomation
{
	public int ID;
	public string Name;
	public string Desc;
	public float CDTime;
	public int UnlockGateLevel;
	public int Price;
	public string PrefabName;
	public string RewardPrefabName;
}
