/*
 * Picks one ad network per ad format from strings saved in PlayerPrefs, then creates, places,
 * shows and hides ads from that network. Init reads the ad-enable flag and the 2D camera.
 * AdSettingLoad then turns the saved strings into BannerType, RectangleType, InterstitialType,
 * IconType and WallType, and copies each network's parameters out of the serialized setting.
 * AdInit calls only the init methods those types select. The init methods add child GameObjects
 * that carry network components, some of them positioned from marker sprites among the manager's
 * children, and register them in per-network dictionaries keyed by setting name. The public Show
 * and Hide calls switch on the same types, so they only reach ads built during Init.
 */
using UnityEngine;
using System;
using System.Text;
using System.Linq;
using System.Xml.Serialization;
using System.Collections.Generic;
using NendUnityPlugin.AD;
using NendUnityPlugin.Common;

/// <summary>
/// Awake calls Init only while isinit is false, so code that calls Init before Awake runs does not
/// cause a second setup.
/// </summary>
public class AdManager :  Singleton<AdManager>
{
    /// <summary>
    /// Serialized asset holding every network's parameters; AdSettingLoad copies its Nend, Imobile,
    /// WebView and Appp parts into the fields below.
    /// </summary>
    [SerializeField]
    AdSetting setting;
    public AdSetting AdSettings
    {
        get { return setting; }
    }
    public Camera AdCamera { get; private set; }
    public tk2dCamera Camera2D { get; private set; }
    /// <summary>
    /// Static, so other code can read whether ads are on without holding the instance; it is set
    /// only by Init, from the "adenable" preference.
    /// </summary>
    public static bool IsAd { get; private set; }
    public AdType.AdBannerType BannerType { get; private set; }
    public AdType.AdRectangleType RectangleType { get; private set; }
    /// <summary>
    /// MoreAppShow sets this to true. The next interstitial show method that sees it clears it and
    /// returns without showing, so exactly one interstitial call after the wall is skipped.
    /// </summary>
    public static bool IsExclusion { set; get; }
    public AdType.AdIconType IconType { get; private set; }
    public AdType.AdWallType WallType { get; private set; }
    public AdType.AdInterstitialType InterstitialType { get; private set; }
    public AdType.AdMovieType MovieType { get; private set; }

    #region Nend
    AdSetting.Nend nenddata;
    /// <summary>
    /// Each dictionary maps a setting entry's name to its ad component. When two entries share a
    /// name, only the first is added; the later object is still created but no Show or Hide call
    /// here can reach it.
    /// </summary>
    Dictionary<string, NendAdBanner> nendbanner_list = new Dictionary<string, NendAdBanner>();
    Dictionary<string, NendAdBanner> nendrectangle_list = new Dictionary<string, NendAdBanner>();
    Dictionary<string, NendAdIcon> nendicon_list = new Dictionary<string, NendAdIcon>();
    #endregion

    #region Imobile
    AdSetting.Imobile imobiledata;
    Dictionary<string, ImobileAdBanner> imobilebanner_list = new Dictionary<string, ImobileAdBanner>();
    Dictionary<string, ImobileAdBanner> imobilerectangle_list = new Dictionary<string, ImobileAdBanner>();
    #endregion

    #region WebView
    AdSetting.WebView webviewdata;
    Dictionary<string, AdWebViewBanner> webviewbanner_list = new Dictionary<string, AdWebViewBanner>();
    Dictionary<string, AdWebViewBanner> webviewrectangle_list = new Dictionary<string, AdWebViewBanner>();
    Dictionary<string, AdWebViewIcon> webviewicon_list = new Dictionary<string, AdWebViewIcon>();
    #endregion

    #region Inter
    [EnumFlags]
    InterFlag isinterinit;

    /// <summary>
    /// The values are 1, 16, 256 and 4096, one distinct bit each, so they can be OR-ed into
    /// isinterinit and tested with HasFlag.
    /// </summary>
    [Flags]
    enum InterFlag
    {
        Nend = 1 << 0,
        Imobile = 1 << 4,
        ImobilePop = 1 << 8,
        GoodAd = 1 << 12,
    }

    struct InterID
    {
        public string apiKey;
        public string spotID;
    }
    /// <summary>
    /// NendInterstitialInit fills this, and NendInterstitialShow reads spotID from it, so the show
    /// call needs that init to have run.
    /// </summary>
    InterID interid;

    /// <summary>
    /// Caller-assigned actions. PlayGoodAdMovie, EndedGoodAdMovie and ReturnNoAd invoke them and
    /// skip any that are null.
    /// </summary>
    public GoodAdCallBack goodAdCallBack;

    public struct GoodAdCallBack
    {
        public Action playmovie;
        public Action endedmovie;
        public Action failedad;
    }
    #endregion

    #region Wall
    AdSetting.ApppInfo apppdata;    
    #endregion
    bool isinit;

