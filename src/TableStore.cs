/*
 * Store item table, where Type decides whether Value counts coins or cash units, and it is loaded
 * and looked up the same way as the other tables.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class TableStore : Table
{
    public int Count { get { return DataMap.Count; } }
    public Dictionary<int, Data>.ValueCollection Values { get { return DataMap.Values; } }

    public Data Get(int id)
    {
        // Returns null when no item has the id.
        return GetT<Data>(DataMap, id);
    }
    public Data Find(System.Predicate<Data> match)
    {
        return DataList.Find(match);
    }
    public List<Data> FindAll(System.Predicate<Data> match)
    {
        // Returns a new list, which is empty when nothing matches.
        return DataList.FindAll(match);
    }
    public Data GetIndex(int idx)
    {
        return DataList[idx];
    }

    public class Data : DataID
    {
        public int Type;    // 0 코인, 1 현금개수로 지급
        public int Value;   // 코인의 경우 값, 현금의 경우 개수
        public int Price;   // 가격
        public string CashID;   // Value가 현금일 경우 인앱구매 상품 아이템 코드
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
        // The JSON must be an array of objects whose field names match Data, and duplicate IDs
        // after the first are ignored.
        LoadT<Data>(DataMap, DataList, str);
    }

}
