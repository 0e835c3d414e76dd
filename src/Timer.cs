/*
 * Coroutine helpers that run a callback after a delay in scaled game time, repeatedly, after
 * unscaled real time, or at the end of the frame; callers hand the result to StartCoroutine.
 */
using UnityEngine;
using System.Collections;

public class Timer
{
	public static IEnumerator Start(float duration, System.Action callback)
	{
		return Start(duration, false, callback);
	}

	public static IEnumerator Start(float duration, bool repeat, System.Action callback)
	{
		// With repeat true this never ends by itself; the owner has to stop the coroutine.
		do
		{
			yield return new WaitForSeconds(duration);
			if (callback != null)
				callback();
		} while (repeat);
	}

	public static IEnumerator StartRealtime(float time, System.Action callback)
	{
		float start = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup < start + time)
		{
			yield return null;
		}
		if (callback != null)
			callback();
	}

	public static IEnumerator NextFrame(System.Action callback)
	{
		yield return new WaitForEndOfFrame();
		if (callback != null)
			callback();
	}
}
