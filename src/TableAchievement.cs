/*
 * Achievement entries loaded through Table.LoadT, found by ID through Get, by predicate through
 * Find and FindAll, or by load position through GetIndex.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class TableAchievement : Table
{
    public int Count { get { return DataMap.Count; } }
    /// <summary>
    /// Values follows dictionary order, while GetIndex follows JSON order and throws for an
    /// out-of-range index.
    /// </summary>
    public Dictionary<int, Data>.ValueCollection Values { get { return DataMap.Values; } }

    public Data Get(int id)
    {
        return GetT<Data>(DataMap, id);
    }
    public Data Find(System.Predicate<Data> match)
    {
        // List.Find returns null when nothing matches.
        return DataList.Find(match);
    }
    public List<Data> FindAll(System.Predicate<Data> match)
    {
        return DataList.FindAll(match);
    }
    public Data GetIndex(int idx)
    {
        return DataList[idx];
    }

    public class Data : DataID
    {
        public int TitleIdx;
        public int Type;
        public int Count;
        public int RewardType;
        public int RewardCount;
    }

    Dictionary<int, Data> DataMap       = new Dictionary<int, Data>();
    List<Data> DataList                 = new List<Data>();


    public override void Clear()
    {
        // Both collections are cleared together so the map and the list stay in step.
        DataMap.Clear();
        DataList.Clear();
    }
    public override void Load(string str)
    {
        LoadT<Data>(DataMap, DataList, str);
    }

}
