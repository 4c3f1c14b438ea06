/*
 * Extension methods that switch Unity objects and sprites between drawn, hidden, greyed-out,
 * non-clickable and inactive states, plus helpers that rewrite sprite, label, material and Color
 * values. Each method is a standalone wrapper. The enable, show and collider groups flip the
 * enabled flag of the renderer, the 3D collider and the 2D collider on the same GameObject, the
 * SetActive and ActiveSelf groups act on the whole GameObject, and the color group edits or
 * replaces a color. No state is kept between calls, so the last call decides the result: for a
 * tk2dSprite, Invaild followed by SetColor(0.5f) leaves it grey, half faded, with colliders off.
 */
using UnityEngine;

/// <summary>
/// Most receivers are components whose renderer, collider and collider2D shortcut properties return
/// the component of that type on the same GameObject, or null when none is attached. Comparisons
/// with null use Unity's overloaded equality, so a destroyed component also counts as missing and
/// is skipped.
/// </summary>
public static class ActiveExtention
{
    /// <summary>
    /// Turns the object back on in three respects at once: drawn, hit by 3D physics and hit by 2D
    /// physics. Any part that is not attached is skipped, so an object with only a SpriteRenderer
    /// and a BoxCollider2D gets just those two enabled. The GameObject's own active flag is not
    /// touched, so an inactive object stays inactive.
    /// </summary>
    public static void Enable(this GameObject _this)
    {
        if (_this.renderer != null)
        {
            _this.renderer.enabled = true;
        }

        if (_this.collider != null)
        {
            _this.collider.enabled = true;
        }

        if (_this.collider2D != null)
        {
            _this.collider2D.enabled = true;
        }
    }


    /// <summary>
    /// Mirror of Enable: the object stays active and keeps running its scripts, but is no longer
    /// drawn and its colliders no longer receive hits or raycasts.
    /// </summary>
    public static void Disable(this GameObject _this)
    {
        if (_this.renderer != null)
        {
            _this.renderer.enabled = false;
        }

        if (_this.collider != null)
        {
            _this.collider.enabled = false;
        }

        if (_this.collider2D != null)
        {
            _this.collider2D.enabled = false;
        }
    }
    

    /// <summary>
    /// Transform is a component on the same GameObject, so this gives exactly the same result as
    /// the GameObject overload.
    /// </summary>
    public static void Enable(this Transform _this)
    {
        if (_this.renderer != null)
        {
            _this.renderer.enabled = true;
        }

        if (_this.collider != null)
        {
            _this.collider.enabled = true;
        }

        if (_this.collider2D != null)
        {
            _this.collider2D.enabled = true;
        }
    }

    public static void Disable(this Transform _this)
    {
        if (_this.renderer != null)
        {
            _this.renderer.enabled = false;
        }

        if (_this.collider != null)
        {
            _this.collider.enabled = false;
        }

        if (_this.collider2D != null)
        {
            _this.collider2D.enabled = false;
        }
    }

    /// <summary>
    /// True only when a renderer is attached and enabled; a missing renderer gives false, not an
    /// exception. activeSelf is not consulted, so an inactive object whose renderer is still
    /// enabled returns true.
    /// </summary>
    public static bool isRenderer(this GameObject _this)
    {
        if (_this.renderer != null && _this.renderer.enabled)
            return true;
        else
            return false;
    }

    public static bool isRenderer(this Transform _this)
    {
        if (_this.renderer != null && _this.renderer.enabled)
            return true;
        else
            return false;
    }

	public static bool isRenderer(this tk2dSprite _this)
	{
		if (_this.renderer != null && _this.renderer.enabled)
			return true;
		else
			return false;
	}

	/// <summary>
	/// SpriteRenderer is itself a Renderer, so this reads the enabled flag of the renderer on the
	/// same object. The receiver is not null-checked and must be a live component, or the call
	/// throws.
	/// </summary>
	public static bool IsShow(this SpriteRenderer _this)
	{
		return _this.renderer.enabled;
	}
	
