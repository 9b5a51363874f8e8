/*
 * Builds a leaderboard of generated rivals plus the player's own entry. Init restores both from
 * storage or, when nothing is saved, generates rivals from the rank config and draws a rank for
 * the player. It then merges everything into _allRankList, sorted by wave count.
 * IRefreshPlayerRank updates the player's wave count and rank, and RefreshRank starts a new board
 * with the high wave count reset to 0.
 */
using System.Collections.Generic;

public class RankData
{
    public string Name;
    public int WaveCount;
    public int Rank;
}

public class RankManager
{
    private static RankManager _instance;
    private RankData _myData;

    public static RankManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new RankManager();
            }
            return _instance;
        }
    }

    private List<RankData> _rankList = new List<RankData>();
    private List<RankData> _allRankList = new List<RankData>();
    public RankData myData { get {   return _myData; } }
    public List<RankData> rankList { get { return _rankList; } }
    public List<RankData> allRankList { get {  return _allRankList; } }

    public void Init()
    {
        _myData = StorageManager.Instance.storage.myRankData;

        if (_myData == null)
        {
            _myData = new RankData();
            _myData.Name = ConfigManager.Instance.Uid != null ? ConfigManager.Instance.Uid : "";
            _myData.WaveCount = PlayerInfoManager.Instance.waveHightCount;
        }

        _rankList = StorageManager.Instance.storage.rankList;

        if(_rankList == null)
        {
            _rankList = new List<RankData>();
            InitRank();
            IRefreshPlayerRank();
        }

        InitAllRankList();
    }

    public void InitAllRankList()
    {
        _allRankList.Clear();
        for(int i = 0; i < _rankList.Count; i++)
        {
            _allRankList.Add(_rankList[i]);
        }
        // The same RankData objects sit in both lists and in _myData, so the ranks written below
        // land on all of them.
        _allRankList.Add(_myData);

        _allRankList.Sort(delegate (RankData a, RankData b) {
            return b.WaveCount - a.WaveCount;
        });

        // Only the first 100 places get a rank, so the merged list needs at least 100 entries.
        // Later entries keep whatever Rank they had.
        for (int i = 0; i <= 99; i++)
        {
            _allRankList[i].Rank = i + 1;
        }
    }

    public void InitRank ()
    {
        _rankList.Clear();

        foreach (string item in ConfigManager.Instance.rankInfo.rangInitRule.Keys)
        {
            // Each key is a min:max range and its value is a count. A key 10:20 with value 5 adds
            // 5 rivals with wave counts from 10 to 20; the +1 makes the upper end reachable with
            // Random.Range.
            string[] rangList = item.Split(':');
            int[] rang = new int[2];
            rang[0] = int.Parse(rangList[0]);
            rang[1] = int.Parse(rangList[1]) + 1;

            for (int i = 0; i < ConfigManager.Instance.rankInfo.rangInitRule[item]; i++)
            {
                int waveCount = UnityEngine.Random.Range(rang[0], rang[1]);

                RankData temp = new RankData();
                temp.WaveCount = waveCount;
                _rankList.Add(temp);
            }
        }

        // Names are taken from a shuffled name list by index, so the list needs at least as many
        // names as there are rivals.
        List<string> nameList = AirDropManager.Instance.RandomSort<string>(ConfigManager.Instance.rankInfo.nameList);

        for (int i = 0; i < _rankList.Count; i++)
        {
            _rankList[i].Name = nameList[i];
        }
    }

    public void IRefreshPlayerRank()
    {
        _myData.WaveCount = PlayerInfoManager.Instance.waveHightCount;

        // Above 60 waves, ranks come from sorting the merged board.
        if (PlayerInfoManager.Instance.waveHightCount > 60)
        {
            _allRankList.Sort(delegate (RankData a, RankData b) {
                return b.WaveCount - a.WaveCount;
            });

            for (int i = 0; i < _allRankList.Count; i++)
            {
                _allRankList[i].Rank = i + 1;
            }
            return;
        }

        // Otherwise the first key, in dictionary order, that is not below the wave count picks a
        // rank range. An existing rank becomes the lower bound, so with rank 40 and range 20:80
        // the new rank falls between 40 and 80. With no matching key the rank is left as it is.
        foreach (int item in ConfigManager.Instance.rankInfo.rangRange.Keys)
        {
            if (PlayerInfoManager.Instance.waveHightCount <= item)
            {
                string[] rangList = ConfigManager.Instance.rankInfo.rangRange[item].Split(':');
                int[] rang = new int[2];
                rang[0] = int.Parse(rangList[0]);

                if(_myData.Rank != 0)
                {
                    rang[0] = _myData.Rank;
                }

                rang[1] = int.Parse(rangList[1]) + 1;

                _myData.Rank = UnityEngine.Random.Range(rang[0], rang[1]);
                return;
            }
        }
    }

    public void RefreshRank()
    {
        PlayerInfoManager.Instance.waveHightCount = 0;
        _myData.WaveCount = PlayerInfoManager.Instance.waveHightCount;

        InitRank();
        InitAllRankList();
    }
}
