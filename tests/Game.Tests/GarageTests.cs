/*
 * Opens the vehicle garage from the lobby for a fresh user, whose id carries a new Guid so each
 * test starts with default ownership. Checks the list marks, buying with coins earned from reward
 * ads, vehicles unlocked by an ad count, selection reaching the server, and the no-ads purchase.
 * List index i holds vehicle ID i + 1, as the checks on index 1 with ID 2 and index 3 with ID 4
 * show.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;

public class GarageTests : IDisposable
{
    /// <summary>
    /// Path of the buy menu, which is shown only while an unowned vehicle is picked.
    /// </summary>
    const string Buy = "Vehicles/Box/Menu/Buy";

    // 보상 광고 대역은 하나뿐이라 지난 Client 의 콜백을 남기지 않는다
    public void Dispose()
    {
        Client.Instance.OnAdRewarded = null;
    }

    static Client Garage(string id)
    {
        Client client = GameScene.Start(id);
        Assert.True(GameScene.Until(GameScene.Lobby));
        // Clicks the lobby's vehicle button and gives the page 0.1 s to open.
        GameScene.Click("Lobby/Box/Bottom/Vehicle");
        GameScene.Run(0.1f);
        return client;
    }

    // 목록의 항목은 모두 Item(Clone)
    static GameObject Item(int index)
    {
        return GameScene.Find("Vehicles/Box/List/Viewport/Content").transform.GetChild(index).gameObject;
    }

    /// <summary>
    /// Tells whether the named child of the list item at index is active.
    /// </summary>
    static bool Marked(int index, string mark)
    {
        return Util.ObjectFunc.GetGameObjectInGameObject(Item(index), mark).activeSelf;
    }

    static void Pick(int index)
    {
        ExecuteEvents.Execute(Item(index), new PointerEventData(null) { clickCount = 1 }, ExecuteEvents.pointerClickHandler);
    }

    [Fact]
    public void GarageListsTheVehiclesSelectsOwnedOnesAndBuysForCoins()
    {
        string id = "garage-" + Guid.NewGuid();
        Client client = Garage(id);
        Assert.Equal(GamePageID.Vehicles, GamePage.Instance.CurPage);
        Assert.Equal(4, GameScene.Find("Vehicles/Box/List/Viewport/Content").transform.childCount);
        // A new user owns only the first vehicle: it shows the Buy (owned) mark, the selection and
        // the image, while every other item shows the hidden image.
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal(i == 0, Marked(i, "Buy"));
            Assert.Equal(i == 0, Marked(i, "Select"));
            Assert.Equal(i == 0, Marked(i, "Image"));
            Assert.Equal(i != 0, Marked(i, "ImageHide"));
        }
        Assert.False(StageTests.Shown(Buy));
        // 잠긴 Car02: 가격과 코인 아이콘
        Pick(1);
        Assert.True(Marked(1, "Select"));
        Assert.True(StageTests.Shown(Buy));
        Assert.True(StageTests.Shown(Buy + "/Box/Icon/Coin"));
        Assert.False(StageTests.Shown(Buy + "/Box/Icon/CM"));
        Assert.Equal("100", GameScene.Text(Buy + "/Box/Value"));
        // 광고를 보면 50 코인씩
        for (int coin = 50; coin <= 100; coin += 50)
        {
            // Two rewards of 50 bring the coins from 0 to exactly the price of 100.
            Assert.Contains("Rewarded video ad shown", GameScene.Output(() => GameScene.Click("Vehicles/Box/Menu/Reward")));
            Assert.True(GameScene.Until(() => client.UserInfo.Coin == coin));
        }
        // Buying spends all 100 coins, adds vehicle 2 and selects it.
        GameScene.Click(Buy);
        Assert.True(GameScene.Until(() => client.UserInfo.Vehicles.Contains(2)));
        Assert.Equal(0, client.UserInfo.Coin);
        Assert.Equal(2, client.UserInfo.SelectVehicleID);
        Assert.False(StageTests.Shown(Buy));
        Assert.True(Marked(1, "Buy"));
        GameScene.Run(0.5f);
        Assert.Equal("0", GameScene.Text("Vehicles/Box/Coin/Value"));
        // 가진 차량을 고르면 서버에서도 선택
        Pick(0);
        // Picking an owned vehicle changes the selection locally at once, and on the server a
        // little later.
        Assert.True(Marked(0, "Select"));
        Assert.False(Marked(1, "Select"));
        Assert.True(GameScene.Until(() => StageTests.Login(id).UserInfo.SelectVehicleID == 1));
        GameScene.Click("Vehicles/Box/Back");
        Assert.True(GameScene.Until(GameScene.Lobby));
    }

    [Fact]
    public void BuyingWithTooFewCoinsIsRefusedAndAdVehiclesCountDown()
    {
        Client client = Garage("buy-" + Guid.NewGuid());
        // 잠긴 차량을 고르면 보기만 바뀐다
        Pick(2);
        // Index 2 is vehicle 3, priced 300; picking it leaves the selection at 1.
        Assert.Equal(1, client.UserInfo.SelectVehicleID);
        Assert.Equal("300", GameScene.Text(Buy + "/Box/Value"));
        GameScene.Click(Buy);
        // The wait box shows while the refused request is pending and closes afterwards;
        // ownership, coins and the open buy menu stay as they were.
        Assert.True(UIManager.Instance.Wait.IsShow());
        Assert.True(GameScene.Until(() => !UIManager.Instance.Wait.IsShow()));
        Assert.Equal(new[] { 1 }, client.UserInfo.Vehicles);
        Assert.Equal(0, client.UserInfo.Coin);
        Assert.True(StageTests.Shown(Buy));
        // 광고 차량 Car04: 볼 때마다 하나씩 줄고 0 이면 갖고 선택
        Pick(3);
        Assert.True(StageTests.Shown(Buy + "/Box/Icon/CM"));
        Assert.False(StageTests.Shown(Buy + "/Box/Icon/Coin"));
        Assert.Equal("3", GameScene.Text(Buy + "/Box/Value"));
        // The counter starts at 3. Two ad clicks bring it to 2 and then 1, and the third click
        // reaches 0, which grants and selects vehicle 4.
        for (int left = 2; left > 0; left--)
        {
            Assert.Contains("Rewarded video ad shown", GameScene.Output(() => GameScene.Click(Buy)));
            Assert.True(GameScene.Until(() => GameScene.Text(Buy + "/Box/Value") == left.ToString()));
            Assert.DoesNotContain(4, client.UserInfo.Vehicles);
        }
        GameScene.Click(Buy);
        Assert.True(GameScene.Until(() => client.UserInfo.Vehicles.Contains(4)));
        Assert.Equal(4, client.UserInfo.SelectVehicleID);
        Assert.False(StageTests.Shown(Buy));
        Assert.True(Marked(3, "Buy"));
    }

    [Fact]
    public void NoAdsIsBoughtOnlyWhenPaid()
    {
        string id = "store-" + Guid.NewGuid();
        Client client = GameScene.Start(id);
        Assert.True(GameScene.Until(GameScene.Lobby));
        // Without PayForTests the purchase does not complete: no flag is set on the client or the
        // server, and no message shows.
        GameScene.Click("Lobby/Box/Top/NoAds");
        GameScene.Run(0.5f);
        Assert.Equal(0, client.UserInfo.NoAds);
        Assert.True(StageTests.Shown("Lobby/Box/Top/NoAds"));
        Assert.False(UIManager.Instance.MessageBox.IsShow());
        Assert.Equal(0, StageTests.Login(id).UserInfo.NoAds);
        // This is a static flag, reset in finally so later tests see unpaid purchases again.
        UnityPurchasing.PayForTests = true;
        try
        {
            GameScene.Click("Lobby/Box/Top/NoAds");
        }
        finally
        {
            UnityPurchasing.PayForTests = false;
        }
        Assert.True(GameScene.Until(() => UIManager.Instance.MessageBox.IsShow()));
        GameScene.Run(0.1f);
        // On success the message box shows string 1423 and the no-ads button hides.
        Assert.Equal(GameUtil.GetString(1423), GameScene.Text("MessageBox/Box/Text"));
        Assert.Equal(1, client.UserInfo.NoAds);
        Assert.False(StageTests.Shown("Lobby/Box/Top/NoAds"));
        Assert.Equal(1, StageTests.Login(id).UserInfo.NoAds);
        GameScene.Click("MessageBox/Box/OK");
        GameScene.Run(0.1f);
        Assert.False(UIManager.Instance.MessageBox.IsShow());
    }
}
