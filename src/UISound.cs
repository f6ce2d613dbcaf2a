/*
 * Plays short UI sounds from prefabs under Resources "Sound/UI/". Play(UISoundType) maps Click and
 * Open to prefab names, and other values play nothing. Each clone is kept across scene loads, so a
 * click that changes scene still finishes its sound. Its UISound component destroys it once the
 * AudioSource stops.
 */
using UnityEngine;

public class UISound : MonoBehaviour
{
    // 오디오 컴포넌트
    private AudioSource Audio;

    //==========================================
    // 생성,제거
    //==========================================
    public static void Play(UISoundType type)
    {
        switch (type)
        {
            case UISoundType.Click: Play("Click"); break;
            case UISoundType.Open: Play("Open"); break;
        }
    }

    public static GameObject Play(string name)
    {
        if (string.IsNullOrEmpty(name) == true)
        {
            return null;
        }

        var load = Resources.Load("Sound/UI/" + name) as GameObject;
        if (load == null)
        {
            return null;
        }

        var obj = GameObject.Instantiate(load);
        if (obj == null)
        {
            return null;
        }
        obj.name = "UISound_" + name;
        
        obj.AddComponent<UISound>();    // 제거 처리 (재생이 끝나면)
        DontDestroyOnLoad(obj);

        return obj;
    }

    // 시작
    void Start()
    {
        Audio = GetComponent<AudioSource>();
    }

    // 갱신
    void Update()
    {
        if (Audio != null && Audio.isPlaying == false)
        {
            Destroy(gameObject);
        }
    }
}
