using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Each nested class pairs a Req and a Res under one CPID. Every Req constructor copies CPID into
/// PID, so the serialized JSON names the handler.
/// </summary>
public class Packet
{
    public class ReqBase
    {
        /// <summary>
        /// Set by each Req constructor; the receiver matches on this string, not on the class name.
        /// </summary>
        public string PID;
    }

    public class ResBase
    {
        public int ResCode;       // 결과 코드
        public string ResMsg;     // 성공시 OK, 실패시 오류 문자열, PID 를 참조해서 결과를 처리
    }

    // 로그인
    public class Login
    {
		/// <summary>
		/// CPID strings do not always match class names; ClearStage sends "StageClear".
		/// </summary>
		public const string CPID = "Login";
        // 요청
        public class Req : ReqBase
        {
            // 새로 로그인일때는 0 이고 그외에는 저장된 아이디
            public string ID;   // 폰번호

            public Req()
            {
                PID = CPID;
            }
        }
        // 결과
        public class Res : ResBase
        {
            public int UID; // 유저 아이디
            public UserInfo UserInfo;   // 유저 정보
            public long ServerTime;
        }
    }

    // 보상 아이템 내역 전송과 클리어 정보 보냄
    public class ClearStage
    {
		public const string CPID = "StageClear";
        // 요청
        public class Req : ReqBase
        {
            public int UID;
            public float Score;
            public int Coin;

            public Req()
            {
                PID = CPID;
            }
        }
        // 결과
        public class Res : ResBase
        {
            public int Coin;            // 합계된 코인

            public float Best;          // 전체중 첫번째
            public float Last;          // 전체중 3번째
        }
    }

    // 차량 선택
    public class SelectVehicle
    {
        public const string CPID = "SelectVehicle";
        // 요청
        public class Req : ReqBase
        {
            public int UID;
            public int VehicleID;
            public Req()
            {
                PID = CPID;
            }
        }
        // 결과
        public class Res : ResBase
        {
        }
    }

    // 차량 구매
    public class BuyVehicle
    {
        public const string CPID = "BuyVehicle";

        // 요청
        public class Req : ReqBase
        {
            public int UID;
            public int VehicleID;
            public Req()
            {
                PID = CPID;
            }
        }
        // 결과
        public class Res : ResBase
        {
            public int Coin;                // 차감된 코인

            /// <summary>
            /// Initialized to empty lists, so a Res built in code never carries null here.
            /// </summary>
            public List<int> Vehicles = new List<int>();      // 구매 리스트
            public int SelectVehicleID;     // 선택된 차

            public List<CMCount> CMCounts = new List<CMCount>();
        }
    }

    // 아이템 구매
    public class BuyStore
    {
        public const string CPID = "BuyStore";

        // 요청
        public class Req : ReqBase
        {
            public int UID;
            public int StoreID;
            public string Receipt;  // 인앱시에 받는 영수증
            public Req()
            {
                PID = CPID;
            }
        }
        // 결과
        public class Res : ResBase
        {
            public int Coin;        // 차감된 코인
        }
    }

    // 광고 보상
    public class RewardCoin
    {
        public const string CPID = "RewardCoin";

        // 요청
        public class Req : ReqBase
        {
            public int UID;
            /// <summary>
            /// The reward amount comes from the client in the request.
            /// </summary>
            public int Coin;    // 광고 보상 코인
            public Req()
            {
                PID = CPID;
            }
        }

        // 결과
        public class Res : ResBase
        {
            public int Coin;    // 현재 보유한 코인
        }
    }

    // 연속 접속보상
    public class ConnectReward
    {
        public const string CPID = "ConnectReward";


        // 요청
        public class Req : ReqBase
        {
            public int UID;
            public Req()
            {
                PID = CPID;
            }
        }

        // 결과
        public class Res : ResBase
        {
            public long ConnectRewardTime;  // 연속 접속 보상이 가능한 시간
        }
    }

    // 광고제거
    public class NoAds
    {
        public const string CPID = "NoAds";

        // 요청
        public class Req : ReqBase
        {
            public int UID;
            public Req()
            {
                PID = CPID;
            }
        }

        // 결과
        public class Res : ResBase
        {
        }
    }

    // CM 광고 시청
    public class CM
    {
        public const string CPID = "CM";

        // 요청
        public class Req : ReqBase
        {
            public int UID;
            public Req()
            {
                PID = CPID;
            }
        }

        // 결과
        public class Res : ResBase
        {
        }
    }

    /// <summary>
    /// Unlike the other packets, request and result carry free text in Op and Msg.
    /// </summary>
    public class OperatorFunc
    {
        public const string CPID = "OperatorFunc";

        // 요청
        public class Req : ReqBase
        {
            public int UID;
            public string Op;
            public Req()
            {
                PID = CPID;
            }
        }

        // 결과
        public class Res : ResBase
        {
            public string Msg;
        }
    }


}
