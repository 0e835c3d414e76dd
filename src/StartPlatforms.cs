/*
 * Plays the Start trigger on child Animators two at a time, one pair per startOffset interval,
 * holding GameController's moveBlock raised every frame until all have fired and one more interval
 * has passed, then clearing it.
 */
using UnityEngine;

public class StartPlatforms : MonoBehaviour
{		
		Animator[] elements;
		float timer;
		int allCount;
		bool allStarted;
		public float startOffset = .01f;

		void Start ()
		{
				elements = GetComponentsInChildren<Animator> ();
		}

		// Update is called once per frame
		public void Update ()
		{
				if (!allStarted) {
						GameController.Instance.moveBlock = true;
						if (timer < startOffset) 
								timer += Time.deltaTime;
						else {
								// With five children: 0 and 1, then 2 and 3, then 4 alone, then
								// the release tick.
								if (allCount < elements.Length) {
										elements [allCount].SetTrigger ("Start");
										if (allCount + 1 < elements.Length) {
												elements [allCount + 1].SetTrigger ("Start");
												allCount += 2;
										} else
												allCount++;
								} else {
										allStarted = true;
										GameController.Instance.moveBlock = false;
								}
								timer = 0;
						}
				}
		}
}
