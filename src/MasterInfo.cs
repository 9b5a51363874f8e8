/// <summary>
/// 通过Others表中ReadMasterConfigInfo(),赋值
/// </summary>
public struct MasterInfo
{
	/// <summary>
	/// 最大血量
	/// </summary>
	public float MaxHP;
	/// <summary>
	/// 防御力
	/// </summary>
	public float Defence;
	/// <summary>
	/// 基础伤害
	/// </summary>
	public float Damage;
}