    void Awake()
    {
        // Init sets isinit to true first, so an earlier explicit Init call makes this a no-op.
        if (!isinit)
            Init();
    }
    void AdSettingLoad()
    {
        /*******************************************
         * 全てのバナーの切り替えを取得
         *******************************************/
        string bannermode = PlayerPrefs.GetString("bannermode", "nend");
        // A missing key falls back to "nend", and BannerTypeCheck also maps any unknown string to
        // Nend, so the banner type is never left unset.
        BannerTypeCheck(bannermode);

        string rectanglemode = PlayerPrefs.GetString("rectanglemode", "nend");
        RectangleTypeCheck(rectanglemode);

        // The preference is a comma list such as "nend,imobile", which gives the Nend and Imobile
        // flags. No trimming is done, so a token like " imobile" with a leading space matches
        // nothing.
        string[] interstitialmode = PlayerPrefs.GetString("interstitialmode", "nend").Split(',');
        InterstitialTypeCheck(interstitialmode);

        // No default is given here, so a missing key yields an empty string, which IconTypeCheck
        // maps to WebView.
        string iconmode = PlayerPrefs.GetString("iconadmode");
        IconTypeCheck(iconmode);

        // A missing key also gives an empty string here, and WallTypeCheck maps that to App.
        string wallmode = PlayerPrefs.GetString("wallmode");
        WallTypeCheck(wallmode);
        Debug.Log("WallType->" + WallType.ToString());

        // These copies must be in place before AdInit, because every network init method reads
        // nenddata, imobiledata, webviewdata or apppdata.
        nenddata = AdSettings.NendParams;
        imobiledata = AdSettings.ImobileParams;
        webviewdata = AdSettings.WebViewParams;
        apppdata = AdSettings.Appp;
    }
    /// <summary>
    /// 広告関連初期化
    /// </summary>
    void AdInit()
    {
        #region Banner
        // Banner and rectangle types are single values, so at most one network's banners and one
        // network's rectangles are built.
        if (BannerType == AdType.AdBannerType.Nend)
            NendBannerInit();
        else if (BannerType == AdType.AdBannerType.WebView)
            WebViewBannerInit();
        else if (BannerType == AdType.AdBannerType.Imobile)
            ImobileBannerInit();

        #endregion
        #region Rectangle

        if (RectangleType == AdType.AdRectangleType.Nend)
            NendRectangleInit();
        else if (RectangleType == AdType.AdRectangleType.WebView)
            WebViewRectangleInit();
        else if (RectangleType == AdType.AdRectangleType.Imobile)
            ImobileRectangleInit();

        #endregion
        #region Interstitial
        // Interstitial types are flags, and each is tested on its own, so several networks can be
        // initialized together. For example, "nend,goodad" runs both NendInterstitialInit and
        // GoodAdInit.
        if (InterstitialType.HasFlag(AdType.AdInterstitialType.Nend))
            NendInterstitialInit();
        if (InterstitialType.HasFlag(AdType.AdInterstitialType.GoodAd))
            GoodAdInit();
        if (InterstitialType.HasFlag(AdType.AdInterstitialType.Imobile))
            ImobileInterstitialInit();
        if (InterstitialType.HasFlag(AdType.AdInterstitialType.ImobileText))
            ImobileTextPopupInit();
        #endregion
        #region Icon
        // Only Nend and WebView icons have init code; an Imobile icon type builds no icons.
        if (IconType == AdType.AdIconType.Nend)
            NendIconInit();
        if (IconType == AdType.AdIconType.WebView)
            WebViewIconInit();
        #endregion
        #region WALL
        // ApppInit must run before ApppWallShow, and ImobileWallInit before ImobileWallShow, which
        // returns early without it.
        if (WallType == AdType.AdWallType.App)
            ApppInit();
        else if (WallType == AdType.AdWallType.Imobile)
            ImobileWallInit();
        #endregion
    }


    #region AdCheck
    void BannerTypeCheck(string bannermode)
    {
        switch (bannermode)
        {
            case "nend":
                BannerType = AdType.AdBannerType.Nend;
                break;
            case "webview":
                BannerType = AdType.AdBannerType.WebView;
                break;
            case "imobile":
                BannerType = AdType.AdBannerType.Imobile;
                break;
            default:
                BannerType = AdType.AdBannerType.Nend;
                break;
        }
        Debug.Log("BannerType->" + BannerType.ToString());
    }
    void RectangleTypeCheck(string rectanglemode)
    {

        switch (rectanglemode)
        {
            case "nend":
                RectangleType = AdType.AdRectangleType.Nend;
                break;
            case "webview":
                RectangleType = AdType.AdRectangleType.WebView;
                break;
            case "imobile":
                RectangleType = AdType.AdRectangleType.Imobile;
                break;
            default:
                RectangleType = AdType.AdRectangleType.Nend;
                break;
        }
        Debug.Log("RectangleType->" + RectangleType.ToString());
    }
    void InterstitialTypeCheck(string[] interstitialmode)
    {
        // Starts from None so the result reflects only the current tokens. A token matching none
        // of the four strings is ignored, and repeated tokens just set the same bit again.
        InterstitialType = AdType.AdInterstitialType.None;
        for (int i = 0; i < interstitialmode.Length; i++)
        {
            if (interstitialmode[i] == "nend")
            {
                InterstitialType |= AdType.AdInterstitialType.Nend;
            }
            if (interstitialmode[i] == "goodad")
            {
                InterstitialType |= AdType.AdInterstitialType.GoodAd;
            }
            if (interstitialmode[i] == "imobile")
            {
                InterstitialType |= AdType.AdInterstitialType.Imobile;
            }
            if (interstitialmode[i] == "imobiletext")
            {
                InterstitialType |= AdType.AdInterstitialType.ImobileText;
            }
        }
        Debug.Log("InterstitialType->" + InterstitialType.ToString());
    }
    void IconTypeCheck(string iconmode)
    {
        switch (iconmode)
        {
            case "nend":
                IconType = AdType.AdIconType.Nend;
                break;
            case "webview":
                IconType = AdType.AdIconType.WebView;
                break;
            case "imobile":
                IconType = AdType.AdIconType.Imobile;
                break;
            default:
                // Unlike banners and rectangles, an unknown or empty icon mode defaults to WebView
                // rather than Nend.
                IconType = AdType.AdIconType.WebView;
                break;
        }
    }

    void WallTypeCheck(string wallmode)
    {
        switch (wallmode)
        {
            // Both "app" and "appp" select App, as does any other string; only "imobile" selects
            // Imobile.
            case "app":
                WallType = AdType.AdWallType.App;
                break;
            case "appp":
                WallType = AdType.AdWallType.App;
                break;
            case "imobile":
                WallType = AdType.AdWallType.Imobile;
                break;
            default:
                WallType = AdType.AdWallType.App;
                break;
        }
    }
    #endregion

