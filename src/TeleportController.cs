/*
 * Moves the player to another platform on entering this trigger: the entry check raises moveBlock
 * and plays the To animation, then a coroutine relocates the player, optionally swaps the active
 * camera, and clears moveBlock after the Out animation.
 */
using UnityEngine;
using System.Collections;

public class TeleportController : MonoBehaviour {
		public Transform toPlatform;
		public bool newCameraPosition;
		public Camera firstCamera;
		public Camera secondCamera;
		public string tagCollision = "Player";
		Transform objTransform;
		Animator playerAnim;
		bool isTeleported = false;
	// Use this for initialization
	void Start () {

	
	}
	
	void OnTriggerEnter (Collider col) {
			// Only fires when the player stands upright on the tile and playerTeleport is set;
			// clearing it prevents re-triggering on arrival.
			if (col.CompareTag (tagCollision) && GameController.Instance.curentStay == GameController.STAY.EVEN && GameController.Instance.playerTeleport) {
					GameController.Instance.moveBlock = true;
					GameController.Instance.playerTeleport = false;
				BackgroundMusic.Play(1);
				objTransform = col.GetComponent<Transform> ();
				playerAnim = col.GetComponent<Animator> ();
				playerAnim.SetTrigger ("To");
				StartCoroutine (TeleportObject ());
		}
	}

	/// <summary>
	/// Half a second for the To animation, then the jump, then half a second for Out before
	/// moveBlock is cleared.
	/// </summary>
	IEnumerator TeleportObject()
	{
		yield return new WaitForSeconds (0.5f);
		if (newCameraPosition) {
			firstCamera.enabled = false;
			secondCamera.enabled = true;
		}
		// Only x and z come from the target platform; the player's own height is kept.
		objTransform.position = new Vector3 (toPlatform.position.x, objTransform.position.y, toPlatform.position.z);
		playerAnim.SetTrigger ("Out");
		yield return new WaitForSeconds(0.5f);
		GameController.Instance.moveBlock = false;
	}

}
