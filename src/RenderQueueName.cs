/// <summary>
/// Named Unity render queue values, where lower values draw first; Tracks and GroundLines share
/// 1200, with Routes and IndicatorRings right after.
/// </summary>
public class RenderQueueName
{
    public const int Background = 1000;
    public const int ParallaxLayers = 1100;
    public const int GroundLines = 1200;
    public const int Tracks = 1200;
    public const int Routes = 1201;
    public const int IndicatorRings = 1202;
    public const int Geometry = 2000;
    public const int Transparent = 3000;
    public const int ScreenLines = 3100;
    public const int Overlay = 4000;
}