    #region Call
    /// <summary>
    /// An empty tag, the default, shows every banner of the selected network; any other tag shows
    /// only the entry with exactly that name, and an unknown name shows nothing.
    /// </summary>
    public void BannerShow(string tag = "")
    {
        if (BannerType == AdType.AdBannerType.Nend)
            NendBannerShow(tag);
        else if (BannerType == AdType.AdBannerType.WebView)
            WebViewBannerShow(tag);
        else if (BannerType == AdType.AdBannerType.Imobile)
            ImobileBannerShow(tag);
    }
    public void BannerHide(string tag = "")
    {
        if (BannerType == AdType.AdBannerType.Nend)
            NendBannerHide(tag);
        else if (BannerType == AdType.AdBannerType.WebView)
            WebViewBannerHide(tag);
        else if (BannerType == AdType.AdBannerType.Imobile)
            ImobileBannerHide(tag);
    }
    public void RectangleShow(string tag = "")
    {
        if (RectangleType == AdType.AdRectangleType.Nend)
            NendRectangleShow(tag);
        else if (RectangleType == AdType.AdRectangleType.WebView)
            WebViewRectangleShow(tag);
        else if (RectangleType == AdType.AdRectangleType.Imobile)
            ImobileRectangleShow(tag);
    }
    public void RectangleHide(string tag = "")
    {
        if (RectangleType == AdType.AdRectangleType.Nend)
            NendRectangleHide(tag);
        else if (RectangleType == AdType.AdRectangleType.WebView)
            WebViewRectangleHide(tag);
        else if (RectangleType == AdType.AdRectangleType.Imobile)
            ImobileRectangleHide(tag);
    }
    public void InterstitialShow()
    {
        if (InterstitialType.HasFlag(AdType.AdInterstitialType.Nend))
            NendInterstitialShow();
        // The two i-mobile kinds are exclusive here. With only Imobile set, the full-screen
        // interstitial shows; with only ImobileText set, the text popup shows; with both set,
        // neither shows. The Nend call above runs independently of both.
        if (InterstitialType.HasFlag(AdType.AdInterstitialType.Imobile) && !InterstitialType.HasFlag(AdType.AdInterstitialType.ImobileText))
            ImobileInterstitialShow();
        if (!InterstitialType.HasFlag(AdType.AdInterstitialType.Imobile) && InterstitialType.HasFlag(AdType.AdInterstitialType.ImobileText))
            ImobileTextPopupShow();
    }
    /// <summary>
    /// With no arguments, an empty tag is passed, which matches every icon. Otherwise each tag is
    /// shown in turn by exact name.
    /// </summary>
    public void IconShow(params string[] tag)
    {
        if (IconType == AdType.AdIconType.Nend)
        {
            if (tag.Length == 0)
                NendIconShow(string.Empty);
            for (int i = 0; i < tag.Length; i++)
            {
                NendIconShow(tag[i]);
            }
        }
        if (IconType == AdType.AdIconType.WebView)
        {
            if (tag.Length == 0)
                WebViewIconShow(string.Empty);
            for (int i = 0; i < tag.Length; i++)
            {
                WebViewIconShow(tag[i]);
            }
        }
    }
    public void IconHide(params string[] tag)
    {
        if (IconType == AdType.AdIconType.Nend)
        {
            if (tag.Length == 0)
                NendIconHide(string.Empty);
            for (int i = 0; i < tag.Length; i++)
            {
                NendIconHide(tag[i]);
            }
        }
        if (IconType == AdType.AdIconType.WebView)
        {
            if (tag.Length == 0)
                WebViewIconHide(string.Empty);
            for (int i = 0; i < tag.Length; i++)
            {
                WebViewIconHide(tag[i]);
            }
        }
    }
    public void MoreAppShow()
    {
        // Raised before the wall opens, so the next interstitial show call consumes it and returns
        // without showing an ad.
        IsExclusion = true;
        Debug.Log("AdManager->MoreAppShow");

        if (WallType == AdType.AdWallType.App)
            ApppWallShow();
        else if (WallType == AdType.AdWallType.Imobile)
            ImobileWallShow();
    }
    public void MovieShow(Action endaction)
    {
        if (MovieType == AdType.AdMovieType.Imobile)
        {
            ImobileMovieShow(endaction); 
        }
    }
    #endregion

    /// <summary>
    /// 基本フロー
    /// 広告許可の取得
    /// 2Dカメラの取得
    /// 各広告を初期化
    /// </summary>
    public void Init()
    {
        // Set at the start so a later Awake skips Init even if something below throws.
        isinit = true;
        // Any stored value other than "adon" turns ads off. A missing key counts as "adon".
        IsAd = (PlayerPrefs.GetString("adenable", "adon") == "adon") ? true : false;

        Debug.Log("IsAd---->" + IsAd);
        // Requires a tk2dCamera on this object or a child. AdCamera, taken from it, is the camera
        // every marker-to-screen projection below uses.
        Camera2D = transform.GetComponentInChildren<tk2dCamera>();
        AdCamera = Camera2D.camera;

        // Types and parameters are loaded even when ads are off, because the banner init below
        // still reads nenddata.
        AdSettingLoad();

        // With ads off, only nend banners are created, whatever BannerType says. Rectangle, icon
        // and interstitial objects are never made, so their dictionaries stay empty and their init
        // flags stay clear.
        if (!IsAd)
        {
            NendBannerInit();
            return;
        }

        AdInit();
    }

    #region NendAd
    /// <summary>
    /// nend広告の読込み
    /// </summary>
    void NendBannerInit()
    {
        // An empty BannersList creates nothing and logs nothing; the dictionary simply stays
        // empty.
        if (nenddata.BannersList.Count > 0)
        {
            for (int i = 0; i < nenddata.BannersList.Count; i++)
            {
                GameObject banner = new GameObject();
                // The index is formatted as two digits, for example NendAdBanner00 and
                // NendAdBanner01, so the objects sort in creation order in the hierarchy.
                banner.name = "NendAdBanner" + i.ToString("d2");
                banner.transform.parent = transform;
                banner.transform.position = Vector3.zero;
                NendAdBanner adbanner = banner.AddComponent<NendAdBanner>();
                adbanner.SetParams(nenddata.BannersList[i].パラメータ);
                // All five handlers attached here only write log lines; no state changes on load,
                // receive, failure, click or return.
                adbanner.AdLoaded += OnFinishLoadBannerAd;
                // 以下オプションイベント
                adbanner.AdReceived += OnReceiveBannerAd;
                adbanner.AdFailedToReceive += OnFailToReceiveBannerAd;
                adbanner.AdClicked += OnClickBannerAd;
                adbanner.AdBacked += OnDismissScreen;

                if (!nendbanner_list.ContainsKey(nenddata.BannersList[i].name))
                {
                    nendbanner_list.Add(nenddata.BannersList[i].name, adbanner);
                }
            }
            Debug.Log("Nend------->Banner Init/" + nendbanner_list.Count);
        }
    }

    public void OnFinishLoadBannerAd(object sender, EventArgs args) { Debug.Log("バナー広告のロードが完了しました。"); }
    public void OnClickBannerAd(object sender, EventArgs args) { Debug.Log("バナー広告がクリックされました。"); }
    public void OnReceiveBannerAd(object sender, EventArgs args) { Debug.Log("バナー広告の受信に成功しました。"); }
    public void OnFailToReceiveBannerAd(object sender, NendAdErrorEventArgs args) { Debug.Log("バナー広告の受信に失敗しました。エラーメッセージ: " + args.Message); }
    public void OnDismissScreen(object sender, EventArgs args) { Debug.Log("バナー広告が画面上に復帰しました。"); }