	/// <summary>
	/// Same result as IsShow; both names read the same flag.
	/// </summary>
	public static bool isEnable(this SpriteRenderer _this)
	{
		return _this.renderer.enabled;
	}
	
	/// <summary>
	/// For a UISprite the result is the widget component's own enabled flag, which is the flag that
	/// Enable, Disable, Show and Hide for UISprite write.
	/// </summary>
	public static bool isRenderer(this UISprite _this)
    {
		
		return _this.enabled;
    }

    /// <summary>
    /// activeSelf is only the object's own flag. It stays true when a parent is inactive, so true
    /// does not mean the sprite is on screen.
    /// </summary>
    public static bool ActiveSelf(this tk2dSprite _this)
    {
        return _this.gameObject.activeSelf;
    }

    public static bool ActiveSelf(this UISprite _this)
    {
        return _this.gameObject.activeSelf;
    }

    public static bool ActiveSelf(this UI2DSprite _this)
    {
        return _this.gameObject.activeSelf;
    }

    public static bool ActiveSelf(this UILabel _this)
    {
        return _this.gameObject.activeSelf;
    }

    public static bool ActiveSelf(this UIPanel _this)
    {
        return _this.gameObject.activeSelf;
    }
	
	public static bool ActiveSelf(this SpriteRenderer _this)
	{
		return _this.gameObject.activeSelf;
	}

    
	public static bool ActiveSelf(this Light _this)
	{
		return _this.gameObject.activeSelf;
	}
    

    /// <summary>
    /// Generic fallback for any MonoBehaviour. For types that also have their own overload, both
    /// match exactly and C# prefers the non-generic one. SpriteRenderer and Light need their own
    /// overloads because they are not MonoBehaviours.
    /// </summary>
    public static bool ActiveSelf<T>(this T _this) where T : MonoBehaviour
    {
        return _this.gameObject.activeSelf;
    }

    /// <summary>
    /// Unlike the other methods here, this checks the receiver itself. Calling it on a collider2D
    /// lookup that returned null does nothing instead of throwing.
    /// </summary>
    public static void Enable(this Collider2D _this)
    {
        if (_this != null)
            _this.enabled = true;
    }

    public static void Disable(this Collider2D _this)
    {
        if (_this != null)
            _this.enabled = false;
    }
	

    /// <summary>
    /// Deactivates or reactivates the whole GameObject, which also stops its scripts and children.
    /// Disable, by contrast, only switches the renderer and colliders off. Where a dedicated
    /// overload exists for the argument type, C# picks that one over this generic version.
    /// </summary>
    public static void SetActive<T>(this T _this, bool active) where T : MonoBehaviour
    {
        _this.gameObject.SetActive(active);
    }

    /// <summary>
    /// Transform, SpriteRenderer and Light are not MonoBehaviours, so they cannot bind to the
    /// generic version and need these overloads.
    /// </summary>
    public static void SetActive(this Transform _this, bool active)
    {
        _this.gameObject.SetActive(active);
    }

    public static void SetActive(this SpriteRenderer _this, bool active)
    {
        _this.gameObject.SetActive(active);
    }

    public static void SetActive(this UI2DSprite _this, bool active)
    {
        _this.gameObject.SetActive(active);
    }

	public static void SetActive(this Light _this, bool active)
	{
		_this.gameObject.SetActive(active);
	}
	

	public static void SetActive(this tk2dSprite _this, bool arg_flag)
	{
		_this.gameObject.SetActive(arg_flag);
	}

	public static void SetActive(this UISprite _this, bool arg_flag)
    {
        _this.gameObject.SetActive(arg_flag);
    }

	public static void SetActive(this UILabel _this, bool arg_flag)
	{
		_this.gameObject.SetActive(arg_flag);
	}
	
	public static void SetActive(this UIPanel _this, bool arg_flag)
	{
		_this.gameObject.SetActive(arg_flag);
	}

