/*
 * Spawns background music from prefabs under Resources "Sound/BGM/". Play clones a prefab, tags
 * the clone with a BGMSound component and keeps it across scene loads. It does not stop music that
 * is already playing. StopAll finds every tagged clone and destroys it, and nothing else here
 * removes one.
 */
using UnityEngine;

public class BGMSound : MonoBehaviour
{
    //==========================================
    // 생성,제거
    //==========================================
    public static GameObject Play(string name)
    {
        if (string.IsNullOrEmpty(name) == true)
        {
            return null;
        }

        var load = Resources.Load("Sound/BGM/" + name) as GameObject;
        if (load == null)
        {
            return null;
        }

        var obj = GameObject.Instantiate(load);
        if (obj == null)
        {
            return null;
        }
        obj.name = "BGMSound_" + name;

        obj.AddComponent<BGMSound>();
        DontDestroyOnLoad(obj);

        return obj;
    }

    // 모두 제거
    public static void StopAll()
    {
        var sounds = FindObjectsOfType<BGMSound>();
        foreach(var v in sounds)
        {
            Destroy(v.gameObject);
        }
    }
}
