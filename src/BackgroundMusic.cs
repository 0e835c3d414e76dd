/*
 * Plays clip n on demand through a static handle that the latest Awake sets.
 */
using UnityEngine;

public class BackgroundMusic : MonoBehaviour
{
	public AudioClip[] clips;

	static BackgroundMusic instance;
	AudioSource source;

	void Awake()
	{
		instance = this;
		source = GetComponent<AudioSource>();
	}

	public static void Play(int n)
	{
		instance.source.PlayOneShot(instance.clips[n]);
	}
}