    /// <summary>
    /// nend広告の読込み
    /// </summary>
    void NendRectangleInit()
    {
        // Margins are computed first for every rectangle entry, then NendRectangleCreate builds
        // all rectangles at once from RectangleList.
        if (nenddata.RectangleList.Count > 0)
        {
            // Marker sprites are looked up among the manager's direct children; ad objects also
            // end up there, and the null check on AdSpriteBase skips them.
            Transform obj = transform;
            for (int i = 0; i < nenddata.RectangleList.Count; i++)
            {
                AdSetting.Nend.BannerList data = nenddata.RectangleList[i];
                // Only entries whose GetBitGravity result is 64 or more get margins from markers;
                // the rest keep the margins already in their settings.
                if (MyExtention.GetBitGravity(data.パラメータ.gravity) >= 64)
                {
                    // Children are visited sorted by name. If two markers share a basetag, the one
                    // that sorts last writes the margins last, and its values are the ones used.
                    foreach (Transform child in obj.Cast<Transform>().OrderBy(t => t.name))
                    {
                        AdSpriteBase adsprite = child.GetComponent<AdSpriteBase>();

                        if (adsprite != null)
                        {
                            List<AdSpriteBase.BaseObj> baseobjlist = adsprite.BaseObjList;
                            // A marker is used only when its basetag equals the entry's name and
                            // adjustSize is on; in addition, only the 300x250 size is positioned
                            // from markers.
                            if (adsprite.basetag == data.name && data.パラメータ.adjustSize == true)
                            {
                                if (data.パラメータ.size == NendBannerParam.BannerSize.SIZE_300x250)
                                {
                                    // The o < 1 bound means only the first base object of a marker
                                    // sets the rectangle's position.
                                    for (int o = 0; o < baseobjlist.Count && o < 1; o++)
                                    {

                                        Bounds baserect = baseobjlist[o].RenderBox;

                                        // Each edge is projected through AdCamera from a point on
                                        // one world axis, and only that one screen coordinate is
                                        // read. The value is truncated to int and then scaled by
                                        // DpiRatio. For example, on a 720x1280 screen with ratio 1
                                        // and a box spanning screen x 210 to 510 and y 400 to 650,
                                        // left 210, top 630, right 210 and bottom 400 give each
                                        // side's distance from its own screen edge.
                                        float left = (int)AdCamera.WorldToScreenPoint(Vector3.right * baserect.min.x).x * DeviceInfo.DpiRatio;
                                        float top = (Screen.height - (int)AdCamera.WorldToScreenPoint(Vector3.up * baserect.max.y).y) * DeviceInfo.DpiRatio;
                                        float right = (Screen.width - (int)AdCamera.WorldToScreenPoint(Vector3.right * baserect.max.x).x) * DeviceInfo.DpiRatio;
                                        float bottom = (int)AdCamera.WorldToScreenPoint(Vector3.up * baserect.min.y).y * DeviceInfo.DpiRatio;

                                        // NendRectangleCreate reads RectangleList again and passes
                                        // each entry's parameters to SetParams, which is how these
                                        // margins reach the banner.
                                        data.パラメータ.margin.left = left;
                                        data.パラメータ.margin.top = top;
                                        data.パラメータ.margin.right = right;
                                        data.パラメータ.margin.bottom = bottom;
                                    }
                                }
                            }
                        }
                    }

                }
            }
            // Runs once, after every entry has been processed, and only when RectangleList is
            // non-empty.
            NendRectangleCreate();
        }
    }
    /// <summary>
    /// Builds one NendAdBanner per rectangle entry, in list order, whether or not margins were
    /// computed for it.
    /// </summary>
    void NendRectangleCreate()
    {
        for (int i = 0; i < nenddata.RectangleList.Count; i++)
        {
            AdSetting.Nend.BannerList data = nenddata.RectangleList[i];
            GameObject rect = new GameObject();
            rect.name = "NendAdRectangle" + i.ToString("d2");
            rect.transform.parent = transform;
            rect.transform.position = Vector3.zero;
            NendAdBanner adbanner = rect.AddComponent<NendAdBanner>();
            adbanner.SetParams(data.パラメータ);
            adbanner.AdLoaded += OnFinishLoadRectangleAd;
            // 以下オプションイベント
            adbanner.AdReceived += OnReceiveRectangleAd;
            adbanner.AdFailedToReceive += OnFailToReceiveRectangleAd;
            adbanner.AdClicked += OnClickRectangleAd;
            adbanner.AdBacked += OnRectangleDismissScreen;

            if (!nendrectangle_list.ContainsKey(data.name))
            {
                nendrectangle_list.Add(data.name, adbanner);
            }
        }
        Debug.Log("Nend------->Rectangle Init/" + nendrectangle_list.Count);
    }

    public void OnFinishLoadRectangleAd(object sender, EventArgs args) { Debug.Log("レクタングル広告のロードが完了しました。"); }
    public void OnClickRectangleAd(object sender, EventArgs args) { Debug.Log("レクタングル広告がクリックされました。"); }
    public void OnReceiveRectangleAd(object sender, EventArgs args) { Debug.Log("レクタングル広告の受信に成功しました。"); }
    public void OnFailToReceiveRectangleAd(object sender, NendAdErrorEventArgs args) { Debug.Log("レクタングル広告の受信に失敗しました。エラーメッセージ: " + args.Message); }
    public void OnRectangleDismissScreen(object sender, EventArgs args) { Debug.Log("レクタングル広告が画面上に復帰しました。"); }

    /// <summary>
    /// Iterates the whole dictionary, so an empty or null tag reaches every entry, while a named
    /// tag matches at most one key.
    /// </summary>
    public void NendBannerShow(string tag = "")
    {
        foreach (KeyValuePair<string, NendAdBanner> dic in nendbanner_list)
        {
            if (dic.Key == tag || string.IsNullOrEmpty(tag))
            {
                dic.Value.Show();
            }
        }
    }

