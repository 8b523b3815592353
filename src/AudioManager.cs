/*
 * Keeps one audio player per scene that plays the two-part dice sound and briefly crossfades to
 * another clip. A newer instance destroys the older one's object and takes over the static
 * reference. Crossfades drive an Animator that stays disabled between blends, and afterwards run
 * Options.Init again when an Options reference is set.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class AudioManager : MonoBehaviour
{

	public static AudioManager Instance;
	Animator anim;
	public SoundClip dice;
	public SoundClip rollingDice;
	public AudioSource blendSource;
	public AudioSource SoundEffect;
	public Options options;
	void Awake()
	{
		// The newest instance wins: the earlier one is destroyed with its whole object.
		if(Instance != null)
			Destroy(Instance.gameObject);
		Instance = this;
		anim = GetComponent<Animator>();
		// The Animator stays off until a blend starts.
		if(anim)
			anim.enabled = false;
	}

	// Use this for initialization
	void Start () 
	{
		if(options)
			options.Init();
		else
		{
			SoundEffect.volume = GameSettings.SFXVolume;
			GetComponent<AudioSource>().volume = GameSettings.musicVolume;
		}
	}

	public void BlendAudio(AudioClip other, float duration)
	{
		StartCoroutine(BlendAudio_Private(other, duration));
	}

	IEnumerator BlendAudio_Private(AudioClip other, float duration)
	{
		anim.SetTrigger("FadeIn");
		anim.enabled = true;
		blendSource.clip = other;
		blendSource.GetComponent<AudioSource>().Play();
		yield return new WaitForSeconds(duration);
		anim.SetTrigger("FadeOut");
		// One second is allowed for the fade-out before the Animator is switched off.
		yield return new WaitForSeconds(1f);
		anim.enabled = false;
		if(options)
			options.Init();
	}

	public void PlayDiceSounds()
	{
		StartCoroutine(PlayDiceSounds_Internal());
	}
	public IEnumerator PlayDiceSounds_Internal()
	{
		SoundEffect.PlayOneShot(rollingDice.clip);
		// Each read of clip picks a random variant from the SoundClip asset.
		yield return new WaitForSeconds(1.5f);
		SoundEffect.PlayOneShot(dice.clip);
	}
}
