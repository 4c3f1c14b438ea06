/*
 * On press, strips "Serif_" from the object name and asks the game manager for that point's
 * dialogue.
 */
using UnityEngine;


[RequireComponent(typeof(BoxCollider))]
public class SerifPoint : MonoBehaviour {


    void OnMouseDown()
    {
        string originName = transform.name.Replace("Serif_", string.Empty);
        Singleton<EscapeGameData.EscapeGame>.Instance.GameManager.RoomPointSerif(originName);
    }
}