    public void NendBannerHide(string tag = "")
    {
        foreach (KeyValuePair<string, NendAdBanner> dic in nendbanner_list)
        {
            if (dic.Key == tag || string.IsNullOrEmpty(tag))
            {
                dic.Value.Hide();
            }
        }
    }

    public void NendRectangleShow(string tag = "")
    {
        foreach (KeyValuePair<string, NendAdBanner> dic in nendrectangle_list)
        {
            if (dic.Key == tag || string.IsNullOrEmpty(tag))
            {
                dic.Value.Show();
            }
        }
    }

    public void NendRectangleHide(string tag = "")
    {
        foreach (KeyValuePair<string, NendAdBanner> dic in nendrectangle_list)
        {
            if (dic.Key == tag || string.IsNullOrEmpty(tag))
            {
                dic.Value.Hide();
            }
        }
    }

    void NendIconInit()
    {
        // NendIconCheck rejects an empty list, and a first entry with no icon parameters, before
        // any marker work or object creation happens.
        if (!NendIconCheck(nenddata.IconsList)) return;
        // The ratio is read once and reused for every icon's margins.
        float dpi = DeviceInfo.DpiRatio;
        Transform obj = transform;
        if (nenddata.IconsList.Count > 0)
        {
            for (int i = 0; i < nenddata.IconsList.Count; i++)
            {
                AdSetting.Nend.IconList data = nenddata.IconsList[i];

                foreach (Transform child in obj.Cast<Transform>().OrderBy(t => t.name))
                {
                    AdSpriteBase adsprite = child.GetComponent<AdSpriteBase>();

                    if (adsprite != null)
                    {
                        // Pointinit is called with the camera on every marker sprite, whatever its
                        // tag, before its BaseObjList is read.
                        adsprite.Pointinit(AdCamera);
                        List<AdSpriteBase.BaseObj> baseobjlist = adsprite.BaseObjList;
                        if (adsprite.basetag == data.name)
                        {
                            // Fills at most six icons, and never more than the entry has icon
                            // slots or the marker has base objects. For example, 4 slots and 6
                            // base objects give 4 icons.
                            for (int j = 0; j < data.パラメータ.icon.Length && j < baseobjlist.Count && j < 6; j++)
                            {
                                Bounds baserect = baseobjlist[j].RenderBox;

                                // Here right and bottom are not subtracted from the screen size,
                                // so right is the box's own right edge in scaled screen pixels and
                                // bottom is its lower edge from the screen bottom. Only top is
                                // measured from the opposite edge.
                                float left = (int)AdCamera.WorldToScreenPoint(Vector3.right * baserect.min.x).x * dpi;
                                float top = (Screen.height - (int)AdCamera.WorldToScreenPoint(Vector3.up * baserect.max.y).y) * dpi;
                                float right = (int)AdCamera.WorldToScreenPoint(Vector3.right * baserect.max.x).x * dpi;
                                float bottom = (int)AdCamera.WorldToScreenPoint(Vector3.up * baserect.min.y).y * dpi;

                                data.パラメータ.icon[j].margin.left = left;
                                data.パラメータ.icon[j].margin.top = top;
                                data.パラメータ.icon[j].margin.right = right;
                                data.パラメータ.icon[j].margin.bottom = bottom;
                                // The width becomes the icon size. For example, left 100 and right
                                // 196 at ratio 1 give a size of 96.
                                data.パラメータ.icon[j].size = (int)(right - left);
                            }
                        }
                    }
                }
            }
            NendIconCreate();
        }
    }
    void NendIconCreate()
    {
        for (int i = 0; i < nenddata.IconsList.Count; i++)
        {
            AdSetting.Nend.IconList data = nenddata.IconsList[i];
            GameObject icon = new GameObject();
            icon.name = "NendAdIcon" + i.ToString("d2");
            icon.transform.parent = transform;
            icon.transform.position = Vector3.zero;
            NendAdIcon adicon = icon.AddComponent<NendAdIcon>();
            adicon.SetParams(data.パラメータ);

            if (!nendicon_list.ContainsKey(data.name))
            {
                nendicon_list.Add(data.name, adicon);
            }
        }
        Debug.Log("Nend------->Icon Init/" + nendicon_list.Count);
    }
    /// <summary>
    /// Only the first entry's icon array is inspected; later entries with empty arrays pass this
    /// check.
    /// </summary>
    bool NendIconCheck(List<AdSetting.Nend.IconList> icondata)
    {
        if (icondata.Count == 0)
            return false;
        if (icondata[0].パラメータ.icon.Length == 0)
        {
            Debug.LogWarning("AdManager------->Nendアイコンのパラメータで不足しているデータがあります！");
            return false;
        }
        return true;
    }

    void NendIconShow(string tag = "")
    {
        foreach (KeyValuePair<string, NendAdIcon> dic in nendicon_list)
        {
            if (dic.Key == tag || string.IsNullOrEmpty(tag))
            {
                dic.Value.Show();
            }
        }
    }

    void NendIconHide(string tag = "")
    {
        foreach (KeyValuePair<string, NendAdIcon> dic in nendicon_list)
        {
            if (dic.Key == tag || string.IsNullOrEmpty(tag))
            {
                dic.Value.Hide();
            }
        }
    }

    void NendInterstitialInit()
    {
        NendInterParam data = nenddata.Interstitial;
        // TEST mode uses the fixed key and spot literals. Any other mode takes the android
        // account's apiKey, and its spotID converted to a string.
        if (data.mode == AdSetting.Nend.IntertialMode.TEST)
        {
            interid.apiKey = "YOUR_NEND_TEST_API_KEY";
            interid.spotID = "YOUR_NEND_TEST_SPOT_ID";
        }
        else
        {
            interid.apiKey = data.account.android.apiKey;
            interid.spotID = data.account.android.spotID.ToString();
        }

        // The load request is made at init time; the handlers are attached right after it.
        NendAdInterstitial.Instance.Load(interid.apiKey, interid.spotID);
        Debug.Log("NendInter->apiKey->" + interid.apiKey + "/spotID->" + interid.spotID);

        NendAdInterstitial.Instance.AdLoaded += OnFinishLoadInterstitialAd;
        NendAdInterstitial.Instance.AdShown += OnShowInterstitialAd;
        NendAdInterstitial.Instance.AdClicked += OnClickInterstitialAd;

        // The Nend bit is set only after Load is called, so NendInterstitialShow refuses to show
        // until this method has run.
        isinterinit |= InterFlag.Nend;
    }
    public void NendInterstitialShow()
    {
        // The exclusion flag is checked and cleared before the init check, so a pending exclusion
        // is consumed even when the Nend interstitial was never set up.
        if (IsExclusion)
        {
            IsExclusion = false;
            return;
        }

        if (!isinterinit.HasFlag(InterFlag.Nend))
        {
            Debug.LogWarning("AdManager----->NendInter Init Err");
            return;
        }
        Debug.Log("NendInter->spotID->" + interid.spotID);
        NendAdInterstitial.Instance.Show(interid.spotID);
    }

