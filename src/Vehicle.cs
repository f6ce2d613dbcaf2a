/*
 * Drives one car, either the player's (My) or a computer-controlled one. Each physics step, a
 * level between 0 and 5 decays, and its whole-number tier sets the speed of the Rigidbody velocity
 * along with a smoothed steering input. Other cars pick random steering every half second and
 * remove themselves when far from GamePlay.Instance.CurPos. Touching a DropItem raises the level,
 * and touching anything else destroys the car.
 */
using UnityEngine;

public class Vehicle : MonoBehaviour
{
    private Rigidbody Rigid;
    private Animator Anim;

    public bool My = false;
    private bool Removed = false;
    public float MoveDir = 0;
    private float MoveSide;
    private float MoveRoll;
    
    //==========================================
    // 레벨
    //==========================================
    private float _Level = 1;
    public float _LevelSmooth = 1;
    /// <summary>
    /// Clamped to 0..MaxLevel, so pickups cannot push it above 5 and decay stops at 0.
    /// </summary>
    public float Level { get { return _Level; } set { _Level = Mathf.Clamp(value, 0, MaxLevel); } }
    public float LevelSmooth { get { return _LevelSmooth; } set { _LevelSmooth = value; } }

    public int MaxLevel { get { return 5; } }
    public float LevelSmoothSpeed { get { return 3; } }
    /// <summary>
    /// Uses the rounded level: Level 2.6 gives 3 / 5 = 0.6 for the animator's Boost.
    /// </summary>
    public float LevelBoost { get { return Mathf.Round(Level) / MaxLevel; } }

    public float LevelScore
    {
        get
        {
            // CeilToInt picks the tier, so Level 2.3 is tier 3. At Level 0 the tier is 0, which
            // falls to the default below, the same as tier 1.
            switch (Mathf.CeilToInt(Level))
            {
                case 1: return 1;
                case 2: return 2;
                case 3: return 4;
                case 4: return 8;
                case 5: return 16;
            }
            return 1;
        }
    }

    public float LevelSpeed
    {
        get
        {
            switch (Mathf.CeilToInt(Level))
            {
                case 1: return 10;
                case 2: return 12;
                case 3: return 14;
                case 4: return 16;
                case 5: return 18;
            }
            return 10;
        }
    }

    public float LevelDownSpeed
    {
        get
        {
            switch (Mathf.CeilToInt(Level))
            {
                case 1: return 4;
                case 2: return 7;
                case 3: return 10;
                case 4: return 15;
                case 5: return 20;
            }
            return 4;
        }
    }
    
    //==========================================
    // 속도 및 움직임 설정
    //==========================================
    private float MoveDirTime = 0.8f;
    private float MoveRollTime = 5;
    private float MoveRollSkyRot = 5;
    private float Speed = 100;
    private float SpeedSide = 0.3f;

    //==========================================
    // 시작
    //==========================================
    private void Awake()
    {
        Rigid = GetComponent<Rigidbody>();
        Anim = GetComponent<Animator>();
    }

    private void Start()
    {
        var wind = Util.ObjectFunc.GetGameObjectInGameObject(gameObject, "RollWind");
        if (wind != null)
        {
            wind.SetActive(My);
        }
    }

    //==========================================
    // 튜닝
    //==========================================
    // 상대 차량 방향 갱신 시간
    private TimeUpdate OtherVehicleDir = new TimeUpdate();
    
    //==========================================
    // 갱신
    //==========================================
    private void FixedUpdate()
    {
        var deltatime = Time.fixedDeltaTime;

        UpdateLevel(deltatime);
        UpdateVehicle(deltatime);
        UpdateOtherVehicle();
    }

    // 레벨 갱신
    private void UpdateLevel(float deltatime)
    {
        // Higher tiers decay faster: at tier 5 with a 0.02 s step, the level drops by 0.02 * 0.01
        // * 20 = 0.004 per step.
        Level -= deltatime * 0.01f * LevelDownSpeed;
        LevelSmooth = Mathf.MoveTowards(LevelSmooth, Level, deltatime * LevelSmoothSpeed);
    }

