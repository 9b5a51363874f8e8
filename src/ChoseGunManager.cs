/*
 * Lazily creates one shared instance whose int-keyed GunItemData dictionary callers reach through
 * gunItemDic.
 */
using System.Collections.Generic;


public class ChoseGunManager
{
    private static ChoseGunManager _instance;

    public static ChoseGunManager Instance
    {
        get
        {
            if(_instance == null)
            {
                _instance = new ChoseGunManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Returns the same dictionary object, so callers' additions and removals change the state
    /// every user of Instance sees.
    /// </summary>
    public Dictionary<int, GunItemData> gunItemDic => _gunItemDic;
    private Dictionary<int, GunItemData> _gunItemDic = new Dictionary<int, GunItemData>();
}
