/*
 * Extension methods for placing and rotating objects in local space. Each setter builds a new
 * local position or rotation, overwriting one or two axes and keeping the rest, while SetX and
 * SetY rewrite a Vector3 variable through ref.
 */
using UnityEngine;



public static class TransformExtention
{
    //ｶﾒﾗの位置にGameObjectを移動させる拡張メソッド
    public static void MoveToCameraPos( this GameObject _this, Vector3 _pos )
    {
        // Offsets x by 3.2 and y by 4.8 from the given position and keeps the object's own z, so
        // (0, 0, 5) becomes (3.2, 4.8, current z).
        _this.transform.localPosition = new Vector3(_pos.x + 3.2f, _pos.y + 4.8f, _this.transform.localPosition.z);
    }
    
    //z軸方向を回転させる
    public static void SetEulerAngle_Z<T>( this T _this, float _angle) where T : MonoBehaviour
    {
        _this.transform.localRotation = Quaternion.Euler(0f, 0f, _angle);
    }

    //x座標を設定する
    public static void SetX( this ref Vector3 _this, float x )
    {
        // Takes the vector by ref, so the caller must pass a variable or field rather than a
        // property, and that variable itself changes.
        _this = new Vector3(x, _this.y, _this.z);
    }

    //y座標を設定する
    public static void SetY( this ref Vector3 _this, float y )
    {
        _this = new Vector3( _this.x, y, _this.z);
    }

    public static Vector3 GetPos(this SpriteRenderer _this)
    {
        return _this.transform.localPosition;
    }

    public static void SetYPos(this SpriteRenderer _this, float _yPos)
    {
        _this.transform.localPosition = new Vector3( _this.transform.localPosition.x, _yPos, _this.transform.localPosition.z);
    }

    public static void SetXPos(this SpriteRenderer _this, float _xPos)
    {
        _this.transform.localPosition = new Vector3( _xPos, _this.transform.localPosition.y, _this.transform.localPosition.z);
    }

    //GameObjectのy方向を変更する
    public static void SetYPos( this GameObject _this, float _yPos )
    {
        _this.transform.localPosition = new Vector3( _this.transform.localPosition.x, _yPos, _this.transform.localPosition.z);
    }

    //GameObjectのx方向を変更する
    public static void SetXPos(this GameObject _this, float _xPos)
    {
        Vector3 pos = _this.transform.localPosition;
        _this.transform.localPosition = new Vector3(_xPos, pos.y, pos.z);
    }

    public static void SetXPos<T>(this T _this, float _xPos) where T : MonoBehaviour
    {
        Vector3 pos = _this.transform.localPosition;
        _this.transform.localPosition = new Vector3( _xPos, pos.y, pos.z );
    }

    public static void SetPos<T>(this T _this, Vector3 _Pos) where T : MonoBehaviour
    {
        _this.transform.localPosition = _Pos;
    }

    public static void PosZero( this GameObject _this )
    {
        _this.transform.localPosition = Vector3.zero;
    }

    public static Vector3 ScreenPos( this Transform _this, Camera camera)
    {
        // Uses the world position, unlike the local setters here.
        return camera.WorldToScreenPoint(_this.position);
    }

    public static void SetLightPos(this Light _light, Vector3 _pos)
    {
        // Clamps x into 0.5–5.9 and y into 2–7 and fixes z at −1.2, so (10, 1) becomes (5.9, 2.0,
        // −1.2).
        var x = Mathf.Clamp(_pos.x, 0.5f, 5.9f);
        var y = Mathf.Clamp(_pos.y, 2.0f, 7.0f);

        _light.transform.localPosition = new Vector3( x, y, -1.2f );
    }
}
