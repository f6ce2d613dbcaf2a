using UnityEngine;
using Util;

public class StageBack : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // Follows the camera on the ground plane only, so the backdrop always stays around the
        // view.
        transform.position = GameCamera.Instance.transform.position.XZ();
    }
}
