/*
 * Drives the level HUD: it listens to GameController's die, win and step events, shows the step
 * count on each step and the time once a second, and on a win freezes the clock, grades the run
 * and stores results through LevelController. The win path runs Win, then SaveScore, then
 * SetStars, and SaveScore reads the elapsed seconds back from the time text, so the clock
 * coroutine has to stop first.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDController : MonoBehaviour
{
		public Text time;
		public Text steps;
		public Transform nextLVLButton;
		public Image starImage;
		public Text score_text;
		public Sprite[] stars;
		Animator animator;
		/// <summary>
		/// Par move count per level, indexed by the loaded level index; SetStars and SaveScore both
		/// compare it with the moves taken.
		/// </summary>
		static int[] basic_steps = new int[]{ 0,6,7,19,17,28,27,20,34,41,38,60,23,28,32,46,63,50,71,88,67,57,85,67,26,65,90,63,71,71,106,114,65,91,104,129,66};

		static string NEW_RECORD_TEXT = "New record: ";
		static string SCORE_TEXT = "Score: ";

		void Start ()
		{
				animator = GetComponent<Animator> ();
				GameController.Instance.OnDie += Die;
				GameController.Instance.OnWin += Win;
				GameController.Instance.OnStep += delegate(int step) {
						steps.text = step.ToString ();
				};
				// Repeats until StopAllCoroutines runs in Win or Die.
				StartCoroutine (Timer.Start (1.0f, true, delegate {
						time.text = ((int)GameController.Instance.timer).ToString ();
				}));

		if (AdObjectScript.instance.isClear) {
			AdObjectScript.instance.PrepareAD();
		}
		}

		void Win ()
		{
				// Stopping the clock first freezes time.text, which SaveScore parses as the run's
				// seconds.
				StopAllCoroutines ();
				animator.SetTrigger ("Win");
				GameController.Instance.moveBlock = true;
				SaveScore ();
				GooglePlayService.instance.StarsAchievement ();
				GooglePlayService.instance.LevelsAchievement ();

		AdObjectScript.instance.ShowAD ();
		}

		void SetStars(int stars,int current_level_id){
		int stepsTaken = GameController.Instance.movesNumber+1;
		// Star bands from par: with a par of 20, two stars allow at most 23 moves (20 + ceil 3)
		// and one star at most 26 (20 + ceil 6); at most 20 moves gives three stars, more than 26
		// gives none.
		int secondStars = ((basic_steps [current_level_id] + Mathf.CeilToInt (basic_steps [current_level_id] * .15f)));
		int thirdStars = ((basic_steps [current_level_id] + Mathf.CeilToInt (basic_steps [current_level_id] * .3f)));
		if(basic_steps[current_level_id] >= stepsTaken){
			// The stored star count is only raised, never lowered, while the sprite shows this
			// run's grade.
			if(stars < 3){
				LevelController.SetLevelData (current_level_id,3,1);
			}
			starImage.sprite = this.stars[3];
		}else if(basic_steps[current_level_id] < stepsTaken && secondStars >= stepsTaken){
			if(stars < 2){
				LevelController.SetLevelData (current_level_id,2,1);
			}
			starImage.sprite = this.stars[2];
		}else if(secondStars < stepsTaken && thirdStars >= stepsTaken){
			if(stars < 1){
			LevelController.SetLevelData (current_level_id,1,1);
			}
			starImage.sprite = this.stars[1];
		}else if(thirdStars  < stepsTaken){
			starImage.sprite = this.stars[0];
		}

		}
		void SaveScore ()
		{
				int current_level_id = Application.loadedLevel;
				int currentStars = LevelController.GetLevelData (current_level_id,1);
				switch(currentStars){
					case 0:
					SetStars (0, current_level_id);
					break;
					case 1:
					SetStars (1, current_level_id);
					break;
					case 2:
					SetStars (2, current_level_id);
					break;
					case 3:
					SetStars (3, current_level_id);
					break;
				}
		
				// Unlocks the following level, or greys out and disables the next-level button
				// when there is none.
				int lvl = current_level_id + 1;
				if (lvl < Application.levelCount - 1) {
					LevelController.SetLevelData (lvl, 1, 0);
				} else {
						nextLVLButton.GetComponent<Button> ().enabled = false;
						Image image = nextLVLButton.GetComponent<Image> ();
						image.color = Color.gray;
				}

		
				// LAST_LEVEL only grows.
				if (PlayerPrefs.GetInt ("LAST_LEVEL") < lvl) {
						PlayerPrefs.SetInt ("LAST_LEVEL", lvl);
						PlayerPrefs.Save ();
				}

				int stepsTaken = GameController.Instance.movesNumber+1;
				int seconds = System.Convert.ToInt32 (time.text);
				// Clamped to 1 so the time factor cannot divide by zero.
				if (seconds == 0)
						seconds = 1;
				
				float stepsFactor = 7270f * ((float)basic_steps [current_level_id] / stepsTaken);
				// Float division, so a slow run still scores, e.g. 2*20/7 gives about 5.71.
				float timeFactor = 2f * basic_steps [current_level_id] / seconds;
				// Example: par 20, 25 moves, 10 seconds, level 7 gives 7270 * 0.8 = 5816, times 4,
				// times 0.2, rounded to 4653; level 0 always scores 0.
				int currentScore = Mathf.RoundToInt (current_level_id / 35f * stepsFactor * timeFactor);

				// Slot 2 holds the best score, replaced only by a strictly higher one.
				int recordScore = LevelController.GetLevelData (current_level_id,2);

				if (recordScore < currentScore) {
						LevelController.SetLevelData (current_level_id, currentScore, 2);
						score_text.text = NEW_RECORD_TEXT + currentScore;
				} else {
						score_text.text = SCORE_TEXT + currentScore;
				}
				if(LevelController.GetLevelData(current_level_id,3) == 0)
				LevelController.SetLevelData(current_level_id,1,3);
		}

		void Die ()
		{
				StopAllCoroutines ();
				GameController.Instance.moveBlock = true;
				animator.SetTrigger ("GameOver");

		AdObjectScript.instance.ShowAD ();
		}

		public void Restart ()
		{
			BackgroundMusic.Play(6);
			LevelController.ReloadLevel ();
		}

		public void Pause ()
		{
			BackgroundMusic.Play(6);
		GameController.Instance.Pause ();
		animator.SetBool ("Pause", GameController.Instance.isPause);
		}

		public void MainMenu ()
		{
			BackgroundMusic.Play(6);
			LevelController.LoadLevel (0);
		}

		public void NextLevel()
		{
			BackgroundMusic.Play(6);
			LevelController.LoadNextLevel ();
		}
}
