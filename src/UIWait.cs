/*
 * Hides the child named Box when the screen starts and shows it again three seconds later; if Box
 * is missing, nothing changes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Util;

public class UIWait : MonoBehaviour
{
    // Use this for initialization
    IEnumerator Start()
    {
        GameObject box = ObjectFunc.GetGameObjectInGameObject(gameObject, "Box");
        if (box != null)
        {
            box.SetActive(false);
        }

        yield return new WaitForSeconds(3.0f);

        if (box != null)
        {
            box.SetActive(true);
        }

    }
}
