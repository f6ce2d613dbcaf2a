// Stand-in for the game's server: Net.Server answering the packets that Client sends, users in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using JsonFx.Json;

public class GameServer
{
    class User
    {
        public int UID;
        public UserInfo Info = new UserInfo();
    }

    public Net.Server Server = new Net.Server();
    TableVehicle TableVehicle = new TableVehicle();
    Dictionary<string, User> UsersByID = new Dictionary<string, User>();
    Dictionary<int, User> Users = new Dictionary<int, User>();

    public static void Main(string[] args)
    {
        TableServer servers = new TableServer();
        servers.Load(LoadTable("TableServer"));
        int port = args.Length > 0 ? int.Parse(args[0]) : servers.Get(0).Port;

        GameServer server = new GameServer();
        server.Start(port);
        Console.WriteLine("GameServer on port " + port);
        while (true)
        {
            server.Server.Update();
            Thread.Sleep(1);
        }
    }

    static string LoadTable(string name)
    {
        return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Table", name + ".json"));
    }

    public void Start(int port)
    {
        TableVehicle.Load(LoadTable("TableVehicle"));
        Server.OnConnect = (session) =>
        {
            session.OnRequest = (data, reply) => reply(Encoding.UTF8.GetBytes(Proc(Encoding.UTF8.GetString(data))));
        };
        Server.Start(port);
    }

    string Proc(string req)
    {
        switch (JsonReader.Deserialize<Packet.ReqBase>(req).PID)
        {
            case Packet.Login.CPID: return NetUtil.PacketProc<Packet.Login.Req, Packet.Login.Res>(req, Login);
            case Packet.ClearStage.CPID: return NetUtil.PacketProc<Packet.ClearStage.Req, Packet.ClearStage.Res>(req, ClearStage);
            case Packet.SelectVehicle.CPID: return NetUtil.PacketProc<Packet.SelectVehicle.Req, Packet.SelectVehicle.Res>(req, SelectVehicle);
            case Packet.BuyVehicle.CPID: return NetUtil.PacketProc<Packet.BuyVehicle.Req, Packet.BuyVehicle.Res>(req, BuyVehicle);
            case Packet.RewardCoin.CPID: return NetUtil.PacketProc<Packet.RewardCoin.Req, Packet.RewardCoin.Res>(req, RewardCoin);
            case Packet.ConnectReward.CPID: return NetUtil.PacketProc<Packet.ConnectReward.Req, Packet.ConnectReward.Res>(req, ConnectReward);
            case Packet.NoAds.CPID: return NetUtil.PacketProc<Packet.NoAds.Req, Packet.NoAds.Res>(req, NoAds);
            case Packet.OperatorFunc.CPID: return NetUtil.PacketProc<Packet.OperatorFunc.Req, Packet.OperatorFunc.Res>(req, OperatorFunc);
        }
        return NetUtil.PacketProc<Packet.ReqBase, Packet.ResBase>(req, r => new Packet.ResBase { ResCode = (int)Result.Error });
    }

    // 없는 아이디면 만든다: 무료 차량을 갖고 첫 차량을 선택
    Packet.Login.Res Login(Packet.Login.Req req)
    {
        Packet.Login.Res res = new Packet.Login.Res { ServerTime = DateTime.Now.Ticks };
        if (string.IsNullOrEmpty(req.ID))
        {
            res.ResCode = (int)Result.Error;
            return res;
        }
        User user;
        if (!UsersByID.TryGetValue(req.ID, out user))
        {
            user = new User { UID = Users.Count + 1 };
            foreach (TableVehicle.Data v in TableVehicle.FindAll(v => v.BuyType == 0))
            {
                user.Info.Vehicles.Add(v.ID);
            }
            user.Info.SelectVehicleID = user.Info.Vehicles.Count > 0 ? user.Info.Vehicles[0] : 0;
            UsersByID[req.ID] = Users[user.UID] = user;
        }
        res.UID = user.UID;
        res.UserInfo = user.Info;
        return res;
    }

    // 유저, 없으면 res 를 오류로
    User Find(int uid, Packet.ResBase res)
    {
        User user;
        if (!Users.TryGetValue(uid, out user))
        {
            res.ResCode = (int)Result.Error;
        }
        return user;
    }

