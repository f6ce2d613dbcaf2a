// 게임 상태
public enum GameState
{
    None,
    Title,
    Lobby,
    Stage,
}

// 접속 서버 (TableServer 0, 1, 2 행)
public enum GameServerType
{
    None,
    Test,
    Main,
}

// 게임 페이지
public enum GamePageID
{
    None,
    Title,
    Lobby,
    Vehicles,
    Achieve,
    Setting,
    Stage,
}

// 소셜 로그인
public enum Platform
{
    Google,
    Apple,
    FaceBook,
}

// UI 소리
public enum UISoundType
{
    Click,
    Open,
}

// ActActor 갱신 방식
public enum ActUpdateMode
{
    Frame,
    Fixed,
}

// 패킷 결과 코드
public enum Result
{
    OK = 0,
    ErrorNetwork,
    Error,
}
