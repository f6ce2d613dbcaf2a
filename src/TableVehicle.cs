/*
 * Vehicle catalog table giving each vehicle ID a model, a purchase type and a price.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class TableVehicle : Table
{
    public int Count { get { return DataMap.Count; } }
    public Dictionary<int, Data>.ValueCollection Values { get { return DataMap.Values; } }

    public Data Get(int id)
    {
        // Returns null when no vehicle has the id.
        return GetT<Data>(DataMap, id);
    }
    public Data Find(System.Predicate<Data> match)
    {
        return DataList.Find(match);
    }
    public List<Data> FindAll(System.Predicate<Data> match)
    {
        // Predicates run over the list in JSON order, and the returned list is new.
        return DataList.FindAll(match);
    }
    public Data GetIndex(int idx)
    {
        return DataList[idx];
    }

    public class Data : DataID
    {
        public string Model;
        public int BuyType;     // 0 기본, 1 골드(코인), 2 다이아(현금)
        /// <summary>
        /// Price is read according to BuyType, so the same number can mean coins or cash items.
        /// </summary>
        public int Price;       // 구매 가격 (1자리 : 코인수, 2자리: 캐쉬템수)
    }

    Dictionary<int, Data> DataMap       = new Dictionary<int, Data>();
    List<Data> DataList                 = new List<Data>();


    public override void Clear()
    {
        DataMap.Clear();
        DataList.Clear();
    }
    public override void Load(string str)
    {
        // Only the first entry for each ID is kept.
        LoadT<Data>(DataMap, DataList, str);
    }

}
