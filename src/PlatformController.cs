/*
 * Opens, closes or toggles a platform's animator when a collider tagged tagCollision enters the
 * trigger, then plays a sound.
 */
using UnityEngine;

public class PlatformController : MonoBehaviour
{
    public GameObject platform;



	public TYPE currentType;

	public bool onlyOpen;
	public bool onlyClose;

    public Animator platformAnim;

    public string tagCollision = "Player";

    void Start()
    {
        platformAnim = platform.transform.GetChild(0).GetComponent<Animator>();
        // When both flags are set, onlyOpen wins and onlyClose is cleared.
        if (onlyOpen)
        {
            onlyClose = false;
        }
        if (onlyClose)
        {
            onlyOpen = false;
        }
    }

    void OnTriggerEnter(Collider col)
    {

		// ONESIDE platforms react only while curentStay is EVEN, which CubeController reports when
		// the block is in pose 1.
		if(currentType == TYPE.ONESIDE && GameController.Instance.curentStay != GameController.STAY.EVEN)
		{
            return;
		}

        if (col.CompareTag(tagCollision))
        {
            
            if (onlyOpen)
            {
                platformAnim.SetBool("isOpen", true);
            }else if (onlyClose)
            {
                platformAnim.SetBool("isOpen", false);
            }else
            {
                // With neither flag set, each entry flips the current isOpen value.
                bool curValue = platformAnim.GetBool("isOpen");
                platformAnim.SetBool("isOpen", !curValue);
            }
            BackgroundMusic.Play(2);
        }
    }

    public  enum TYPE
	{
		BASIC,
		ONESIDE,
	}

}
