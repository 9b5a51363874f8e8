/*
 * Picks which gun level to buy next by simulating the cheapest way to obtain a gun of the player's
 * top level. BuyGunFunc builds a binary tree in which each node either buys its level directly or
 * splits into two guns one level lower, choosing whichever the escalating prices make cheaper. A
 * working copy of the purchase counts is advanced as purchases are simulated. TraceTree reads the
 * leaves in order as the purchase plan, and Buy returns the level of its first entry. Init
 * separately loads an int-to-int table from GameConst into updateConfig.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class MyTree
{
    public TreeData NodeData;
    public MyTree LeftTree;
    public MyTree RightTree;

    public MyTree(TreeData nodeValue)
    {
        NodeData = nodeValue;
        LeftTree = null;
        RightTree = null;
    }
}

public class FastBuyManager
{
    
    private Dictionary<int,int> _updateConfig=new Dictionary<int,int>();

    private int _count;
    private static FastBuyManager _instance;

    public Dictionary<int,int> updateConfig=> _updateConfig;

    public int count
    {
        get { return _count; }
        set { _count = value; }
    }

    /// <summary>
    /// GetOrder resets this, and the first decision to finish sets it. Because children complete
    /// before their parents, that decision is a node low on the leftmost path rather than the root.
    /// </summary>
    public int tempLevel = 0;
    
    public static FastBuyManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new FastBuyManager();
                // Init runs only once, when the instance is first created.
                _instance.Init();
            }
            return _instance;
        }
    }

    public void Init()
    {
        var jdata=JsonConvert.DeserializeObject<Dictionary<string,object>>(GameConst.Instance.FastBuyUpadateConfig.ToString());
        foreach (var key in jdata.Keys)
        {
            // Each value is a string of "key:value" pairs separated by commas, and a key repeated
            // anywhere makes Dictionary.Add throw.
            var updateStr = (string) jdata[key];
            var str = updateStr.Split(',');
            foreach (var s in str)
            {
                var s1 = s.Split(':');
                _updateConfig.Add(Convert.ToInt32(s1[0]),Convert.ToInt32(s1[1]));
            }
        }
    }

    public int[] StoreBuyNums(int[] buyNums)
    {
        // The copy has a fixed 30 slots, indexed by level minus one, and input longer than 30
        // throws. Because the copy is separate, later changes to buyNums do not affect it.
        int[] arr = new int[30];
        for (int i = 0; i < buyNums.Length; i++)
        {
           arr[i] = buyNums[i];
        }
        return arr;
    }

    public void AddBuyNums(int level, int[] buynums)
    {
        buynums[level - 1] = buynums[level - 1] + 1;
    }

    public void RestoreBuyNums(int[] buyNums, int[] storedBuyNums)
    {
        for (int i = 0; i < storedBuyNums.Length; i++)
        {
            buyNums[i] = storedBuyNums[i];
        }
    }

    public double CalculateMoney(int level,int[] buynums)
    {
        double initialPrice = GetInitialPrice(level);
        // Price grows with how many of that level were bought. Level 1 with a count of 3 costs 100
        // × 1.07² = 114.49, and a depreciateGate of 0.1 then brings it to about 103.04.
        double price = level == 1
            ? 100 * Mathf.Pow(1.07f, buynums[level - 1] - 1)
            : initialPrice * Mathf.Pow(GameConst.Instance.GetGoldRepat, buynums[level - 1] - 1);
        
        return price * (1 - PrivilegeManager.Instance.depreciateGate);
    }	

    public double GetInitialPrice(int level)
    {
        return ConfigManager.Instance.shopInfo.goldCost[level - 1];
    }

    public void BuyGunFunc(int level,
        int min_level,
        int[] buyNums,
        MyTree root,
        int deep)
    {
        root.NodeData.Level = level;
        // Leaves, meaning level 1 or a node where the depth limit is reached, are always bought
        // directly and counted.
        if (level == 1 || deep <= 0)
        {
            root.NodeData.Price = CalculateMoney(level, buyNums);
            AddBuyNums(level, buyNums);
            return;
        }

        double unitPrice = CalculateMoney(level, buyNums);
        // Levels above min_level are never bought directly, and the -1 forces a split.
        if (level > min_level)
        {
            unitPrice = -1;
        }

        // The snapshot lets a direct purchase undo the counts that both sub-trees advanced.
        int[] storedBuyNums = StoreBuyNums(buyNums);

        MyTree leftNode = new MyTree(new TreeData
        {
            Price = 0,
            Level = 0
        });
        BuyGunFunc(level - 1, min_level, buyNums, leftNode, deep - 1);
        
        MyTree rightNode = new MyTree(new TreeData
        {
            Price = 0,
            Level = 0
        });
        BuyGunFunc(level - 1, min_level, buyNums, rightNode, deep - 1);
        
        // With a direct price of 300 against children costing 200 each, the direct buy wins; at a
        // direct price of 500, the two children are kept.
        if (unitPrice > 0 && unitPrice < leftNode.NodeData.Price + rightNode.NodeData.Price)
        {
            RestoreBuyNums(buyNums, storedBuyNums);
            AddBuyNums(level, buyNums);
            root.NodeData.Price = unitPrice;
            if (tempLevel == 0)
            {
                tempLevel = level;
            }
        }
        else
        {
            root.LeftTree = leftNode;
            root.RightTree = rightNode;
            root.NodeData.Price = leftNode.NodeData.Price + rightNode.NodeData.Price;
            if (tempLevel == 0)
            {
                tempLevel = leftNode.NodeData.Level;
            }
        }
    }

    public void TraceTree(MyTree root, List<TreeData> buyArray)
    {
        MyTree leftNode = root.LeftTree;
        MyTree rightNode = root.RightTree;

        if (leftNode != null)
        {
            TraceTree(leftNode, buyArray);
        }

        if (rightNode != null)
        {
            TraceTree(rightNode, buyArray);
        }

        // Only leaves with a positive price are purchases, and visiting left before right gives
        // the buying order.
        if (leftNode == null && rightNode == null && root.NodeData.Price > 0)
        {
            buyArray.Add(root.NodeData);
        }
    }

    public int Buy()
    {

        var order=GetOrder(4);

        int buyLevel;
        if (order.Count > 0)
        {
            buyLevel = order[0].Level;
        }
        else
        {
            // Used when the plan is empty: four levels below the top, but never below 1.
            buyLevel = PlayerInfoManager.Instance.gunLevel-4;
            if (buyLevel <= 0)
            {
                buyLevel = 1;
            }
        }

        return buyLevel;
    }

    public List<TreeData> GetOrder(int minLevelOffset)
    {
        // Works on a copy so the player's real counts stay untouched. With gunLevel 10, min_level
        // is 6, so levels 7 to 10 are always split.
        int[] buynums = StoreBuyNums(PlayerInfoManager.Instance.goldBuyCount);
        var root = new MyTree(new TreeData
        {
            Level = 0,
            Price = 0
        });
        tempLevel = 0;
        List<TreeData> buyArray = new List<TreeData>();
        BuyGunFunc(PlayerInfoManager.Instance.gunLevel, PlayerInfoManager.Instance.gunLevel - minLevelOffset, buynums,
            root, 8);
        TraceTree(root, buyArray);
        return buyArray;
    }
}
