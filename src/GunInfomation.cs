/*
 * Holds one gun's configuration: prefab name, capacity, ray damage and per-level damage.
 */
using System.Collections.Generic;

/// <summary>
/// 枪的信息
/// </summary>
public struct GunInfomation
{
    public int ID;
    public string PrefabeName;
    public string Desc;
    public float Capacity;
    public float SingleRayDamage;
    public int Type;//1近战 2远程
    public List<float> LevelDamage;
}