    public static void SetActive(this tk2dSpriteAnimator _this, bool arg_flag)
    {
        _this.gameObject.SetActive(arg_flag);
    }

    #region tk2d Sprite Extention

    /// <summary>
    /// Same three-part switch as the GameObject version, reached through the tk2dSprite component.
    /// </summary>
    public static void Enable(this tk2dSprite _this)
    {
        if (_this.renderer != null)
        {
            _this.renderer.enabled = true;
        }

        if (_this.collider != null)
        {
            _this.collider.enabled = true;
        }

        if (_this.collider2D != null)
        {
            _this.collider2D.enabled = true;
        }
    }


	public static void Disable(this tk2dSprite _this)
    {
        if (_this.renderer != null)
        {
            _this.renderer.enabled = false;
        }

        if (_this.collider != null)
        {
            _this.collider.enabled = false;
        }

        if (_this.collider2D != null)
        {
            _this.collider2D.enabled = false;
        }
    }
	
#endregion
    
	#region tk2d clipped Sprite Extention
	
	/// <summary>
	/// The renderer is left alone: the sprite stays drawn, is tinted white and gets its colliders
	/// back. Assigning Color.white also resets alpha to 1, so a sprite faded earlier becomes fully
	/// opaque.
	/// </summary>
	public static void Enable(this tk2dClippedSprite _this)
    {
		_this.color = Color.white;
		
        if (_this.collider != null)
        {
            _this.collider.enabled = true;
        }

        if (_this.collider2D != null)
        {
            _this.collider2D.enabled = true;
        }
	}
	
	/// <summary>
	/// Greyed-out state: the sprite stays visible with a Color.gray tint (0.5, 0.5, 0.5, alpha 1)
	/// and cannot be clicked because its colliders are off.
	/// </summary>
	public static void Disable(this tk2dClippedSprite _this)
    {
		_this.color = Color.gray;
		
        if (_this.collider != null)
        {
            _this.collider.enabled = false;
        }

        if (_this.collider2D != null)
        {
            _this.collider2D.enabled = false;
        }
    }

    #endregion

    #region NGUI Sprite Extention

	
	/// <summary>
	/// Toggles the widget's own enabled flag in place of a renderer, then both collider types.
	/// </summary>
	public static void Enable(this UISprite _this)
	{
		
		_this.enabled = true;
		
	    if (_this.collider != null)
	    {
	        _this.collider.enabled = true;
	    }
	
	    if (_this.collider2D != null)
	    {
	        _this.collider2D.enabled = true;
	    }
	}
	
	public static void Disable(this UISprite _this)
	{
		_this.enabled = false;
		
	    if (_this.collider != null)
	    {
	        _this.collider.enabled = false;
	    }
	
	    if (_this.collider2D != null)
	    {
	        _this.collider2D.enabled = false;
	    }
	}

    #endregion

    #region Extention by Renderer
	
	/// <summary>
	/// Show and Hide change drawing only. Colliders keep their state, so a hidden object can still
	/// be hit unless InVailCollider or Disable is also called.
	/// </summary>
	public static void Show(this GameObject _this)
    {
        if (_this.renderer != null)
        {
            _this.renderer.enabled = true;
        }
		
    }
	
	public static void Hide(this GameObject _this)
    {
        if (_this.renderer != null)
        {
            _this.renderer.enabled = false;
        }
    }

    /// <summary>
    /// Goes through gameObject.renderer, which is the same component that _this.renderer returns.
    /// </summary>
    public static void Show(this Transform _this)
    {
        if (_this.gameObject.renderer != null)
        {
            _this.gameObject.renderer.enabled = true;
        }
    }

    public static void Hide(this Transform _this)
    {
        if (_this.gameObject.renderer != null)
        {
            _this.gameObject.renderer.enabled = false;
        }
    }

    public static void Show(this tk2dSprite _this)
    {
        if (_this.renderer != null)
        {
            _this.renderer.enabled = true;
        }

    }

