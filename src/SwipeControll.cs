/*
 * Turns touch drags into GameController moves: once a drag passes dist on either axis, the larger
 * axis picks horizontal or vertical and the sign of its delta picks the direction.
 */
using UnityEngine;

public class SwipeControll : MonoBehaviour
{
		public enum Movement
		{
				Left,
				Right,
				Up,
				Down
		}

		private Vector2 fingerStart;
		private Vector2 fingerEnd;
		public float dist;
		private float x;
		private float y;

		void Update ()
		{
				// All touches share one start point, so several fingers at once overwrite each
				// other's anchor.
				foreach (Touch t in Input.touches) {
						if (t.phase == TouchPhase.Began)
								fingerStart = t.position;
						if (t.phase == TouchPhase.Moved) {
								fingerEnd = t.position;
								x = Mathf.Abs (fingerStart.x - fingerEnd.x);
								y = Mathf.Abs (fingerStart.y - fingerEnd.y);
								if (x > dist || y > dist) {
										// Example: start (100,100), now (160,120), dist 50: x is
										// 60 and y is 20, so the move is RIGHT.
										if (x > y) {
												if (fingerEnd.x - fingerStart.x > 0)
														GameController.Instance.Move (GameController.MOVE_DIRECTION.RIGHT);
												else
														GameController.Instance.Move (GameController.MOVE_DIRECTION.LEFT);
										} else {
												if (fingerEnd.y - fingerStart.y > 0)
														GameController.Instance.Move (GameController.MOVE_DIRECTION.UP);
												else
														GameController.Instance.Move (GameController.MOVE_DIRECTION.DOWN);
										}
										// Re-anchoring at the current point once a move fires lets one long
										// drag produce several moves, one per dist travelled.
										fingerStart = t.position;
								}
						}

						if (t.phase == TouchPhase.Ended) {
								fingerStart = Vector2.zero;
								fingerEnd = Vector2.zero;
						}
				}
		}
}