    public void OnFinishLoadInterstitialAd(object sender, NendAdInterstitialLoadEventArgs args)
    {
        // Only writes logs: a normal log on success, warnings for the three failure codes, and
        // nothing for any other status.
        switch (args.StatusCode)
        {
            case NendAdInterstitialStatusCode.SUCCESS:
                Debug.Log("広告のロード完了イベントを受け取りました。");
                break;
            case NendAdInterstitialStatusCode.INVALID_RESPONSE_TYPE:
                Debug.LogWarning("不正な広告タイプです。");
                break;
            case NendAdInterstitialStatusCode.FAILED_AD_REQUEST:
                Debug.LogWarning("抽選リクエストに失敗しました。");
                break;
            case NendAdInterstitialStatusCode.FAILED_AD_DOWNLOAD:
                Debug.LogWarning("広告のロードに失敗しました。");
                break;
            default:
                break;
        }
    }

    public void OnClickInterstitialAd(object sender, NendAdInterstitialClickEventArgs args)
    {
        Debug.Log("広告のクリックイベントを受け取りました。");
    }

    public void OnShowInterstitialAd(object sender, NendAdInterstitialShowEventArgs args)
    {
        Debug.Log("広告の表示イベントを受け取りました。");
    }
    #endregion

    #region WebViewAd
    void WebViewBannerInit()
    {
        if (webviewdata.BannersList.Count > 0)
        {
            for (int i = 0; i < webviewdata.BannersList.Count; i++)
            {
                var data = webviewdata.BannersList[i];
                GameObject banner = new GameObject();
                banner.name = "WebViewAdBanner" + i.ToString("d2");
                banner.transform.parent = transform;
                banner.transform.position = Vector3.zero;
                AdWebViewBanner adbanner = banner.AddComponent<AdWebViewBanner>();

                adbanner.BannerInit(data);
                if (!webviewbanner_list.ContainsKey(data.name))
                {
                    webviewbanner_list.Add(data.name, adbanner);
                }
            }
            Debug.Log("WebView------->Banner Init/" + webviewbanner_list.Count);
        }
    }
    void WebViewRectangleInit()
    {
        if (webviewdata.RectangleList.Count > 0)
        {
            Transform obj = transform;
            for (int i = 0; i < webviewdata.RectangleList.Count; i++)
            {
                AdSetting.WebView.BannerList data = webviewdata.RectangleList[i];

                int left = 0;
                int top = 0;
                int right = 0;
                int bottom = 0;


                // CUSTOM positions the rectangle from the matching marker's first base object.
                // CENTER uses fixed arithmetic. Any other gravity keeps all four margins at zero
                // before SetMargin.
                if (data.gravity == AdSetting.WebView.Gravity.CUSTOM)
                {
                    foreach (Transform child in obj.Cast<Transform>().OrderBy(t => t.name))
                    {
                        AdSpriteBase adsprite = child.GetComponent<AdSpriteBase>();

                        if (adsprite != null)
                        {
                            List<AdSpriteBase.BaseObj> baseobjlist = adsprite.BaseObjList;
                            if (adsprite.basetag == data.name)
                            {
                                for (int j = 0; j < baseobjlist.Count && j < 1; j++)
                                {

                                    Bounds baserect = baseobjlist[j].RenderBox;

                                    // The screen coordinate is scaled by WebDpiRatio and then
                                    // rounded up. Top and right then subtract that scaled value
                                    // from the unscaled Screen.height and Screen.width.
                                    left = Mathf.CeilToInt(AdCamera.WorldToScreenPoint(Vector3.right * baserect.min.x).x * DeviceInfo.WebDpiRatio);
                                    top = Screen.height - Mathf.CeilToInt(AdCamera.WorldToScreenPoint(Vector3.up * baserect.max.y).y * DeviceInfo.WebDpiRatio);
                                    right = Screen.width - Mathf.CeilToInt(AdCamera.WorldToScreenPoint(Vector3.right * baserect.max.x).x * DeviceInfo.WebDpiRatio);
                                    bottom = Mathf.CeilToInt(AdCamera.WorldToScreenPoint(Vector3.up * baserect.min.y).y * DeviceInfo.WebDpiRatio);
                                }
                            }
                        }
                    }
                }
                else if (data.gravity == AdSetting.WebView.Gravity.CENTER)
                {
                    // Centres a 300 by 250 box scaled by WebDpiRatio. Screen.width / 2 is integer
                    // division. For example, at 720x1280 with ratio 2, left and right both come
                    // out at 60, and top and bottom both at 390, which leaves a 600 by 500 hole in
                    // the middle.
                    left = Mathf.CeilToInt(Screen.width / 2 - 150 * DeviceInfo.WebDpiRatio);
                    top = Screen.height - Mathf.CeilToInt(Screen.height / 2 + 125 * DeviceInfo.WebDpiRatio);
                    right = Screen.width - Mathf.CeilToInt(Screen.width / 2 + 150 * DeviceInfo.WebDpiRatio);
                    bottom = Mathf.CeilToInt(Screen.height / 2 - 125 * DeviceInfo.WebDpiRatio);
                }

                // Runs for every entry, so non-matching gravities store zero margins on all sides.
                data.margin.SetMargin(left, top, right, bottom);
            }
            // WebViewRectangleCreate then passes each RectangleList entry to RectangleInit, in
            // list order.
            WebViewRectangleCreate();
        }
    }
    void WebViewRectangleCreate()
    {
        for (int i = 0; i < webviewdata.RectangleList.Count; i++)
        {
            var data = webviewdata.RectangleList[i];
            GameObject rect = new GameObject();
            rect.name = "WebViewAdRectangle" + i.ToString("d2");
            rect.transform.parent = transform;
            rect.transform.position = Vector3.zero;
            AdWebViewBanner adrectangle = rect.AddComponent<AdWebViewBanner>();
            adrectangle.RectangleInit(data);
            if (!webviewrectangle_list.ContainsKey(data.name))
            {
                webviewrectangle_list.Add(data.name, adrectangle);
            }
        }
        Debug.Log("WebView------->Rectangle Init/" + webviewrectangle_list.Count);
    }

