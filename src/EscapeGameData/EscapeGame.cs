/*
 * Holds the scene's shared manager references and static UI-state flags, and offers small helpers
 * for list lookup, banner switching and external links. On Awake it loads the GameData asset,
 * resets every static flag, then derives the scene name, stage flag and stage number from the
 * loaded scene's name. The other manager properties are filled by outside code through their
 * public setters, and each setter writes a log line. Because the flags are static, every caller
 * shares them, and they are cleared again whenever an instance runs Awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace EscapeGameData
{
    /// <summary>
    /// ゲームマネジャー
    /// </summary>
    public class EscapeGame : Singleton<EscapeGame>
    {
			/// <summary>
			/// Assigned only through the private setter in Awake, so other code can read GameData
			/// but never replace it.
			/// </summary>
			private GameData gameData;
        /// <summary>加工データ</summary>
        public GameData GameData {
            get {
                return gameData;
            }
            private set {
                gameData = value;
                Debug.Log("GameDataがセットされました。");
            }
        }

			/// <summary>
			/// The manager fields below are exposed through public setters that each write a log
			/// line, so every assignment shows up in the console.
			/// </summary>
			private GameManager gameManager;
        /// <summary>ゲームクラスマネージャー</summary>
        public GameManager GameManager {
            get {
                return gameManager;
            }
            set {
                gameManager = value;
                Debug.Log("GameManagerがセットされました。");
            }
        }

			private UIManager uiManager;
        /// <summary>ゲームシーンのUI管理クラス</summary>
        public UIManager UIManager {
            get {
                return uiManager;
            }
            set {
                uiManager = value;
                Debug.Log("UIManagerがセットされました。");
            }
        }

			private BtnManager btnManager;
        /// <summary>ボタン管理クラス</summary>
        public BtnManager BtnManager {
            get {
                return btnManager;
            }
            set {
                btnManager = value;
                Debug.Log("BtnManagerがセットされました");
            }
        }

			private ItemManager itemManager;
        /// <summary>アイテム管理クラス</summary>
        public ItemManager ItemManager {
            get {
                return itemManager;
            }
            set {
                itemManager = value;
                Debug.Log("ItemManagerがセットされました");
            }
        }

			private Room room;
        /// <summary>ロッカー管理クラス</summary>
        public Room Room {
            get {
                return room;
            }
            set {
                room = value;
                Debug.Log("Roomクラスがセットされました");
            }
        }

			private EscapeGameSave escapeGameSave;
        /// <summary>セーブ管理クラス</summary>
        public EscapeGameSave EscapeGameSave {
            get {
                return escapeGameSave;
            }
            set {
                escapeGameSave = value;
                Debug.Log("EscapeGameSaveクラスがセットされました");
            }
        }

			private Character character;
        /// <summary>キャラクター操作クラス</summary>
        public Character Character {
            get { 
                return character;
            }
            set {
                character = value;
                Debug.Log("Characterクラスがセットされました");
            }
        }
        
			private Effect effect;
        /// <summary>エフェクトクラス</summary>
        public Effect Effet {
            get {
                return effect;
            }
            set {
                effect = value;
                Debug.Log("Effetクラスがセットされました");
            }
        }
            
        /// <summary>使用シーン名</summary>
        public static string SceneName{ get; set; }
        /// <summary>ステージ上にいるか判定(st0,1...の時true)</summary>
        public static bool IsInStage{ get; private set; }
        /// <summary>ステージNo(stシーン外なら0 st1ならNo=1)</summary>
        public static int NowStageNo{ get; private set; }
        /// <summary>アイテム拡大中か</summary>
        public static bool isZoomUp{ get; set; }
        /// <summary>アイテム説明中か</summary>
        public static bool isItemZoomUp{ get; set; }
        /// <summary>会話中か</summary>
        public static bool isConverSation{ get; set; }
        /// <summary>選択中か</summary>
        public static bool isChoosing{ get; set; }
  
        /// <summary>インヴェントリリンクボタン点滅用</summary>
        public IEnumerator commonIterator{get;set;}

			protected virtual void Awake()
        {
			// Resources.Load returns null when no GameData asset exists at this path under a
			// Resources folder, which leaves GameData null.
			GameData = Resources.Load<GameData>("Data/GameData");
            // The flags are reset before GetStageInfo runs. A scene whose name has no st therefore
            // ends with IsInStage false and NowStageNo 0, not with values kept from the previous
            // scene.
            GameStateInit();
            GetStageInfo();
        }

        /// <summary>ステート初期化</summary>
        private void GameStateInit()
        {
            IsInStage = false;
            isZoomUp = false;
            isItemZoomUp = false;
            isConverSation = false;
            isChoosing = false;
            NowStageNo = 0;
            SceneName = string.Empty;
        }
            
        /// <summary>
        /// シーン名からステージ情報を構築
        /// </summary>
        private void GetStageInfo()
        {
            SceneName = Application.loadedLevelName;
            // Contains matches st anywhere in the name, not only at the start.
            IsInStage = SceneName.Contains("st");
            if (IsInStage){
                // Replace removes every st, and what remains must parse as an integer. For
                // example, st12 becomes 12 and gives stage 12, while start becomes art and makes
                // int.Parse throw FormatException.
                NowStageNo = int.Parse(SceneName.Replace("st", string.Empty));
            }
        }
            
        ///<summary>
        /// enumの値を返します。
        /// </summary>
        /// <returns>enumの値</returns>
        public static int GetIntEnum(object _enum)
        {
            // Unboxing succeeds for a boxed int or an enum whose underlying type is int. Any other
            // boxed type throws InvalidCastException, and null throws NullReferenceException.
            return (int)_enum;
        }

        /// <summary>
        /// リスト内のアイテム名で検索して、GameObjectを返します。
        /// </summary>
        /// <returns>リスト内アイテム名。</returns>
        /// <param name="item">アイテム一覧リスト。</param>
        /// <param name="_name">アイテム名。</param>
        public static GameObject GetContainItem(List<GameObject> item, string _name)
        {
            // A linear scan that returns the first object whose name matches exactly, or null when
            // none does. A null list throws.
            for (int a = 0; a < item.Count; a++) {
                if (item[a].name == _name) {
                    return item[a];
                }
            }
            return null;
        }

        public void EndResetCoroutine(IEnumerator _iterator)
        {
            if(!_iterator.IsNull()){
                // StopCoroutine with an IEnumerator stops only the coroutine that was started from
                // that same iterator instance.
                StopCoroutine(_iterator);
                _iterator = null;
            }
        }

        /// <summary>
        /// アイテム画面広告切り替え
        /// </summary>
        public static void ZoomUpAdSetting()
        {
            // Returns early when no ad manager instance exists, so no banner calls are made.
            if (AdManager.Instance == null) return;
            // Swaps the normal bottom banner for the one used while zoomed in. ZoomOutAdSetting
            // reverses the same pair.
            AdManager.Instance.BannerHide("下段バナー");
            AdManager.Instance.BannerShow("下段Up中バナー");
        }

        /// <summary>広告切り替え</summary>
        public static void ZoomOutAdSetting()
        {
            if (AdManager.Instance == null) return;
            AdManager.Instance.BannerShow("下段バナー");
            AdManager.Instance.BannerHide("下段Up中バナー");
        }


        public void OnReport(){
            AudioController.Play ("UIボタン系");
            var sendAddress = "bugreport@mail.example";
            var subject = PublicMethod.StringBuild("脱出ロストメモリー", "：不具合報告");
            // The subject goes through MyEscapeURL before the suffix is appended. It is then
            // joined into a mailto URI, which Application.OpenURL passes to the platform's
            // handler.
            subject = PublicMethod.StringBuild(PublicMethod.MyEscapeURL(subject), "ver", "101");
            var uri = PublicMethod.StringBuild("mailto:", sendAddress, "?subject=", subject);
            Application.OpenURL(uri);
        }
        public  void OnReview()
        {
            AudioController.Play("UIボタン系");
            // The ReviewFin flag is stored before the link opens, so it is set whether or not the
            // review is completed.
            PlayerPrefs.SetString("ReviewFin", "Fin");
            string appurl = PlayerPrefs.GetString("reviewurl");
            //app storeに飛ばします。
            Application.OpenURL(appurl);
        }
    }
}
