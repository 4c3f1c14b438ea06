/*
 * On release, replaces "BG_" with "Up" in the object name ("BG_Shelf" becomes "UpShelf") and has
 * the room zoom there; optionally the collider is then disabled for the set time.
 */
using UnityEngine;
using EscapeGameData;

[RequireComponent(typeof(BoxCollider))]
public class ZoomPoint : MonoBehaviour {
    [SerializeField]
    SoundSwitch upSound;

    [Space(3f), SerializeField]
    HasCoolTime 一定時間コライダーを切るか;
    [SerializeField,Space(3f)]
    float コライダーを切る時間;


    void OnMouseUp()
    {
        string bgName = transform.name.Replace("BG_","Up");
        Singleton<EscapeGame>.Instance.Room.ZoomAction(bgName,upSound);
        if(一定時間コライダーを切るか==HasCoolTime.切る)
        {
            ColliderOff();        
        }
        
    }

    void ColliderOff()
    {
        this.InVailCollider();
        // Invoke finds ColliderOn by its name string, so that method must keep its name.
        Invoke("ColliderOn", コライダーを切る時間);
    }

    void ColliderOn()
    {
        this.VailCollider();
    }

    enum HasCoolTime
    {
        切らない = 0,
        切る = 1,
    }
}
