/*
 * Holds two rank lookup dictionaries and a list of name strings.
 */
using System.Collections.Generic;

public struct RankInfo
{
    public Dictionary<int, string> rangRange;
    public Dictionary<string, int> rangInitRule;
    public List<string> nameList;
}