    Packet.ClearStage.Res ClearStage(Packet.ClearStage.Req req)
    {
        Packet.ClearStage.Res res = new Packet.ClearStage.Res();
        User user = Find(req.UID, res);
        if (user == null)
        {
            return res;
        }
        user.Info.Coin += req.Coin;
        user.Info.Best = Math.Max(user.Info.Best, req.Score);
        user.Info.Last = req.Score;
        res.Coin = user.Info.Coin;
        res.Best = user.Info.Best;
        res.Last = user.Info.Last;
        return res;
    }

    Packet.SelectVehicle.Res SelectVehicle(Packet.SelectVehicle.Req req)
    {
        Packet.SelectVehicle.Res res = new Packet.SelectVehicle.Res();
        User user = Find(req.UID, res);
        if (user == null || !user.Info.Vehicles.Contains(req.VehicleID))
        {
            res.ResCode = (int)Result.Error;
            return res;
        }
        user.Info.SelectVehicleID = req.VehicleID;
        return res;
    }

    // 코인(BuyType 1)은 가격만큼 빼고, 광고(BuyType 2)는 한 번 볼 때마다 하나씩 줄어 0 이면 갖는다
    Packet.BuyVehicle.Res BuyVehicle(Packet.BuyVehicle.Req req)
    {
        Packet.BuyVehicle.Res res = new Packet.BuyVehicle.Res();
        User user = Find(req.UID, res);
        TableVehicle.Data data = TableVehicle.Get(req.VehicleID);
        if (user == null || data == null || user.Info.Vehicles.Contains(req.VehicleID) ||
            (data.BuyType == 1 && user.Info.Coin < data.Price))
        {
            res.ResCode = (int)Result.Error;
            return res;
        }
        bool own = true;
        if (data.BuyType == 1)
        {
            user.Info.Coin -= data.Price;
        }
        else if (data.BuyType == 2)
        {
            CMCount cm = user.Info.CMCounts.Find(i => i.VehicleID == req.VehicleID);
            if (cm == null)
            {
                cm = new CMCount { VehicleID = req.VehicleID, Count = data.Price };
                user.Info.CMCounts.Add(cm);
            }
            cm.Count--;
            own = cm.Count <= 0;
        }
        if (own)
        {
            user.Info.Vehicles.Add(req.VehicleID);
            user.Info.SelectVehicleID = req.VehicleID;
        }
        res.Coin = user.Info.Coin;
        res.Vehicles = user.Info.Vehicles;
        res.SelectVehicleID = user.Info.SelectVehicleID;
        res.CMCounts = user.Info.CMCounts;
        return res;
    }

    Packet.RewardCoin.Res RewardCoin(Packet.RewardCoin.Req req)
    {
        Packet.RewardCoin.Res res = new Packet.RewardCoin.Res();
        User user = Find(req.UID, res);
        if (user == null)
        {
            return res;
        }
        user.Info.Coin += req.Coin;
        res.Coin = user.Info.Coin;
        return res;
    }

    // 보상 시간 전이면 거절, 받으면 하루 뒤로
    Packet.ConnectReward.Res ConnectReward(Packet.ConnectReward.Req req)
    {
        Packet.ConnectReward.Res res = new Packet.ConnectReward.Res();
        User user = Find(req.UID, res);
        if (user == null || DateTime.Now.Ticks < user.Info.ConnectRewardTime)
        {
            res.ResCode = (int)Result.Error;
            return res;
        }
        user.Info.ConnectRewardTime = DateTime.Now.AddDays(1).Ticks;
        res.ConnectRewardTime = user.Info.ConnectRewardTime;
        return res;
    }

    Packet.NoAds.Res NoAds(Packet.NoAds.Req req)
    {
        Packet.NoAds.Res res = new Packet.NoAds.Res();
        User user = Find(req.UID, res);
        if (user == null)
        {
            return res;
        }
        user.Info.NoAds = 1;
        return res;
    }

    Packet.OperatorFunc.Res OperatorFunc(Packet.OperatorFunc.Req req)
    {
        return new Packet.OperatorFunc.Res { Msg = req.Op };
    }
}
