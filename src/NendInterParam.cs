/*
 * nend interstitial settings inside AdSetting. In TEST mode AdManager uses the test ids instead
 * of the account's.
 */
[System.Serializable]
public class NendInterParam
{
	public AdSetting.Nend.IntertialMode mode;
	public Account account = new Account();

	[System.Serializable]
	public class Account
	{
		public NendID android = new NendID();
	}

	[System.Serializable]
	public class NendID
	{
		public string apiKey;
		public int spotID;
	}
}
