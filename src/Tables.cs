/*
 * Process-wide holder for the five data tables, reached through a singleton Instance.
 */
using UnityEngine;

public class Tables
{
    public static Tables Instance { get { return Util.Singleton<Tables>.Instance; } }

    public TableServer TableServer { get; private set; }
    public TableVehicle TableVehicle { get; private set; }
    public TableStore TableStore { get; private set; }
    public TableAchievement TableAchievement { get; private set; }
    public TableString TableString { get; private set; }

    public Tables()
    {
        // The constructor creates all tables empty, and filling them requires calling Load on each
        // one.
        TableServer = new TableServer();
        TableVehicle = new TableVehicle();
        TableStore = new TableStore();
        TableAchievement = new TableAchievement();
        TableString = new TableString();
    }


    /// <summary>
    /// Clear empties every table, which is needed before reloading because Load keeps existing IDs.
    /// </summary>
    public void Clear()
    {
        TableServer.Clear();
        TableVehicle.Clear();
        TableStore.Clear();
        TableAchievement.Clear();
        TableString.Clear();
    }

}