    public static void Hide(this tk2dSprite _this)
    {
        if (_this.renderer != null)
        {
            _this.renderer.enabled = false;
        }
    }
	

    /// <summary>
    /// No null check, unlike the GameObject and tk2dSprite versions, so the receiver must exist.
    /// </summary>
    public static void Show(this SpriteRenderer _this)
    {
        _this.renderer.enabled = true;
    }

    public static void Hide(this SpriteRenderer _this)
    {
        _this.renderer.enabled = false;
    }
	
	 /// <summary>
	 /// For UISprite, Show and Enable write the same flag; only Enable also touches the colliders.
	 /// </summary>
	 public static void Show(this UISprite _this)
    {

        _this.enabled = true;
    }

    public static void Hide(this UISprite _this)
    {
		_this.enabled = false;
    }
    #endregion

    #region Extention by Collider

    /// <summary>
    /// Collider-only switch: input comes back on while drawing and color stay as they are. Each
    /// missing collider type is skipped, so an object with neither collider is left unchanged.
    /// </summary>
    public static void VailCollider(this Transform _this)
    {
        if (_this.collider != null)
        {
            _this.collider.enabled = true;
        }

        if (_this.collider2D != null)
        {
            _this.collider2D.enabled = true;
        }
    }
	public static void VailCollider(this GameObject _this)
    {
        if (_this.collider != null)
        {
            _this.collider.enabled = true;
        }

        if (_this.collider2D != null)
        {
            _this.collider2D.enabled = true;
        }
    }
	
	public static void VailCollider(this tk2dSprite _this)
	{
		  if (_this.collider != null)
        {
            _this.collider.enabled = true;
        }

        if (_this.collider2D != null)
        {
            _this.collider2D.enabled = true;
        }
	}
	
    public static void VailCollider(this UISprite _this)
    {
        if (_this.collider != null)
        {
            _this.collider.enabled = true;
        }

        if (_this.collider2D != null)
        {
            _this.collider2D.enabled = true;
        }
    }

    public static void VailCollider(this UI2DSprite _this)
    {
        if (_this.collider != null)
        {
            _this.collider.enabled = true;
        }

        if (_this.collider2D != null)
        {
            _this.collider2D.enabled = true;
        }
    }

    public static void VailCollider(this UIInput _this)
    {
        if (_this.collider != null)
        {
            _this.collider.enabled = true;
        }

        if (_this.collider2D != null)
        {
            _this.collider2D.enabled = true;
        }
    }
	
	public static void VailCollider(this SpriteRenderer _this)
    {
        if (_this.collider != null)
        {
            _this.collider.enabled = true;
        }

        if (_this.collider2D != null)
        {
            _this.collider2D.enabled = true;
        }
    }

    public static void VailCollider(this TenkeyBtn _this)
    {
        if (_this.collider != null)
        {
            _this.collider.enabled = true;
        }

        if (_this.collider2D != null)
        {
            _this.collider2D.enabled = true;
        }
    }

    /// <summary>
    /// Generic fallback for MonoBehaviour types without a dedicated overload. When the argument's
    /// static type has its own overload, that overload is called instead.
    /// </summary>
    public static void VailCollider<T>(this T _this) where T : MonoBehaviour
    {
        if (_this.collider != null)
        {
            _this.collider.enabled = true;
        }

        if (_this.collider2D != null)
        {
            _this.collider2D.enabled = true;
        }
    }

    /// <summary>
    /// Opposite of VailCollider&lt;T&gt;: switches off both collider types and leaves the renderer
    /// and color unchanged.
    /// </summary>
    public static void InVailCollider<T>(this T _this) where T : MonoBehaviour
    {
        if (_this.collider != null)
        {
            _this.collider.enabled = false;
        }

        if (_this.collider2D != null)
        {
            _this.collider2D.enabled = false;
        }
    }

