using System.Collections.Generic;

// 서버에서 받은 유저 정보
public class UserInfo
{
    public int Coin;
    public float Best;
    public float Last;
    public int SelectVehicleID;
    public List<int> Vehicles = new List<int>();
    public List<CMCount> CMCounts = new List<CMCount>();
    public int NoAds;                   // 1 이면 광고제거
    public long ConnectRewardTime;      // 연속 접속 보상이 가능한 시간 (Ticks)
}

// 광고 시청으로 구매하는 차량의 남은 횟수
public class CMCount
{
    public int VehicleID;
    public int Count;
}
