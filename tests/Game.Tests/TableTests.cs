/// <summary>
/// Loads JSON arrays into the game's data tables and checks lookups by ID, by predicate, by
/// position and over all rows. A repeated ID keeps the first row, null entries are skipped, a
/// second Load adds rows to the ones already there, and Tables.Clear empties the five tables
/// checked. Malformed JSON logs a line starting "Error: " and leaves the rows as they were, while
/// an empty string logs nothing.
/// </summary>
public class TableTests
{
    /// <summary>
    /// Five entries: two with ID 1, one null, and IDs 2 and 3, so three rows load.
    /// </summary>
    const string Vehicles = "[{\"ID\":1,\"Model\":\"Car\"},{\"ID\":2,\"Model\":\"Bus\",\"BuyType\":1,\"Price\":300},"
        + "{\"ID\":1,\"Model\":\"Again\"},null,{\"ID\":3,\"Model\":\"Van\",\"BuyType\":1,\"Price\":500}]";

    [Fact]
    public void RowsLoadAndAreLookedUp()
    {
        Tables tables = new Tables();
        TableVehicle table = tables.TableVehicle;
        string log = GameScene.Output(() => table.Load(Vehicles));
        // The log line is matched exactly, including the row count 3.
        Assert.Contains("TableVehicle+Data  3 (+5)", log);

        // 같은 ID 는 처음 것만, null 줄은 건너뛴다
        Assert.Equal(3, table.Count);
        // Get(1) gives Car, so the later "Again" row with the same ID was dropped.
        Assert.Equal("Car", table.Get(1).Model);
        Assert.Null(table.Get(4));
        Assert.Equal("Bus", table.Find((d) => d.Price == 300).Model);
        Assert.Null(table.Find((d) => d.Price == 1));
        Assert.Equal(new[] { 2, 3 }, table.FindAll((d) => d.BuyType == 1).Select((d) => d.ID));
        // GetIndex counts the kept rows in load order, Car, Bus, Van, so index 2 is Van.
        Assert.Equal("Van", table.GetIndex(2).Model);
        Assert.Equal(new[] { "Car", "Bus", "Van" }, table.Values.Select((d) => d.Model));

        // 다른 표들도 줄을 읽는다
        tables.TableServer.Load("[{\"ID\":0,\"Use\":1,\"Address\":\"127.0.0.1\",\"Port\":9000}]");
        tables.TableStore.Load("[{\"ID\":7,\"Type\":1,\"Value\":100,\"CashID\":\"coin_100\"}]");
        tables.TableString.Load("[{\"ID\":101,\"Korean\":\"시작\",\"English\":\"Start\"}]");
        tables.TableAchievement.Load("[{\"ID\":5,\"Type\":2,\"Count\":10,\"RewardCount\":50}]");
        Assert.Equal(9000, tables.TableServer.Get(0).Port);
        Assert.Equal("coin_100", tables.TableStore.Find((d) => d.Value == 100).CashID);
        // The string table also supports GetIndex, and its only row is at index 0.
        Assert.Equal("Start", tables.TableString.GetIndex(0).English);
        Assert.Equal(50, Assert.Single(tables.TableAchievement.FindAll((d) => d.Count == 10)).RewardCount);

        // 다시 읽으면 더해진다, Clear 는 모든 표를 비운다
        table.Load("[{\"ID\":4,\"Model\":\"Taxi\"}]");
        Assert.Equal(4, table.Count);
        tables.Clear();
        Assert.Equal(0, table.Count + tables.TableServer.Count + tables.TableStore.Count + tables.TableString.Count + tables.TableAchievement.Count);
    }

    [Fact]
    public void BadJsonIsLoggedAndLeavesTheTable()
    {
        TableVehicle table = new TableVehicle();
        table.Load(Vehicles);
        // A cut-off array, a single object instead of an array, and the literal null each log an
        // error.
        foreach (string bad in new[] { "[{\"ID\":5,\"Model\":", "{\"ID\":5}", "null" })
        {
            string log = GameScene.Output(() => table.Load(bad));
            Assert.StartsWith("Error: ", log);
            Assert.Equal(3, table.Count);
        }
        // Empty text is skipped with no log and no change to the rows.
        Assert.Equal("", GameScene.Output(() => table.Load("")));
        Assert.Equal(3, table.Count);
    }
}
