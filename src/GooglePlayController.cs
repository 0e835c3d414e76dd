/*
 * Hides the button image behind a progress indicator while the leaderboard opens, restoring it one
 * second later through a Timer coroutine.
 */
using UnityEngine;

public class GooglePlayController : MonoBehaviour {

	public GameObject image;
	public GameObject progress;

	public void ShowLB()
	{
        StartProgress();
		StartCoroutine( Timer.Start(1,()=>{
			StopProgress();
		}));
		
		GooglePlayService.instance.ShowLeaderborad();
	}

	private void StartProgress()
	{
		image.SetActive(false);
		progress.SetActive(true);
	}

	private void StopProgress()
	{
		image.SetActive(true);
		progress.SetActive(false);
	}
}
