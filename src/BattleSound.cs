/*
 * Plays one-shot battle sounds from prefabs under Resources "Sound/Battle/". Every Play overload
 * ends in the three-argument one, which places the clone and attaches a BattleSound. Each frame,
 * that component moves the clone onto an optional target and destroys it once its AudioSource
 * stops. Unlike the BGM and UI sounds, these clones are not kept across scene loads.
 */
using UnityEngine;

public class BattleSound : MonoBehaviour
{
    // 따라다닐 대상
    [HideInInspector]
    public GameObject Target = null;

    // 오디오 컴포넌트
    private AudioSource Audio;

    //==========================================
    // 생성,제거
    //==========================================
    public static GameObject Play(string name, Vector3 pos, GameObject target)
    {
        if (string.IsNullOrEmpty(name) == true)
        {
            return null;
        }

        var load = Resources.Load("Sound/Battle/" + name) as GameObject;
        if (load == null)
        {
            return null;
        }

        var obj = GameObject.Instantiate(load);
        if (obj == null)
        {
            return null;
        }
        obj.name = "BattleSound_" + name;
        obj.transform.position = pos;

        var com = obj.AddComponent<BattleSound>();    // 제거 처리 (재생이 끝나면)
        com.Target = target;

        return obj;
    }

    public static GameObject Play(string name, GameObject target)
    {
        if (target == null)
        {
            return null;
        }

        // The start position is the target's position at the moment of the call; after that,
        // Update keeps the sound on the target.
        return Play(name, target.transform.position, target);
    }

    public static GameObject Play(string name, Vector3 pos)
    {
        return Play(name, pos, null);
    }

    // 시작
    void Start()
    {
        Audio = GetComponent<AudioSource>();
    }

    // 갱신
    void Update()
    {
        // A destroyed target compares equal to null in Unity, so the sound then stays where the
        // target was last seen.
        if (Target != null)
        {
            transform.position = Target.transform.position;
        }

        if (Audio != null && Audio.isPlaying == false)
        {
            Destroy(gameObject);
        }
    }
}
