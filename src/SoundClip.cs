/*
 * Asset holding clip variants; each read of clip returns a random one.
 */
using UnityEngine;

[CreateAssetMenu]
public class SoundClip : ScriptableObject
{
	public AudioClip[] clips;
	public AudioClip clip
	{
		get => clips[Random.Range(0, clips.Length)];
	}
}
