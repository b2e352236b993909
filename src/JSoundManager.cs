using System.Collections;
using UnityEngine;
using Zensator.DinoTower;


namespace Zensator
{
	/// <summary>
	/// Plays the clips under DtConstValue.DefaultPath_Sound: one source for the BGM, one for
	/// effects, which overlap through PlayOneShot.
	/// </summary>
	public class JSoundManager : MonoBehaviour
	{
		public static JSoundManager Instance;

		AudioSource _bgm_source;
		AudioSource _effect_source;

		/// <summary>
		/// Name of the BGM last started, null before the first.
		/// </summary>
		public string BGMName { get; private set; }

		public void Awake()
		{
			Instance = this;

			_bgm_source = gameObject.AddComponent<AudioSource>();
			_effect_source = gameObject.AddComponent<AudioSource>();
		}

		/// <summary>
		/// Without restart, the BGM that is already playing under this name goes on undisturbed.
		/// </summary>
		public void PlayBGM(string name, bool loop, bool restart = true)
		{
			if (restart == false && BGMName == name && _bgm_source.isPlaying)
				return;

			BGMName = name;
			_bgm_source.Stop();
			_bgm_source.clip = loadClip(name);
			_bgm_source.loop = loop;
			_bgm_source.Play();
		}

		/// <summary>
		/// Plays the effect over whatever is playing, after delay seconds when one is given.
		/// </summary>
		public void PlayEffectSync(string name, float volume = 1.0f, float delay = 0.0f)
		{
			if (delay > 0.0f)
			{
				StartCoroutine(playEffectLater(name, volume, delay));
				return;
			}

			_effect_source.PlayOneShot(loadClip(name), volume);
		}

		public void MuteSound(bool mute)
		{
			_bgm_source.mute = mute;
			_effect_source.mute = mute;
		}

		IEnumerator playEffectLater(string name, float volume, float delay)
		{
			yield return new WaitForSeconds(delay);
			PlayEffectSync(name, volume);
		}

		AudioClip loadClip(string name)
		{
			return Resources.Load<AudioClip>(DtConstValue.DefaultPath_Sound + name);
		}
	}
}