    public void WebViewBannerShow(string tag = "")
    {
        foreach (KeyValuePair<string, AdWebViewBanner> dic in webviewbanner_list)
        {
            if (dic.Key == tag || string.IsNullOrEmpty(tag))
            {
                dic.Value.Show();
            }
        }
    }

    public void WebViewBannerHide(string tag = "")
    {
        foreach (KeyValuePair<string, AdWebViewBanner> dic in webviewbanner_list)
        {
            if (dic.Key == tag || string.IsNullOrEmpty(tag))
            {
                dic.Value.Hide();
            }
        }
    }

    public void WebViewRectangleShow(string tag = "")
    {
        foreach (KeyValuePair<string, AdWebViewBanner> dic in webviewrectangle_list)
        {
            if (dic.Key == tag || string.IsNullOrEmpty(tag))
            {
                dic.Value.Show();
            }
        }
    }

    public void WebViewRectangleHide(string tag = "")
    {
        foreach (KeyValuePair<string, AdWebViewBanner> dic in webviewrectangle_list)
        {
            if (dic.Key == tag || string.IsNullOrEmpty(tag))
            {
                dic.Value.Hide();
            }
        }
    }

    void WebViewIconInit()
    {
        Transform obj = transform;
        if (webviewdata.IconList.Count > 0)
        {
            for (int i = 0; i < webviewdata.IconList.Count; i++)
            {
                AdSetting.WebView.Icon data = webviewdata.IconList[i];

                // As with the nend icons, Pointinit runs on every marker sprite, but only the
                // first base object of a marker whose tag matches is used here.
                foreach (Transform child in obj.Cast<Transform>().OrderBy(t => t.name))
                {
                    AdSpriteBase adsprite = child.GetComponent<AdSpriteBase>();

                    if (adsprite != null)
                    {
                        adsprite.Pointinit(AdCamera);
                        List<AdSpriteBase.BaseObj> baseobjlist = adsprite.BaseObjList;
                        if (adsprite.basetag == data.name)
                        {
                            for (int j = 0; j < baseobjlist.Count && j < 1; j++)
                            {

                                Bounds baserect = baseobjlist[j].RenderBox;

                                // No DPI scaling is applied to WebView icons: the margins are raw
                                // screen pixels, rounded up, with top and right measured from the
                                // far edges.
                                int left = Mathf.CeilToInt(AdCamera.WorldToScreenPoint(Vector3.right * baserect.min.x).x);
                                int top = Screen.height - Mathf.CeilToInt(AdCamera.WorldToScreenPoint(Vector3.up * baserect.max.y).y);
                                int right = Screen.width - Mathf.CeilToInt(AdCamera.WorldToScreenPoint(Vector3.right * baserect.max.x).x);
                                int bottom = Mathf.CeilToInt(AdCamera.WorldToScreenPoint(Vector3.up * baserect.min.y).y);

                                data.margin.SetMargin(left, top, right, bottom);
                            }
                        }
                    }
                }
            }
            WebViewIconCreate();
        }
    }
    void WebViewIconCreate()
    {
        for (int i = 0; i < webviewdata.IconList.Count; i++)
        {
            var data = webviewdata.IconList[i];
            GameObject icon = new GameObject();
            icon.name = "WebViewAdIcon" + i.ToString("d2");
            icon.transform.parent = transform;
            icon.transform.position = Vector3.zero;
            AdWebViewIcon adicon = icon.AddComponent<AdWebViewIcon>();
            adicon.Init(data);

            // The duplicate rule matches the other dictionaries: the first entry with a name is
            // kept, and later same-named icons are created but never registered.
            if (!webviewicon_list.ContainsKey(data.name))
            {
                webviewicon_list.Add(data.name, adicon);
            }
        }
        Debug.Log("WebView------->Icon Init/" + webviewicon_list.Count);
    }
    public void WebViewIconShow(string tag = "")
    {
        foreach (KeyValuePair<string, AdWebViewIcon> dic in webviewicon_list)
        {
            if (dic.Key == tag || string.IsNullOrEmpty(tag))
            {
                dic.Value.Show();
            }
        }
    }

    public void WebViewIconHide(string tag = "")
    {
        foreach (KeyValuePair<string, AdWebViewIcon> dic in webviewicon_list)
        {
            if (dic.Key == tag || string.IsNullOrEmpty(tag))
            {
                dic.Value.Hide();
            }
        }
    }
    #endregion

    #region GoodAd
    void GoodAdInit()
    {
        // The plugin object is parented under the manager so it shares the manager's lifetime and
        // hierarchy.
        GoodAdPlugin plugin = new GameObject("GoodAd").AddComponent<GoodAdPlugin>();
        plugin.transform.parent = transform;
        plugin.transform.localPosition = Vector3.zero;

        // The manager's own GameObject is passed to the plugin's static Init. The GoodAd bit is
        // set right after that call returns.
        GoodAdPlugin.Init(gameObject);
        isinterinit |= InterFlag.GoodAd;
    }
    public void GoodAdShow()
    {
        // Unlike the Nend path, the init check comes before the exclusion check, so a pending
        // exclusion survives a call made before GoodAd was initialized.
        if (!isinterinit.HasFlag(InterFlag.GoodAd))
        {
            Debug.Log("GoodAdShow------>Not Init Err");
            return;
        }
        if (IsExclusion)
        {
            IsExclusion = false;
            return;
        }
        GoodAdPlugin.GoodAdShow();
    }
    void PlayGoodAdMovie()
    {
        // All audio is paused only when an AudioController instance exists; the playmovie callback
        // runs afterwards.
        if (SingletonMonoBehaviour<AudioController>.Instance != null)
            AudioController.PauseAll(0.0f);
        if (goodAdCallBack.playmovie != null)
            goodAdCallBack.playmovie();
    }
    void EndedGoodAdMovie()
    {
        // Resumes the audio paused by PlayGoodAdMovie, again only if the controller exists, before
        // calling the endedmovie callback.
        if (SingletonMonoBehaviour<AudioController>.Instance != null)
            AudioController.UnpauseAll(0.0f);
        if (goodAdCallBack.endedmovie != null)
            goodAdCallBack.endedmovie();
    }
    void ReturnNoAd()
    {
        Debug.LogWarning("GoodAd広告の取得に失敗しました");
        // Logs a warning and then calls the failedad callback, if one is set.
        if (goodAdCallBack.failedad != null)
            goodAdCallBack.failedad();
    }
    #endregion
    #region Appp
    void ApppInit()
    {
        // Hands the whole Appp settings block to ApppUtility; ApppWallShow relies on this having
        // run when WallType is App.
        ApppUtility.WallInit(apppdata);
    }

