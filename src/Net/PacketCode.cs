namespace Net
{
    // 패킷 코드
    public enum PacketCode
    {
        Connect,    // 접속 (응답 값: 세션 아이디)
        Reconnect,  // 재접속 (값: 세션 아이디, 응답 값: 1 성공, 0 없는 세션)
        Request,    // 요청
        Reply,      // 응답
    }
}