    /// <summary>
    /// Disables the colliders of each element in list order. An empty list does nothing. A null
    /// element throws when its collider is read, which stops the loop with the earlier elements
    /// already changed. The list itself is not modified.
    /// </summary>
    public static void InVailBtnCollider<T>(this System.Collections.Generic.List<T> _this) where T : MonoBehaviour
    {
        for (int i = 0; i < _this.Count; i++)
        {
            if (_this[i].collider != null)
            {
                _this[i].collider.enabled = false;
            }

            if (_this[i].collider2D != null)
            {
                _this[i].collider2D.enabled = false;
            }
        }
    }
    /// <summary>
    /// SpriteRenderer is not a MonoBehaviour, so a List&lt;SpriteRenderer&gt; cannot bind to the
    /// generic version and gets this overload.
    /// </summary>
    public static void InVailBtnCollider(this System.Collections.Generic.List<SpriteRenderer> _this)
    {
        for (int i = 0; i < _this.Count; i++)
        {
            if (_this[i].collider != null)
            {
                _this[i].collider.enabled = false;
            }

            if (_this[i].collider2D != null)
            {
                _this[i].collider2D.enabled = false;
            }
        }
    }

    public static void InVailCollider(this SpriteRenderer _this)
    {
        if (_this.collider != null)
        {
            _this.collider.enabled = false;
        }

        if (_this.collider2D != null)
        {
            _this.collider2D.enabled = false;
        }
    }
    public static void InVailCollider(this Transform _this)
    {
        if (_this.collider != null)
        {
            _this.collider.enabled = false;
        }

        if (_this.collider2D != null)
        {
            _this.collider2D.enabled = false;
        }
    }
	
	public static void InVailCollider(this GameObject _this)
    {
        if (_this.collider != null)
        {
            _this.collider.enabled = false;
        }

        if (_this.collider2D != null)
        {
            _this.collider2D.enabled = false;
        }
    }
	
	public static void InVailCollider(this tk2dSprite _this)
	{
		if (_this.collider != null)
        {
            _this.collider.enabled = false;
        }

        if (_this.collider2D != null)
        {
            _this.collider2D.enabled = false;
        }
	}

    public static void InVailCollider(this UISprite _this)
    {
        if (_this.collider != null)
        {
            _this.collider.enabled = false;
        }

        if (_this.collider2D != null)
        {
            _this.collider2D.enabled = false;
        }
    }

    public static void InVailCollider(this UI2DSprite _this)
    {
        if (_this.collider != null)
        {
            _this.collider.enabled = false;
        }

        if (_this.collider2D != null)
        {
            _this.collider2D.enabled = false;
        }
    }

    #endregion

    #region Extention by Color and Collider

    /// <summary>
    /// Greyed-out, non-clickable state for an NGUI sprite: Color.gray tint with alpha reset to 1
    /// and colliders off. The widget stays enabled and drawn, which is how this differs from
    /// Disable.
    /// </summary>
    public static void Invaild(this UISprite _this)
    {
        _this.color = Color.gray;

        if (_this.collider != null)
        {
            _this.collider.enabled = false;
        }

        if (_this.collider2D != null)
        {
            _this.collider2D.enabled = false;
        }
    }

    public static void Invaild(this UI2DSprite _this)
    {
        _this.color = Color.gray;

        if (_this.collider != null)
        {
            _this.collider.enabled = false;
        }

        if (_this.collider2D != null)
        {
            _this.collider2D.enabled = false;
        }
    }

    /// <summary>
    /// Undoes Invaild: full-alpha white tint and colliders back on. A white tint multiplies the
    /// sprite's colors by 1, so the sprite shows its own colors again.
    /// </summary>
    public static void Vaild(this SpriteRenderer _this)
    {
        _this.color = Color.white;

        if (_this.collider != null)
        {
            _this.collider.enabled = true;
        }

        if (_this.collider2D != null)
        {
            _this.collider2D.enabled = true;
        }
    }

    public static void Invaild(this SpriteRenderer _this)
    {
        _this.color = Color.gray;

        if (_this.collider != null)
        {
            _this.collider.enabled = false;
        }

        if (_this.collider2D != null)
        {
            _this.collider2D.enabled = false;
        }
    }