    void ApppWallShow()
    {
        ApppUtility.WallShow();
    }
    #endregion

    #region ImobileAd
    void ImobileBannerInit()
    {
        if (imobiledata.BannersList.Count > 0)
        {
            for (int i = 0; i < imobiledata.BannersList.Count; i++)
            {
                // Setting name through the component renames its new GameObject, giving names such
                // as ImobileAdBanner00.
                ImobileAdBanner banner = new GameObject().AddComponent<ImobileAdBanner>();
                banner.name = "ImobileAdBanner" + i.ToString("d2");
                banner.transform.parent = transform;
                banner.transform.position = Vector3.zero;
                // Each banner receives both the whole i-mobile settings block and its own entry.
                banner.SetParams(imobiledata, imobiledata.BannersList[i]);
                if (!imobilebanner_list.ContainsKey(imobiledata.BannersList[i].name))
                {
                    imobilebanner_list.Add(imobiledata.BannersList[i].name, banner);
                }
            }
            Debug.Log("Imobile------->Banner Init/" + imobilebanner_list.Count);
        }
    }

    public void ImobileBannerShow(string tag = "")
    {
        foreach (KeyValuePair<string, ImobileAdBanner> dic in imobilebanner_list)
        {
            if (dic.Key == tag || string.IsNullOrEmpty(tag))
            {
                dic.Value.Show();
            }
        }
    }

    public void ImobileBannerHide(string tag = "")
    {
        foreach (KeyValuePair<string, ImobileAdBanner> dic in imobilebanner_list)
        {
            if (dic.Key == tag || string.IsNullOrEmpty(tag))
            {
                dic.Value.Hide();
            }
        }
    }
    void ImobileRectangleInit()
    {
        // i-mobile rectangles take no marker-based margins; each entry goes straight to SetParams
        // with its stored settings.
        if (imobiledata.RectangleList.Count > 0)
        {
            ImobileRectangleCreate();
        }
    }
    void ImobileRectangleCreate()
    {
        for (int i = 0; i < imobiledata.RectangleList.Count; i++)
        {
            AdSetting.Imobile.BannerList data = imobiledata.RectangleList[i];
            ImobileAdBanner rect = new GameObject().AddComponent<ImobileAdBanner>();
            rect.name = "ImobileAdRectangle" + i.ToString("d2");
            rect.transform.parent = transform;
            rect.transform.position = Vector3.zero;
            rect.SetParams(imobiledata, data);

            if (!imobilerectangle_list.ContainsKey(data.name))
            {
                imobilerectangle_list.Add(data.name, rect);
            }
        }
        Debug.Log("Imobile------->Rectangle Init/" + imobilerectangle_list.Count);

    }
    public void ImobileRectangleShow(string tag = "")
    {
        foreach (KeyValuePair<string, ImobileAdBanner> dic in imobilerectangle_list)
        {
            if (dic.Key == tag || string.IsNullOrEmpty(tag))
            {
                dic.Value.Show();
            }
        }
    }
    public void ImobileRectangleHide(string tag = "")
    {
        foreach (KeyValuePair<string, ImobileAdBanner> dic in imobilerectangle_list)
        {
            if (dic.Key == tag || string.IsNullOrEmpty(tag))
            {
                dic.Value.Hide();
            }
        }
    }
    public void ImobileMovieShow(Action endaction)
    {
    }
    public void ImobileInterstitialInit()
    {
        // Only one interstitial object is kept; calling this again replaces the reference and
        // leaves the earlier object in place under the manager.
        inter = new GameObject().AddComponent<ImobileAdFullScreen>();
        inter.name = "ImobileInterstitial";
        inter.transform.parent = transform;
        inter.SetParams(ImobileAdFullScreen.Type.Interstitial, imobiledata);

        isinterinit |= InterFlag.Imobile;
    }
    public void ImobileInterstitialShow()
    {
        // Returns silently, with no log, when the Imobile bit is missing. Only after that is a
        // pending exclusion consumed.
        if (!isinterinit.HasFlag(InterFlag.Imobile))
            return;
        if (IsExclusion)
        {
            IsExclusion = false;
            return;
        }
        inter.Show();
    }
    public void ImobileWallInit()
    {
        wall = new GameObject().AddComponent<ImobileAdFullScreen>();
        wall.name = "ImobileWal";
        wall.transform.parent = transform;
        wall.SetParams(ImobileAdFullScreen.Type.Wall, imobiledata);

        wallinit = true;
    }
    public void ImobileWallShow()
    {
        // The wall is gated by its own bool rather than by an InterFlag bit, and it ignores
        // IsExclusion, which MoreAppShow has just set.
        if (!wallinit)
            return;
        wall.Show();
    }
    public void ImobileTextPopupInit()
    {
        textpop = new GameObject().AddComponent<ImobileAdFullScreen>();
        textpop.name = "ImobileTextPopup";
        textpop.transform.parent = transform;
        textpop.SetParams(ImobileAdFullScreen.Type.TextPopup, imobiledata);

        isinterinit |= InterFlag.ImobilePop;
    }
    public void ImobileTextPopupShow()
    {
        // Uses the ImobilePop bit, which only ImobileTextPopupInit sets, and then follows the same
        // exclusion handling as the interstitial.
        if (!isinterinit.HasFlag(InterFlag.ImobilePop))
            return;
        if (IsExclusion)
        {
            IsExclusion = false;
            return;
        }
        textpop.Show();
    }
    /// <summary>
    /// Created by the i-mobile init methods and used only through their matching Show methods,
    /// which check an init flag before touching them.
    /// </summary>
    ImobileAdFullScreen inter;
    ImobileAdFullScreen textpop;
    ImobileAdFullScreen wall;
    bool wallinit;
    #endregion
}
