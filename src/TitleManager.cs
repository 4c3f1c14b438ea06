/*
 * Drives the title screen. Start fades the overlay out and then shows actPackage and a banner when
 * allowed, reads ending flags from PlayerPrefs to pick the title artwork and logo, and starts the
 * title music. Button handlers play a sound and call ChangeScene, which fades the overlay back in
 * and loads the scene when the fade finishes. isChanging blocks repeated presses.
 */
using UnityEngine;
using EscapeGameData;

public class TitleManager : MonoBehaviour 
{
	private enum LoadSceneName
	{
		OP,st1,
	}

	#region Up Inspector
	[SerializeField] private ActPackage actPackage;
	[SerializeField] private UISprite fadesprite;
	[SerializeField] private UI2DSprite moreAppBtn;
	[SerializeField] private LoadSceneName loadSceneName;
	[SerializeField] private Sprite[] picture;
	[SerializeField] private UI2DSprite titleSprite;

	[SerializeField] private Sprite[] logoSprite;
	[SerializeField] private UI2DSprite titleLogo;
	#endregion

	private bool isFromToBadEnd { get; set; }
	private bool isFromToTrueEnd { get; set; }
	private bool isTrueEnd { get; set; }

	#region Method Life Cycle
	private void Start()
	{
		if(!fadesprite.ActiveSelf())
		{
			fadesprite.SetActive(true);
		}

		StartCoroutine(MyEffect.AlphaFade(fadesprite, 0.8f, 0f, () =>
		{
			fadesprite.InVailCollider();
			if(actPackage.EnableDisplay())
			{
				actPackage.Display();
			}
			if(!AdManager.IsAd && Singleton<AdManager>.Instance != null)
			{
				Singleton<AdManager>.Instance.BannerShow("下段バナー");
			}
		}));

		PlayerPrefs.SetString("AnswerReview", "ReviewOK");
		// Flags are stored as strings, and only the exact text "true" counts; a missing key reads
		// as empty and so as false.
		isFromToBadEnd = PlayerPrefs.GetString("FromToBadEnd", string.Empty) == "true";
		isFromToTrueEnd = PlayerPrefs.GetString("FromToTrueEnd", string.Empty) == "true";
		isTrueEnd = PlayerPrefs.GetString("isTrueEnd", string.Empty) == "true";

		SetTitlePicture();

		AudioController.StopMusic();
		AudioController.PlayMusic("さわやかな光");
	}
	#endregion Method Life Cycle

	#region  Title: Picture/Logo method 
	private void SetTitlePicture()
	{
		// Priority is the bad-end flag, then the two true-end flags, then a random pick.
		// Random.Range(0, 2) with ints excludes 2, so the pick is 0 or 1, and picture needs at
		// least four entries.
		int pictureIndex = 0;
		if(isFromToBadEnd)
		{
			pictureIndex = 3;
		}
		else if(isFromToTrueEnd)
		{
			pictureIndex = 2;
		}
		else if(isTrueEnd)
		{
			pictureIndex = 2;
		}
		else
		{
			pictureIndex = Random.Range(0, 2);
		}
		titleSprite.sprite2D = picture[pictureIndex];

		// Only index 2 switches the logo to logoSprite[1], so a bad-end visit keeps the default
		// logo.
		if(pictureIndex == 2) SetTrueTitleLogo();
	}

	private void SetTrueTitleLogo()
	{
		titleLogo.sprite2D = logoSprite[1];
		titleLogo.MakePixelPerfect();
	}
	#endregion Title: Picture/Logo method

	#region Panel Method 
	public void OnActPackageClose()
	{
		AudioController.Play("アイテム選択,入手_セリフ_アップ画面_タップ,閉じるボタン");
		actPackage.Close();
	}

	#endregion Panel Method 
	

	#region Scene Change
	private bool isChanging { get; set; }

	private void ChangeScene(string _name)
	{
		if(isChanging)
		{
			return;
		}
		// Set before the fade starts, so a second press during the fade returns early. It is never
		// reset here, because the scene loads once the fade ends.
		isChanging = true;

		if(!fadesprite.ActiveSelf())
		{
			fadesprite.SetActive(true);
		}
		StartCoroutine(MyEffect.AlphaFade(fadesprite, 0.8f, 255f, () =>
		{ 
			AudioController.StopMusic();
			Application.LoadLevel(_name); 
		}));
	}

	#endregion Scene Change

	#region ボタン押したときの処理
	public void OnPressStartBtn()
	{
		AudioController.Play("タイトル_メニュー_ジョイント_セレクト_リザルト_ボタン");
		ChangeScene(loadSceneName.ToString());
	}

	public void OnpressSelectBtn()
	{
		AudioController.Play("タイトル_メニュー_ジョイント_セレクト_リザルト_ボタン");
		ChangeScene("StageSelect");
	}

	public void OnPressEndingBtn()
	{
		AudioController.Play("タイトル_メニュー_ジョイント_セレクト_リザルト_ボタン");
		ChangeScene("Ending");
	}
	#endregion ボタン押したときの処理
}
