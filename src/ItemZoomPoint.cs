/*
 * On release, strips "BG_" from the object name ("BG_Desk" becomes "Desk"), has the room zoom to
 * that item, and records this object as tapped.
 */
using UnityEngine;
using EscapeGameData;


[RequireComponent(typeof(BoxCollider))]
public class ItemZoomPoint : MonoBehaviour {
    [SerializeField]
    SoundSwitch upSound;


    void OnMouseUp()
    {
        string bgName = transform.name.Replace("BG_", string.Empty);
        Singleton<EscapeGame>.Instance.Room.ZoomItemAction(bgName, upSound);
        if (!Singleton<EscapeGame>.Instance.IsNull()) Singleton<EscapeGame>.Instance.ItemManager.TapItemBgObject = transform.gameObject;
    }

}
