// 설정 (Config.cfg 에 JSON 으로 저장)
public class Config
{
    public int Sound = 1;       // 1 켜짐, 0 꺼짐
}
