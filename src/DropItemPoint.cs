/*
 * Spawns a coin drop object at this point once, on Start, and destroys it when the point is
 * destroyed.
 */
using Util;
using UnityEngine;

public class DropItemPoint : MonoBehaviour
{
    private GameObject DropItem = null;

    void Start()
    {
        CreateDropItem();
    }

    void OnDestroy()
    {
        Destroy(DropItem);
    }

    private void CreateDropItem()
    {
        //만들지 말아야 할 조건 (여기서는 플레이 아이템만...)
        if (GamePlay.Instance == null)
            return;
        // This is checked only at Start, so a point more than 800 units sideways from the player,
        // say 900, never spawns.
        if (Mathf.Abs(GamePlay.Instance.CurPos.x - transform.position.x) > 800f)
            return;

        GameObject dropItem = Client.Instance.LoadDropItemCoin;
        if (dropItem == null) return;

        DropItem = Instantiate(dropItem);
        if (DropItem == null) return;

        DropItem.transform.position = transform.position.XZ();
    }
}
