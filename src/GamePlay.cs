/*
 * Runs one play session. Play creates the object and sets the stage name, then Start builds a
 * random obstacle sequence from the stage prefab, spawns the player's vehicle and sets up the
 * camera. A coroutine lays obstacle rows ahead of the player as it moves along z and ends the
 * stage after the last one. FixedUpdate adds score and tracks CurPos, while LateUpdate drives the
 * camera and spawns rival vehicles. PlayEnd stops the run and shows the end screen, and Continue,
 * which clears CanContinue, removes the laid rows and respawns the vehicle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GamePlay : MonoBehaviour
{
    private static GamePlay _Instance;
    public static GamePlay Instance { get { return _Instance; } }
    /// <summary>
    /// StageName is set right after AddComponent and before Start runs, so StartStage sees it.
    /// </summary>
    public static void Play(string stage)
    {
        _Instance = new GameObject("GamePlay").AddComponent<GamePlay>();
        _Instance.StageName = stage;
    }
    
    /// <summary>
    /// Cleared by PlayEnd and set again by Continue; score only grows while it is true.
    /// </summary>
    private bool Playing = true;
    public bool CanContinue = true;
    public int Coin = 0;
    public float Score = 0;
    
    private CameraControl CameraControl;
  
    //param
    private float MapRange = 3500;
    /// <summary>
    /// Half-width covered by a row: with 1500 and an obstacle Size.x of 100, each row has
    /// (1500/100)*2+1 = 31 copies.
    /// </summary>
    private float MapWidth = 1500;
    //param

    //stage
    public string StageName;
    public bool Clear;
    /// <summary>
    /// Sum of Size.y over every entry in StageObstacles, the stage length along z.
    /// </summary>
    public float StageRange;
    /// <summary>
    /// The ordered obstacle prefabs for the whole stage; PlayObstacles holds the instances now
    /// placed in the scene.
    /// </summary>
    private List<Obstacle> StageObstacles = new List<Obstacle>();
    private List<Obstacle> PlayObstacles = new List<Obstacle>();
    private Coroutine CoroutinePlayObstaclesProc;
    //stage

    //vehicle
    public Vehicle Vehicle;
    public Vector3 CurPos = Vector3.zero;
    public int OtherVehicleCount = 0;
    /// <summary>
    /// The z where the next row goes; it starts at -100 and grows by each row's Size.y.
    /// </summary>
    private float PosEnd = -100;
    /// <summary>
    /// Rival prefab pool; each StartVehicle call adds up to five random picks, so Continue grows
    /// it.
    /// </summary>
    private List<GameObject> OtherVehicleTemp = new List<GameObject>();
    private DelayTime DelayOtherVehicle = new DelayTime();
    private int MaxOtherVehicle = 3;
    //vehicle

    void Start()
    {
        // StartStage runs first, and its coroutine lays the first rows at once using the initial
        // CurPos of zero, before any vehicle exists.
        StartStage();
        StartVehicle();
        StartCamera();
        StartHowToPlay();
    }

    void StartHowToPlay()
    {
        StartCoroutine(ShowHowToPlayProc());
    }

    IEnumerator ShowHowToPlayProc()
    {
        yield return new WaitForSeconds(2f);
        UIStage.ShowHow(true);

        yield return new WaitForSeconds(2f);
        UIStage.ShowHow(false);
    }

    void FixedUpdate()
    {
        float deltatime = Time.fixedDeltaTime;

        UpdateLevel(deltatime);

        if (Vehicle != null)
            CurPos = Vehicle.transform.position;
    }

    void LateUpdate()
    {
        float deltatime = Time.deltaTime;

        UpdateCamera(deltatime);

        UpdateVehicle();
    }

    void Update()
    {
        UpdateKeys();
    }

    // LEVEL
    void UpdateLevel(float deltatime)
    {
        if (Playing == false)
            return;
        if (Vehicle == null)
            return;

        // Score grows with fixed time: a 0.02 s step at LevelScore 50 adds 1.
        Score += deltatime * Vehicle.LevelScore;

        GameCamera.Instance.SetEffectValue(Vehicle.LevelSmooth / Vehicle.MaxLevel);
        // Pitch eases from 1 toward 0.9 as LevelSmooth/MaxLevel rises. Cubing keeps it near 1
        // until late: a ratio of 0.5 gives t 0.125 and a pitch of about 0.996.
        Client.Instance.SoundPitch = Mathf.SmoothStep(1f, 0.9f, Mathf.Pow(Vehicle.LevelSmooth / Vehicle.MaxLevel,3f));
    }

    void UpdateKeys()
    {
    }

    public void Continue()
    {
        if (Playing == true)
            return;
        if (CanContinue == false)
            return;

        // Every placed row is removed, and the coroutine goes on from PosEnd, so the revived run
        // has open road up to PosEnd.
        ClearPlayObstacles();

        Playing = true;
        CanContinue = false;
        StartVehicle();
        CameraResetVehicle();

        UIManager.Instance.Stage.Show(true);
        UIManager.Instance.StageEnd.Show(false);

        // CurPos has not yet been read from the new vehicle, which GenMyVehicle put at the origin,
        // so this moves it to where the run stopped.
        Vehicle.Level = 3;
        Vehicle.transform.position = CurPos;
    }

    /// <summary>
    /// destroy is true for a crash, which resets pitch and effect and pulls the camera back with a
    /// shake. A stage clear passes false.
    /// </summary>
    public void PlayEnd(bool destroy)
    {
        if (Vehicle == null)
            return;

        Playing = false;
        UIManager.Instance.Stage.Show(false);

        if (destroy)
        {
            Client.Instance.SoundPitch = 1f;
            GameCamera.Instance.SetEffectValue(0f);
            CameraDestroyVehicle();
        }

        if(Client.Instance.UserInfo.NoAds == 0)
            Client.Instance.ShowAd();

        UIManager.Instance.StageEnd.Show(true);
    }

    void StartCamera()
    {
        CameraControl = new CameraControl();
        CameraControl.CamFOV = 45f;
        CameraControl.DistSpeed = 20f;
        CameraControl.CamDist = 20f;
        CameraControl.UpdateCamDist();
    }

    void CameraResetVehicle()
    {
        if (CameraControl == null)
            return;

        CameraControl.CamDist = 20f;
        CameraControl.UpdateCamDist();
    }

    void CameraDestroyVehicle()
    {
        if (CameraControl == null)
            return;

        // Distance 100 plus a shake marks the crash; CameraResetVehicle restores 20 on Continue.
        CameraControl.CamDist = 100f;
        CameraControl.Shake(1f, 0.02f, 1f, 0.02f);
    }

    void UpdateCamera(float deltatime)
    {
        if (CameraControl == null)
            return;

        if (Vehicle != null)
        {
            CameraControl.Target = Vehicle.transform.position;
            CameraControl.CamRoll = Vehicle.GetCameraRoll();
        }
        
        CameraControl.UpdateCamera(deltatime);
        GameCamera.Instance.UpdateCamera(CameraControl);
    }

    // STAGE
    void StartStage()
    {
        GameObject prefab = Resources.Load("Sector/" + StageName) as GameObject;
        if (prefab == null)
            return;

        StageDesc stage = prefab.GetComponent<StageDesc>();
        if (stage == null)
            return;

        foreach (SectorGroup group in stage.Groups)
        {
            if (group == null)
                continue;
            if (group.Sectors == null)
                continue;

            //NULL 체크, 섹터 선택
            List<SectorDesc> sectors = new List<SectorDesc>(group.Sectors);
            // Nulls are dropped from a copy, so the prefab's list stays as it is, and an empty
            // group is skipped.
            sectors.RemoveAll(f => f == null);
            if (sectors.Count == 0)
                continue;

            // Each repeat picks one sector at random, so Repeat 3 over [A, B] may give A, A, B.
            for (int r = 0; r < group.Repeat; r++)
            {
                SectorDesc sector = sectors[Random.Range(0, sectors.Count)];

                foreach (ObstacleGroup obstaclegroup in sector.ObstacleGroups)
                {
                    if (obstaclegroup == null)
                        continue;

                    List<Obstacle> obstacles = new List<Obstacle>(obstaclegroup.Obstacles);
                    obstacles.RemoveAll(f => f == null);
                    if (obstacles.Count <= 0)
                        continue;

                    // Stored on the group itself, so every Selector draw in this repeat returns
                    // the same obstacle.
                    obstaclegroup.Selected = obstacles[Random.Range(0, obstacles.Count)];
                }

                // Adds sector.Count obstacles, stopping early when no group has a Selected entry.
                for (int i = 0; i < sector.Count; i++)
                {
                    Obstacle obstacle = GetRandomObstacle(sector);
                    if (obstacle == null)
                        break;

                    StageObstacles.Add(obstacle);
                }
            }
        }

        foreach (Obstacle ob in StageObstacles)
            StageRange += ob.Size.y;

        PreLoadStage();

        // Fog ends at MapRange, the same distance ahead that rows are laid.
        RenderSettings.fogEndDistance = MapRange;
        CoroutinePlayObstaclesProc = StartCoroutine(PlayObstaclesProc());
    }

    /// <summary>
    /// Weighted pick over groups with a Selected entry. With Chances 100 and 50 the total is 150,
    /// and chance 0 to 99 picks the first group while 100 to 149 picks the second. If no group
    /// qualifies the result is null.
    /// </summary>
    Obstacle GetRandomObstacle(SectorDesc sector)
    {
        Obstacle obstacle = null;

        int chance = 0;
        int item = 0;
        foreach (ObstacleGroup group in sector.ObstacleGroups)
        {
            if (group == null)
                continue;
            if (group.Selected == null)
                continue;
            item += group.Chance;
        }
        chance = Random.Range(0, item);

        item = 0;
        foreach (ObstacleGroup group in sector.ObstacleGroups)
        {
            if (group == null)
                continue;
            if (group.Selected == null)
                continue;
            switch (group.Type)
            {
                case ObstacleGroupType.Selector:
                    obstacle = group.Selected;
                    break;
                case ObstacleGroupType.Random:
                    // A Random group draws again on each call from its full Obstacles list.
                    obstacle = group.Obstacles[Random.Range(0, group.Obstacles.Count)];
                    break;
            }
            item += group.Chance;
            if (chance < item)
                break;
        }

        return obstacle;
    }

    /// <summary>
    /// Instantiates and at once destroys one copy of each distinct prefab, so each is used once
    /// before rows are placed.
    /// </summary>
    void PreLoadStage()
    {
        if (StageObstacles == null)
            return;

        List<Obstacle> list = new List<Obstacle>();
        foreach (Obstacle ob in StageObstacles)
        {
            if (list.Contains(ob))
                continue;
            list.Add(ob);
        }
        foreach (Obstacle ob in list)
        {
            DestroyImmediate(Instantiate(ob.gameObject));
        }
    }

    IEnumerator PlayObstaclesProc()
    {
        foreach (Obstacle ob in StageObstacles)
        {
            // Waits while PosEnd is more than MapRange ahead. At CurPos.z 0 with Size.y 100, rows
            // go at z -100, 0, … 3500 with no yield, then it waits.
            while (CurPos.z < PosEnd - MapRange)
                yield return 0;

            // Rows whose far edge lies more than 100 behind the player are destroyed: one at z 0
            // with Size.y 100 goes once CurPos.z passes 200.
            List<Obstacle> remove = PlayObstacles.FindAll(f => f.transform.position.z + f.Size.y + 100 < CurPos.z);
            remove.ForEach(i => { Destroy(i.gameObject); });
            PlayObstacles.RemoveAll(f => remove.Exists(i => i == f));

            Vector3 size = ob.Size;
            // When RandomX is above 0, the row centre is within ±RandomX of the player's x.
            // Otherwise it snaps to a multiple of size.x, so x 130 with size.x 100 gives 100.
            float posx = (ob.RandomX > 0) ? CurPos.x + (Random.Range(-1f, 1f) * ob.RandomX) : Mathf.Round(CurPos.x / size.x) * size.x;

            int count = (int)(MapWidth / size.x) * 2 + 1;
            for (int i = 0; i < count; i++)
            {
                GameObject new_ob = Instantiate(ob.gameObject);
                Obstacle new_obst = new_ob.GetComponent<Obstacle>();
                if (new_obst == null)
                    continue;
                // Copies are spaced size.x apart and centred on posx; with count 31 the offsets
                // run from -15 to +15 widths.
                new_ob.transform.position = new Vector3(posx + (i - (count - 1) * 0.5f) * size.x, 0, PosEnd);

                PlayObstacles.Add(new_obst);
            }

            PosEnd += size.y;
        }
        
        // Reached once the last row is laid, not when the player passes it. It blocks Continue and
        // rival spawns, then ends with PlayEnd(false).
        Clear = true;
        CanContinue = false;
        Vehicle.MoveDir = 0f;

        PlayEnd(false);
    }

    private void ClearPlayObstacles()
    {
        // DestroyImmediate removes the rows at once, before Continue moves the new vehicle.
        foreach (Obstacle ob in PlayObstacles)
            DestroyImmediate(ob.gameObject);

        PlayObstacles.Clear();
    }

    private void StartVehicle()
    {
        GenMyVehicle();

        // Duplicate picks are kept and raise that model's odds among the rivals.
        for (int i = 0; i < 5; i++)
            GetOtherVehicleTemp();
    }

    void UpdateVehicle()
    {
        UpdateOtherVehicles();
    }

    void GenMyVehicle()
    {
        // If the selected id has no table row or prefab, Vehicle is left as it was.
        int id = Client.Instance.UserInfo.SelectVehicleID;
        TableVehicle.Data data = Tables.Instance.TableVehicle.Get(id);
        if (data == null)
            return;

        GameObject Prefab = Resources.Load("Vehicle/" + data.Model) as GameObject;
        if (Prefab == null)
            return;
        
        Vehicle vehicle = Instantiate(Prefab).GetComponent<Vehicle>();

        vehicle.transform.position = Vector3.up * 10f;
        vehicle.My = true;
        this.Vehicle = vehicle;
    }

    void UpdateOtherVehicles()
    {
        if (Clear)
            return;
        // Rivals lower the count when they are removed, so at most MaxOtherVehicle run at once.
        if (OtherVehicleCount >= MaxOtherVehicle)
            return;
        if (!DelayOtherVehicle.Next())
            return;

        GenOtherVehicle();
        DelayOtherVehicle.Delay(Random.value * 10);
    }

    void GetOtherVehicleTemp()
    {
        int count = Tables.Instance.TableVehicle.Values.Count;
        TableVehicle.Data data = Tables.Instance.TableVehicle.GetIndex(Random.Range(0,count));
        if (data == null)
            return;

        GameObject Prefab = Resources.Load("Vehicle/" + data.Model) as GameObject;
        if (Prefab == null)
            return;

        OtherVehicleTemp.Add(Prefab);
    }

    void GenOtherVehicle()
    {
        GameObject Prefab = OtherVehicleTemp[Random.Range(0, OtherVehicleTemp.Count)];
        if (Prefab == null)
            return;

        Vehicle vehicle = Instantiate(Prefab).GetComponent<Vehicle>();

        // Rivals appear 30 units behind the player and 20 to 70 units to a random side;
        // Random.value 0.5 puts one 45 units away.
        vehicle.transform.position = CurPos + 
            Vector3.right *(Random.value > 0.5f ? -1 : 1) * (Random.value * 50 + 20) + 
            Vector3.forward * -30f;
        vehicle.My = false;
        // One level above the player, or 3 when there is no player vehicle.
        vehicle.Level = (this.Vehicle != null) ? this.Vehicle.Level + 1: 3;

        OtherVehicleCount++;
    }
}