    public static void Vaild(this UISprite _this)
    {
        _this.color = Color.white;

        if (_this.collider != null)
        {
            _this.collider.enabled = true;
        }

        if (_this.collider2D != null)
        {
            _this.collider2D.enabled = true;
        }
    }

    public static void Vaild(this UI2DSprite _this)
    {
        _this.color = Color.white;

        if (_this.collider != null)
        {
            _this.collider.enabled = true;
        }

        if (_this.collider2D != null)
        {
            _this.collider2D.enabled = true;
        }
    }

    /// <summary>
    /// Same grey-and-disable pattern as for the other sprite types; the renderer stays enabled.
    /// </summary>
    public static void Invaild(this tk2dSprite _this)
    {
        _this.color = Color.gray;

        if (_this.collider != null)
        {
            _this.collider.enabled = false;
        }

        if (_this.collider2D != null)
        {
            _this.collider2D.enabled = false;
        }
    }

    public static void Vaild(this tk2dSprite _this)
    {
        _this.color = Color.white;

        if (_this.collider != null)
        {
            _this.collider.enabled = true;
        }

        if (_this.collider2D != null)
        {
            _this.collider2D.enabled = true;
        }
    }

    #endregion
}

/// <summary>
/// Color helpers that edit or replace the receiver's color and never touch enabled flags or
/// colliders. An object made invisible here therefore still receives hits.
/// </summary>
public static class ColorExtention
{
    /// <summary>
    /// Color is a struct and color is a property that returns a copy. Alpha is therefore changed on
    /// a local copy and the whole value written back, since assigning _this.color.a directly would
    /// not compile. Red, green and blue are kept.
    /// </summary>
    public static void SetColor(this SpriteRenderer _this, float arg_alpha)
    {
        Color color = _this.color;
        color.a = arg_alpha;

        _this.color = color;

    }
	
	/// <summary>
	/// Takes 0-255 channel values and scales them to Unity's 0-1 floats, e.g. (255, 128, 0) becomes
	/// (1.0, about 0.502, 0.0). The three-argument Color constructor sets alpha to 1, so an earlier
	/// fade is lost. Values are not clamped: 510 would give 2.0.
	/// </summary>
	public static void SetColor(this SpriteRenderer _this, int _r, int _g, int _b)
    {
        _this.color = new Color(_r/255.0f, _g/255.0f, _b/255.0f);
    }
	
	public static void SetColor(this tk2dSprite _this, int _r, int _g, int _b)
    {
        _this.color = new Color(_r/255.0f, _g/255.0f, _b/255.0f);
    }
	
	public static void SetColor(this UISprite _this, int _r, int _g, int _b)
    {
        _this.color = new Color(_r/255.0f, _g/255.0f, _b/255.0f);
    }

    /// <summary>
    /// Alpha 0 keeps the RGB tint, so a later SetColor with an alpha brings back the same color.
    /// The renderer stays enabled.
    /// </summary>
    public static void InVisible(this tk2dSprite _this)
    {
        _this.color = new Color(_this.color.r, _this.color.g, _this.color.b, 0.0f);
    }

    public static void InVisible(this UISprite _this)
    {
        _this.color = new Color(_this.color.r, _this.color.g, _this.color.b, 0.0f);
    }

    public static void InVisible(this UI2DSprite _this)
    {
        _this.color = new Color(_this.color.r, _this.color.g, _this.color.b, 0.0f);
    }

    public static void InVisible(this UILabel _this)
    {
        _this.color = new Color(_this.color.r, _this.color.g, _this.color.b, 0.0f);
    }

    public static void InVisible(this SpriteRenderer _this)
    {
        _this.color = new Color(_this.color.r, _this.color.g, _this.color.b, 0.0f);
    }

    /// <summary>
    /// Half transparent: alpha is 128/255, about 0.502, and RGB is unchanged.
    /// </summary>
    public static void Skelton(this UISprite _this)
    {
        Color color = _this.color;
        _this.color = new Color(color.r, color.g, color.b, 128 / 255.0f);
    }

