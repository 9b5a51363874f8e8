/*
 * Plain data holder for a gun entry: ID, name, state and type.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

public class GunItemData
{
    public int ID;
    public string name;
    public GunItemState state;
    public int type;
}
