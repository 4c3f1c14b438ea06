using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EscapeGameData;
public class Effect : Singleton<Effect> {
	/// <summary>
	/// The black out sprite objで使用
	/// </summary>
	[SerializeField]UI2DSprite blackOutSprite;

	/// <summary>
	/// 寿司が倒れるときのかじられたエフェクト
	/// </summary>
	[SerializeField] GameObject gnawEffect;

	/// <summary>
	/// The clear particle クリアした際の紙吹雪エフェクト
	/// </summary>
	[SerializeField] ParticleSystem clearParticle;

	/// <summary>
	/// 寿司を選ぶを押したの際、ハートのエフェクト
	/// </summary>
	[SerializeField] List<GameObject> hearteffet = new List<GameObject>();
	public ParticleSystem ClearParticle{get{return clearParticle;}}

	void Awake(){
		if(!Singleton<EscapeGame>.Instance.IsNull()){
			Singleton<EscapeGame>.Instance.Effet = this;
		}
	}

	void Start () {

	}

	public void LoveryHeartEffet(){
		hearteffet[0].PlayAnime();
	}

	public void PlayGnawEffect(){
		gnawEffect.PlayAnime();
	}

	/// <summary>
	/// Enables the clear particle.
	/// </summary>
	public void EnableClearParticle(){
		clearParticle.enableEmission = true;
	}

	public void StopClearParticle(){
		clearParticle.enableEmission = false;
	}

	public void DisableClearParticle(){
		StopClearParticle();
		ClearParticle.gameObject.SetActive(false);
	}

	/// <summary>
	/// Blacks the out effect.
	/// </summary>
	/// <param name="_time">Time.</param>
	public void BlackOutEffect(float _time){
		Singleton<EscapeGame>.Instance.UIManager.EnableDefence();
		var fade = MyEffect.AlphaFade(blackOutSprite, _time, 255f, () => { 
			Singleton<EscapeGame>.Instance.UIManager.DisableDefece();
		});
		StartCoroutine(fade);
	}

	/// <summary>
	/// Lights the in effect.
	/// </summary>
	public void LightInEffect(){
		Singleton<EscapeGame>.Instance.UIManager.EnableDefence();

		var fadeOut = MyEffect.AlphaFade(blackOutSprite, 0.8f, 255f, () => {
			Singleton<EscapeGame>.Instance.UIManager.DisableDefece();
		});

		var fade = MyEffect.ColorFade(blackOutSprite, 0.5f, 0f, 0f, 0f, () => { 
			StartCoroutine(fadeOut);
		});
		StartCoroutine(fade);
	}

	/// <summary>
	/// Fadings the move room.
	/// </summary>
	/// <returns>The move room.</returns>
	/// <param name="_nowRoomNo">Now room no.</param>
	/// <param name="_goRoomNo">Go room no.</param>
	public IEnumerator FadingMoveRoom(int _nowRoomNo, int _goRoomNo, System.Action _func = null){
		Singleton<EscapeGame>.Instance.BtnManager.EnableDefence();
		UISprite fadeSprite = Singleton<EscapeGame>.Instance.UIManager.fadeAnime;
		yield return StartCoroutine(MyEffect.AlphaFade(fadeSprite, 0.5f, 255f, null));
		Singleton<EscapeGame>.Instance.Room.OptionalRroomToMove(_nowRoomNo, _goRoomNo, SoundSwitch.ON);
		StartCoroutine(MyEffect.AlphaFade(fadeSprite, 0.5f, 0f, () => { 
			Singleton<EscapeGame>.Instance.BtnManager.DisableDefece();
		}));

		if(_func != null)_func();
	}

	/// <summary>
	/// エフェクトを繰り返す　そして明るさも繰り返す
	/// </summary>
	/// <returns>The soft flush effect.</returns>
	/// <param name="_sprite">Sprite.</param>
	/// <param name="_maxAlpha">Max alpha.</param>
	/// <param name="_minAlpha">Minimum alpha.</param>
	/// <param name="_inTime">In time.</param>
	/// <param name="_outTime">Out time.</param>
	public IEnumerator LoopSolftFlushEffect(tk2dSprite _sprite, float _maxAlpha = 255f, float _minAlpha = 0f, float _inTime = 0.8f, float _outTime = 1.6f){
		yield return StartCoroutine(MyEffect.AlphaFade_tk2d(_sprite, _inTime, _maxAlpha, null));
		yield return new WaitForSeconds(0.4f);
		StartCoroutine(MyEffect.AlphaFade_tk2d(_sprite, _outTime, _minAlpha, () => { 
			StartCoroutine(LoopSolftFlushEffect(_sprite, _maxAlpha, _minAlpha, _inTime, _outTime));
		}));
	}

	/// <summary>
	/// Onces the flush effect.
	/// </summary>
	/// <returns>The flush effect.</returns>
	/// <param name="_sprite">Sprite.</param>
	/// <param name="_inTime">In time.</param>
	/// <param name="_outTime">Out time.</param>
	public IEnumerator OnceFlushEffect(tk2dSprite _sprite, float _inTime = 0.4f, float _outTime= 0.6f){
		ColorExtention.InVisible(_sprite);
		yield return  StartCoroutine(MyEffect.AlphaFade_tk2d(_sprite, _inTime, 255f, null));
		StartCoroutine(MyEffect.AlphaFade_tk2d(_sprite, _outTime, 0f, null));
	}
}
