/*
 * Keeps one persistent object that plays background music on a single looping AudioSource and
 * sound effects on a fixed pool of sources, finding clips by name in the serialized BGM and SE
 * lists. Update reapplies each source's volume every frame from the list entry for its current
 * clip, so clearing a mute flag restores volumes on the next frame.
 */
using UnityEngine;

public class SoundManager : Singleton<SoundManager>
{
	[SerializeField]
	private BGM[] bgm_list = null;
	[SerializeField]
	private SE[] se_list = null;

	public bool bgm_mute = false;
	public bool se_mute = false;

	private AudioSource bgm_source = null;
	private AudioSource[] se_source = null;
	/// <summary>
	/// Read only in Awake to size the SE pool, so later changes have no effect.
	/// </summary>
	public int se_source_num = 5;
	
    /// <summary>Awake描画前処理</summary>
	void Awake()
	{
		// Any other copy destroys itself, leaving the Instance as sole owner of the sources.
		if (this != Instance)
		{
			Destroy(this.gameObject);
			return;
		}
		DontDestroyOnLoad(this.gameObject);
		bgm_source =gameObject.AddComponent<AudioSource>();
		bgm_source.loop = true;
		se_source = new AudioSource[se_source_num];
		for (int i = 0; i < se_source.Length; i++)
		{
			se_source[i] = gameObject.AddComponent<AudioSource>();
		}
	}
	
    /// <summary>フレーム毎の呼び出し</summary>
	void Update()
	{
        
		if (bgm_mute) bgm_source.volume = 0;
		else foreach (BGM bgm in bgm_list) if (bgm_source.clip == bgm.Clip) { bgm_source.volume = bgm.volume; break; }
		if (se_mute)
		{
			foreach (AudioSource SeSource in se_source) SeSource.volume = 0;
		}
		else foreach (SE Se in se_list) foreach (AudioSource SeSource in se_source) if (SeSource.clip == Se.Clip) SeSource.volume = Se.volume;
	}
	
    /// <summary>BGMの再生</summary>	
	/// <param name="arg_name">arg_name引数名</param>
	/// <param name="arg_loop">arg_loop引数名</param>
	public void PlayBGM(string arg_name,bool arg_loop=true)
	{
		// A same-named clip still playing is left alone; a paused one fails isPlaying and is
		// restarted from the beginning.
		if (bgm_source.clip != null && bgm_source.clip.name == arg_name && bgm_source.isPlaying) return;
		foreach (BGM bgm in bgm_list)
		{
			if (bgm.Clip.name == arg_name)
			{
				bgm_source.Stop();
				bgm_source.loop = arg_loop;
				bgm_source.clip = bgm.Clip;
				bgm_source.Play();
				return;
			}
		}
		Debug.LogWarning("BGMName \"" + arg_name + "\" Not Found");
	}
	
    /// <summary>BGMの一時停止</summary>
	public void PauseBGM()
	{
		bgm_source.Pause();
	}
	
    /// <summary>BGMの停止</summary>
	public void StopBGM()
	{
		bgm_source.Stop();
	}

    /// <summary>SEの再生</summary>
	/// <param name="arg_name">arg_name引数名</param>
	public void PlaySE(string arg_name)
	{
		// A source already holding this clip is restarted, even mid-play, before any other source
		// is taken.
		foreach (AudioSource SeSource in se_source)
		{
			if (SeSource.clip != null && SeSource.clip.name == arg_name)
			{
				SeSource.Play();
				return;
			}
		}
		
		foreach (AudioSource SeSource in se_source)
		{
			// Otherwise the first idle source gets the clip; if every source is busy, the
			// not-found warning is logged too.
			if (SeSource.isPlaying) continue;
			foreach (SE Se in se_list)
			{
				if (Se.Clip.name == arg_name)
				{
					SeSource.clip = Se.Clip;
					SeSource.Play();
					return;
				}
			}
		}
		Debug.LogWarning("SEName \"" + arg_name + "\" Not Found");
	}

    /// <summary>SEの再生中かの判定</summary>
	/// <param name="arg_name">arg_name引数名</param>
	public bool IsPlaySE(string arg_name)
	{
		foreach (AudioSource SeSource in se_source)
		{
			if (SeSource.clip != null && SeSource.clip.name == arg_name)
			{
				return SeSource.isPlaying;
			}
		}
		return false;
	}

    /// <summary>SEの停止</summary>
	/// <param name="arg_name">arg_name引数名</param>
	public void StopSE(string arg_name)
	{
		foreach (AudioSource SeSource in se_source)
		{
			if (SeSource.clip != null && SeSource.clip.name == arg_name)
			{
			    SeSource.Stop();
			}
		}
	}

    /// <summary>全てのSEの停止</summary>
	public void StopAllSE()
	{
		foreach (AudioSource SeSource in se_source)
		{
			SeSource.Stop();
		}
	}
}