    // 차량 갱신
    private void UpdateVehicle(float deltatime)
    {
        // MoveSide, which sets sideways speed, follows MoveDir slowly, while MoveRoll, used for
        // animation and camera roll, follows it faster.
        MoveSide = Mathf.Lerp(MoveSide, MoveDir, deltatime * MoveDirTime);
        MoveRoll = Mathf.Lerp(MoveRoll, MoveDir, deltatime * MoveRollTime);
        // Example at tier 1: forward speed is 100 * 10 = 1000, and full steering adds 0.3 * 1000 =
        // 300 sideways. The vertical component is set to zero every step.
        Rigid.velocity = (Vector3.forward + Vector3.right * SpeedSide * MoveSide) * Speed * LevelSpeed;

        if (Anim != null)
        {
            Anim.SetFloat("Roll", MoveRoll);
            Anim.SetFloat("Boost", LevelBoost);
        }
    }

    // 상대 차량 갱신
    private void UpdateOtherVehicle()
    {
        if (My == true)
        {
            return;
        }

        // 방향 갱신
        OtherVehicleDir.Update(0.5f, () =>
        {
            // The integer overload excludes the upper bound, so MoveDir becomes -1, 0 or 1.
            MoveDir = Random.Range(-1, 2);
        });
        
        // 타겟과 거리 판단
        var curPos = GamePlay.Instance.CurPos;
        var dt = Vector3.Distance(transform.position, curPos);
        // Destroy takes effect only at the end of the frame, so Removed stops a later pass here or
        // DestroyVehicle from lowering the count a second time.
        if (dt > 1000 && Removed == false)
        {
            Removed = true;
            Destroy(gameObject);
            GamePlay.Instance.OtherVehicleCount--;
        }
    }
    
    //==========================================
    // 기타
    //==========================================
    public float GetCameraRoll()
    {
        // For MoveRoll between -1 and 1, the result lies between -5 and 5, opposite in sign to the
        // steering.
        return -MoveRoll * MoveRollSkyRot;
    }

    //==========================================
    // 충돌 처리
    //==========================================
    private void OnCollisionEnter(Collision col)
    {
        VehicleCollision(col.collider);
    }

    private void OnTriggerEnter(Collider col)
    {
        VehicleCollision(col);
    }

    //==========================================
    // 기타
    //==========================================
    public void SetKinematic(bool kinematic)
    {
        Rigid.isKinematic = kinematic;
    }

    // 충돌
    public void VehicleCollision(Collider col)
    {
        if (col == null)
        {
            return;
        }
        
        // Both trigger and solid contacts come here, and any collider without a DropItem counts as
        // a crash.
        var dropitem = col.gameObject.GetComponent<DropItem>();
        if( dropitem != null)
        {
            GetDropItem(dropitem, col);
        }
        else
        {
            DestroyVehicle();
        }
    }

    // 아이템 취득
    private void GetDropItem(DropItem item, Collider col)
    {
        if (col == null)
        {
            return;
        }

        switch (item.ID)
        {
            // Pickups round the level up first: Level 2.3 with item 1 becomes 4, and the setter
            // clamps anything above 5.
            case 1: Level = Mathf.Ceil(Level) + 1; break;
            case 2: Level = Mathf.Ceil(Level) + 2; break;
        }

        if ( My == true )
        {
            GamePlay.Instance.Coin++;
            BattleSound.Play("GetItem", gameObject);
        }

        ShowCoinEffectVehicle();

        // The item is destroyed whichever car took it; only the player's car earns a coin and a
        // sound.
        Destroy(col.gameObject);
    }

    // 차량 코인 획득 이펙트 표시
    private void ShowCoinEffectVehicle()
    {
        if (Client.Instance.LoadEffectDestroy == null)
        {
            return;
        }

        var obj = Client.Instance.LoadEffectItemCoin;
        if (obj == null)
        {
            return;
        }

        var effect = Instantiate(obj).GetComponent<Effect>();
        if (effect == null)
        {
            return;
        }

        effect.Target = gameObject;
    }

    // 차량 파괴
    private void DestroyVehicle()
    {
        ShowDestroyEffect();

        if (My == true)
        {
            // The sound is placed at the wreck's position rather than following the car, which is
            // destroyed below.
            BattleSound.Play("Explosion", transform.position);
            GamePlay.Instance.PlayEnd(true);
        }
        else if (Removed == false)
        {
            Removed = true;
            GamePlay.Instance.OtherVehicleCount--;
        }

        Destroy(gameObject);
    }

    // 파괴 이펙트 표시
    private void ShowDestroyEffect()
    {
        if (Client.Instance.LoadEffectDestroy == null)
        {
            return;
        }

        var obj = Instantiate(Client.Instance.LoadEffectDestroy);
        if (obj == null)
        {
            return;
        }
        obj.transform.position = transform.position;
    }
}
