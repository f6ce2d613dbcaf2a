/*
 * Process-wide speed state that writes Time.timeScale on each property change. Pause forces 0,
 * CutScene forces 1, and otherwise SpeedValue applies, with Pause taking precedence over CutScene.
 */
using UnityEngine;
using Util;

public class GameSpeed
{
    public static GameSpeed Instance { get { return Singleton<GameSpeed>.Instance; } }

    bool _Pause = false;
    bool _CutScene = false;
    /// <summary>
    /// Writing this field directly skips UpdateSpeed; only the SpeedValue property applies it.
    /// </summary>
    public float _SpeedValue = 1f;
    public float Speed
    {
        get
        {
            if (Pause)
                return 0f;
            if (CutScene)
                return 1f;
            return SpeedValue;
        }
    }

    public float SpeedValue
    {
        get { return _SpeedValue; }
        set
        {
            _SpeedValue = value;
            UpdateSpeed();
        }
    }

    public bool Pause
    {
        get { return _Pause; }
        set
        {
            _Pause = value;
            UpdateSpeed();
        }
    }

    public bool CutScene
    {        
        get { return _CutScene; }
        set
        {
            _CutScene = value;
            UpdateSpeed();
        }
    }

    /// <summary>
    /// Sets the fields directly and applies timeScale once, which gives 1.
    /// </summary>
    public void SetDefault()
    {
        _SpeedValue = 1f;
        _Pause = false;
        _CutScene = false;

        UpdateSpeed();
    }

    private void UpdateSpeed()
    {
        Time.timeScale = Speed;
    }
}
