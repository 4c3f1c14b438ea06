/*
 * Reads input every frame and forwards it to GameManager. A press is raycast against 3D colliders
 * through Camera.main and against 2D colliders through the UI camera, and touches feed swipe
 * handling or per-finger callbacks. Two serialized modes choose between per-frame swipe hit
 * reporting and accelerometer polling, and the public toggle methods switch them at run time. The
 * class also exposes the scene cameras and a camera shake. Update uses the Character and
 * GameManager that OnEnable caches.
 */
using UnityEngine;
using System.Collections;
using EscapeGameData;

public class PlayerAction : Singleton<PlayerAction> {
    public BtnManager btnManager;
    public UIManager uiManager;
    public GameManager gameManager;


    [SerializeField]
    tk2dCamera tk2dCamera;

    [SerializeField]
    tk2dCamera bgCamera;

    [SerializeField]
    UICamera uiCamera;

    [SerializeField]
    isUseSwipe スワイプを使うか;

    [SerializeField]
    isUseAccelerate 加速度を取得するか;


    float uiPos_Y;
    float managerPos_Y;

    Vector3 managerPos;

    Character character { get; set; }


    public tk2dCamera Tk2dCamera {
        get { return tk2dCamera; }
    }


    /// <summary>
    /// Gets the bg camera.
    /// </summary>
    /// <value>The bg camera.</value>
    public tk2dCamera BgCamera {
        get { return bgCamera; }
    }


    public UICamera UICamera {
        get { return uiCamera; }
    }


    public bool isPress { get; private set; }


    /// <summary>
    /// プラットフォーム依存記述
    /// </summary>
    public enum isUseSwipe {
        使用する,
        使用しない
    }

    public enum isUseAccelerate {
        取得する,
        取得しない,
    }


    public isUseSwipe p_スワイプを使うか {
        get {
            return スワイプを使うか;
        }
        set {
            スワイプを使うか = value;
        }
    }

    public isUseAccelerate p_加速度は必要か {
        get {
            return 加速度を取得するか;
        }

        set {
            加速度を取得するか = value;
        }
    }


    /// <summary>
    /// カメラのシェイクを行います
    /// </summary>
    public void SmallShakeEffect() {
        // Plays the clip named ShakeEffect on the tk2d camera's legacy Animation component.
        tk2dCamera.animation.Play("ShakeEffect");
    }

    void OnEnable() {
        gameManager = Singleton<GameManager>.Instance;
        character = Singleton<EscapeGame>.Instance.Character;

    }


    bool isCameraSheke = true;



    /// <summary>
    /// Bobs GameManager's object along its local y axis using y = sin(8t) * 0.5, swinging between
    /// -0.5 and 0.5 about every 0.79 seconds while keeping the x and z it had at start. It steps
    /// once per frame while isCameraSheke is true.
    /// </summary>
    public IEnumerator ShakeCamera() {

        managerPos = gameManager.transform.localPosition;

        while (isCameraSheke) {
            managerPos_Y = Mathf.Sin(Time.time * 8f) * 0.5f;
            gameManager.transform.localPosition = new Vector3(managerPos.x, managerPos_Y, managerPos.z);
            yield return null;
        }
    }

    void Update() {

        character.ClassPerUpdate();

        if (Input.GetMouseButtonDown(0)) {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // A press that hits both a 3D and a 2D collider is reported to both handlers, 3D
            // first.
            if (Physics.Raycast(ray, out hit, Mathf.Infinity)) {
               
                Transform obj = hit.transform;
                Debug.Log("3D Hit Name ======="+obj);

                if (gameManager != null) {
                    gameManager.CommonTouchAction(obj);
                }
            }


            // With no UI camera, the method returns here and skips swipe, accelerometer and
            // multi-touch handling for that frame.
            if (uiCamera == null)
               return;


            Vector3 uiMousePos = uiCamera.camera.ScreenToWorldPoint(Input.mousePosition);
            Collider2D ray2 = Physics2D.OverlapPoint(uiMousePos);

            if (ray2) {
                Transform obj = ray2.transform;
                if (gameManager != null) {
                    gameManager.CommonTouchAction2D(obj);
                }

            }
        }




        // Swipe mode reports the object under the pointer on every frame a finger is down, and
        // calls the no-touch handler on every frame none is. Accelerometer polling runs only when
        // swipe mode is off.
        if (スワイプを使うか == PlayerAction.isUseSwipe.使用する) {

            if (Input.touchCount > 0) {
                if (!isPress) {
                    isPress = true;
                }

                GetObjectName();

            } else {

                NothingTapFunction();

            }
        } else if (加速度を取得するか == isUseAccelerate.取得する) {
            gameManager.GetAccelerateInfo();
        }


        // Runs whatever the swipe mode, so in swipe mode a touch reaches both GetObjectName and
        // GetMultiInfo.
        if (Input.touchCount > 0) {
            if (!isPress) {
                isPress = true;
            }
            GetMultiInfo();
        }

    }

    /// <summary>
    /// isPress is cleared only here, and this runs only in swipe mode, so outside swipe mode
    /// isPress stays true after the first touch.
    /// </summary>
    void NothingTapFunction() {
        //初期化チェックはここでは無理なのはどうしようもなし。

        if (isPress) {
            isPress = false;
        }

        if (gameManager != null) {
            gameManager.NothingTapFunction();
        }
    }


    void GetObjectName() {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, Mathf.Infinity)) {
            Transform obj = hit.transform;
            gameManager.GetTouchInfo(obj);
        }
    }


    public int fingerId { get; private set; }
    public TouchPhase[] phase { get; private set; }

    /// <summary>
    /// fingerId is set before dispatch so the two handlers read the current touch's id. Only
    /// touches that end over a 3D collider are reported: fingerId 0 goes to the primary handler, 1
    /// to the secondary, and other ids are ignored.
    /// </summary>
    void GetMultiInfo() {
        foreach (Touch touch in Input.touches) {
            fingerId = touch.fingerId;

            Ray ray = Camera.main.ScreenPointToRay(touch.position);
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit, Mathf.Infinity)) {

                switch (touch.phase) {

                    case TouchPhase.Ended:

                        PrimaryFingerInfo(hit.transform);
                        SecoundryFingerInfo(hit.transform);

                        break;
                }


            }
        }
    }

    void PrimaryFingerInfo(Transform _hit) {
        if (fingerId != 0) {
            return;
        }
        gameManager.GetPrimaryFingerInfo(_hit);



    }

    void SecoundryFingerInfo(Transform _hit) {
        if (fingerId != 1) {
            return;
        }
        gameManager.GetSecoundryFingerInfo(_hit);

    }


    /// <summary>
    /// スワイプを反応させるようにする 
    /// </summary>
    public void SwipeOn() {
        // Accelerometer polling pauses while this mode is set, because Update checks the swipe
        // mode first.
        スワイプを使うか = isUseSwipe.使用する;
        Debug.Log("now swipe switch ========= on");
    }

    /// <summary>
    /// スワイプを反応させない、止める。
    /// </summary>
    public void SwipeOFF() {
        スワイプを使うか = isUseSwipe.使用しない;
        Debug.Log("now swipe switch ========= off");
    }

    public void AccelOn() {

        加速度を取得するか = isUseAccelerate.取得する;
        Debug.Log("now accel switch ========= on");
    }

    public void AccelOFF() {
        加速度を取得するか = isUseAccelerate.取得しない;
        Debug.Log("now accel switch ========= off");
 }

}