    #region tk2d Sprite Extention

    /// <summary>
    /// Gray, White and Black replace the whole color with alpha 1, so they also undo InVisible or
    /// Skelton.
    /// </summary>
    public static void Gray(this tk2dSprite _this)
    {
        _this.color = Color.gray;
    }

    public static void Gray(this SpriteRenderer _this)
    {
        _this.color = Color.gray;
    }

    public static void Gray(this UISprite _this)
    {
        _this.color = Color.gray;
    }

    public static void White(this tk2dSprite _this)
    {
        _this.color = Color.white;
    }

    public static void White(this SpriteRenderer _this)
    {
        _this.color = Color.white;
    }

    public static void White(this UISprite _this)
    {
        _this.color = Color.white;
    }

    public static void White(this UI2DSprite _this)
    {
        _this.color = Color.white;
    }

    public static void White(this UILabel _this)
    {
        _this.color = Color.white;
    }

    public static void Black(this tk2dSprite _this)
    {
        _this.color = Color.black;
    }

    public static void Black(this SpriteRenderer _this)
    {
        _this.color = Color.black;
    }

    public static void Black(this UISprite _this)
    {
        _this.color = Color.black;
    }



    /// <summary>
    /// Sets the main color of this Material object. Any renderer that uses the same Material object
    /// shows the change.
    /// </summary>
    public static void SetColor(this Material _this, Color arg_color)
    {
        _this.color = arg_color;
    }

    public static void SetColor(this Material _this, float arg_alpha)
    {
        _this.color = new Color(_this.color.r, _this.color.g, _this.color.b, arg_alpha);
    }

    /// <summary>
    /// A ref extension on the Color struct that overwrites the caller's own variable. It must be
    /// called on an assignable variable or field; a property such as sprite.color cannot be passed
    /// by reference and will not compile here.
    /// </summary>
    public static void SetColor(this ref Color _this, Color arg_color)
    {
        _this = arg_color;
    }

    /// <summary>
    /// Keeps RGB and writes only alpha into the caller's variable, e.g. (1, 0, 0, 1) with 0.25
    /// becomes (1, 0, 0, 0.25).
    /// </summary>
    public static void SetColor(this ref Color _this, float arg_alpha)
    {
        _this = new Color(_this.r, _this.g, _this.b, arg_alpha);
    }

    #endregion
    #region tk2d Sprite Extention

    public static void SetColor(this tk2dSprite _this, Color arg_color)
    {
        _this.color = arg_color;
    }

    public static void SetColor(this tk2dSprite _this, float arg_alpha)
    {
        _this.color = new Color(_this.color.r, _this.color.g, _this.color.b, arg_alpha);
    }


    /// <summary>
    /// The alpha of arg_color is ignored; only its RGB is combined with arg_alpha, e.g. Color.red
    /// with 0.5 gives (1, 0, 0, 0.5).
    /// </summary>
    public static void SetColor(this tk2dSprite _this, Color arg_color, float arg_alpha)
    {
        _this.color = new Color(arg_color.r, arg_color.g, arg_color.b, arg_alpha);
    }

    /// <summary>
    /// These tk2dBaseSprite overloads repeat the tk2dSprite ones. For an argument whose static type
    /// is tk2dSprite, the tk2dSprite overload is the exact match and is chosen.
    /// </summary>
    public static void SetColor(this tk2dBaseSprite _this, Color arg_color)
    {
        _this.color = arg_color;
    }

    public static void SetColor(this tk2dBaseSprite _this, float arg_alpha)
    {
        _this.color = new Color(_this.color.r, _this.color.g, _this.color.b, arg_alpha);
    }


    public static void SetColor(this tk2dBaseSprite _this, Color arg_color, float arg_alpha)
    {
        _this.color = new Color(arg_color.r, arg_color.g, arg_color.b, arg_alpha);
    }

    #endregion
}
