/*
 * Abstract base for lookup tables loaded from JSON arrays. Each subclass keeps a Dictionary keyed
 * by DataID.ID and a List in load order, and LoadT fills both together. GetT does the keyed lookup
 * and returns null for a missing id.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public abstract class Table
{
    public abstract void Clear();
    public abstract void Load(string str);

    /// <summary>
    /// Load does not clear first, so repeated calls add to existing entries, and an empty string
    /// returns without logging.
    /// </summary>
    protected void LoadT<Data>(Dictionary<int, Data> map, List<Data> list, string str) where Data : DataID
    {
        if (string.IsNullOrEmpty(str))
            return;
        try
        {
            Data[] datas = JsonReader.Deserialize<Data[]>(str);

            if (datas != null)
            {
                for (int i = 0; i < datas.Length; ++i)
                {
                    Data data = datas[i];
                    if (data == null)
                        continue;
                    // The first entry for an ID wins, including entries from earlier loads, and
                    // skipped duplicates reach neither collection.
                    if (map.ContainsKey(data.ID))
                        continue;
                    map.Add(data.ID, data);
                    list.Add(data);
                }
            }

            // Logs the map total and this batch's raw length, so 3 existing entries plus 5 parsed
            // with one duplicate logs "7 (+5)".
            Util.Logger.Log(typeof(Data).FullName + "  " + map.Count + " (+" + datas.Length + ")");
        }
        catch (System.Exception e)
        {
            // Parse errors are logged and not rethrown, and entries added before the error remain.
            Util.Logger.Error(e.ToString());
        }
    }

    /// <summary>
    /// Returns null for a null map or an unknown id, never throwing.
    /// </summary>
    protected Data GetT<Data>(Dictionary<int, Data> datas, int id) where Data : DataID
    {
        if (datas == null)
            return null;
        if (datas.ContainsKey(id) == false)
            return null;
        return datas[id];
    }

    public abstract class DataID
    {
        public int ID;
    }


}
