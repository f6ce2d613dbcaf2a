/*
 * Server list table, where each entry pairs a main server endpoint with a channel server endpoint
 * and is loaded and looked up the same way as the other tables.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class TableServer : Table
{
    public int Count { get { return DataMap.Count; } }
    public Dictionary<int, Data>.ValueCollection Values { get { return DataMap.Values; } }

    public Data Get(int id)
    {
        // Returns null for an unknown server id.
        return GetT<Data>(DataMap, id);
    }
    public Data Find(System.Predicate<Data> match)
    {
        return DataList.Find(match);
    }
    public List<Data> FindAll(System.Predicate<Data> match)
    {
        return DataList.FindAll(match);
    }
    public Data GetIndex(int idx)
    {
        // Follows the order of the JSON array, and an index outside 0 to Count-1 throws.
        return DataList[idx];
    }

    public class Data : DataID
    {
        public int Use;      // 0 사용 X, 1 사용, 2 점검중
        public int NameIdx;     // 서버이름
        public int Dev;         // 1:개발서버
        public int Type;        // 0 일반, 1 테스트, 2 기타
        public int Max;         // 최대 접속자
        /// <summary>
        /// Address and ChannelAddress are stored as raw strings, and nothing here resolves or
        /// checks them.
        /// </summary>
        public string Address;      // 본서버 주소
        public int Port;            // 본서버 포트 
        public string ChannelAddress;  // 함께 실행된 채널 서버 주소
        public int ChannelPort;        // 포트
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
        // Calling Load again without Clear keeps the old entry for every ID it already has.
        LoadT<Data>(DataMap, DataList, str);
    }

}
