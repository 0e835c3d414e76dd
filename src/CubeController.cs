/*
 * Rolls the player block across platforms in response to GameController move events. StartMove
 * picks a pivot on the ground at one bottom edge and sets isMove; Update then calls Move each
 * frame, which rotates around that pivot until a quarter turn is reached and then calls StopMove.
 * During the roll OnTriggerEnter counts the platforms touched, and StopMove passes on to Finish or
 * DieCheck. typePos records the block's pose: 1 is reported as EVEN, 2 and 3 are the poses after
 * rolling away from 1 along each axis, and -1 marks a weak platform underfoot.
 */
using UnityEngine;

public class CubeController : MonoBehaviour
{

    public bool firstMove = true;
	public float speed = 1f;
	public bool isMove;

	private Vector3 startPosition;
	private Transform myTransform;
	private Vector3 pivot = new Vector3();

	private int direction; 
	private int platforms;
	private int typePos = 1;

    private Rigidbody rigid;

	private float RotateAngle;
	private GameObject destroyObject;
	private bool isFinish;
	// Use this for initialization
	public void Start ()
	{
		rigid = GetComponent<Rigidbody>();
		myTransform = GetComponent<Transform>();

		startPosition = new Vector3 (myTransform.position.x,1,myTransform.position.z);
		Init();

		// Pause later removes and re-adds the OnMove handler, so move input is ignored while
		// paused.
		GameController.Instance.OnMove += MoveDirection;
		GameController.Instance.OnPause += Pause;
	}

	private void Init()
	{
		gameObject.SetActive(true);

	    rigid.useGravity = false;
		rigid.isKinematic = true;

		myTransform.position = startPosition;
		myTransform.rotation = Quaternion.identity;
		GameController.Instance.timer = 0;
		GameController.Instance.moveBlock = false;
				
        firstMove = true;
		typePos = 1;
	}
    
	private void MoveDirection(GameController.MOVE_DIRECTION moveDir)
	{
		// Moves that arrive mid-roll or while input is blocked are dropped, so each roll finishes
		// before another can start.
		if(GameController.Instance.moveBlock || isMove)
		{
			return;
		}
		
        // Magnitude 1 (UP/DOWN) rolls about the z axis and shifts the pivot along x; magnitude 2
        // (LEFT/RIGHT) rolls about the x axis and shifts it along z; the sign picks the rotation
        // sense.
        if(moveDir == GameController.MOVE_DIRECTION.UP)
		{	
			direction = 1;
			StartMove();
		}
		else if(moveDir == GameController.MOVE_DIRECTION.LEFT)
		{

			direction = -2;
			StartMove();
		}
		else if(moveDir == GameController.MOVE_DIRECTION.DOWN)
		{
			direction = -1;
			StartMove();
		}
		else if(moveDir == GameController.MOVE_DIRECTION.RIGHT)
		{
			direction = 2;
			StartMove();
		}
	}

	private void Pause(bool paused)
	{
		GetComponent<Animator>().SetBool("Pause",paused);

		if(paused)
		{
		GameController.Instance.OnMove -= MoveDirection;
	    }
		else
		{
		GameController.Instance.OnMove += MoveDirection;
		}
	}

	public void Update () 
	{
		// The level timer only runs after the first move and stops while paused.
		if(!firstMove && !GameController.Instance.isPause)
		{
			GameController.Instance.timer += Time.deltaTime;
		}

		// While rolling, the frame ends here, so the Escape check below is skipped.
		if(isMove)
		{
			Move (Time.deltaTime * speed);
			return;
		}

		//for back button in android BEGIN
        if(Input.GetKeyDown(KeyCode.Escape)) 
        { 
 	    AndroidJavaClass  jc  = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
  	    AndroidJavaObject UnityActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
  	    UnityActivity.Call<bool>("moveTaskToBack", true);
        }
		//for back button in android END
    
	}

	public void Move(float dt)
	{
		float axis_x = Mathf.Abs(direction)==2 ? 1 : 0 ;
		float axis_y = Mathf.Abs(direction)==1 ? 1 : 0 ;
		// dt already includes speed, so the roll turns 700 degrees per unit of scaled time; at dt
		// 0.02 a frame adds 14 degrees.
		float angle = direction<=0 ? dt *700 :  -dt *700;
        
		myTransform.RotateAround (pivot,new Vector3(axis_x,0,axis_y), angle);

		RotateAngle += angle;	

		// Overshoot is rotated back: a total of 98 gets 90 - 98 = -8, and a total of -98 gets
		// -(-98 + 90) = 8, leaving exactly a quarter turn.
		if(Mathf.Abs(RotateAngle) > 90)
		{
			myTransform.RotateAround (pivot,new Vector3(axis_x,0,axis_y),  direction <= 0 ?  90 - RotateAngle:  -(RotateAngle + 90));
			StopMove ();
		}
		
	}

	public void StartMove()
	{
		firstMove = false;
		// Cleared so that DieCheck sees only the triggers entered during this roll.
		platforms = 0;
		pivot = myTransform.position;
		pivot.y = 0;
		// The pivot sits half a unit from the centre; a block in pose 2 rolling with magnitude 1,
		// or in pose 3 with magnitude 2, pivots a whole unit away and returns to pose 1, while
		// other combinations keep their pose.
		float lengthPos = 0.5f;
		
		if(typePos == 2 && Mathf.Abs(direction) == 1)
		{
			lengthPos= 1;
			typePos = 1;
		}else if(typePos == 3 && Mathf.Abs(direction) == 2 )
		{
			lengthPos= 1;
			typePos = 1;
		}else if(typePos == 1 && Mathf.Abs(direction) == 1)
		{
            typePos = 2;
		}else if(typePos == 1 && Mathf.Abs(direction) == 2)
		{
			typePos = 3;
		}
        
		if(Mathf.Abs(direction)==1)
		{
			pivot.x += direction <= 0 ? -lengthPos : lengthPos;
		}
		
		if(Mathf.Abs(direction) == 2)
		{
			pivot.z += direction >= 0 ? -lengthPos : lengthPos;
		}

		GameController.Instance.curentStay = typePos==1 ? GameController.STAY.EVEN : GameController.STAY.ODD;
		isMove = true;
	}

	public void StopMove()
	{
		isMove = false;
		direction = 0;
		RotateAngle = 0;

		if(isFinish)
		{
			Finish ();
		}else{
			DieCheck ();
		}
	}

	void OnTriggerEnter(Collider other)
	{
		// Finish and weak platforms only count in pose 1; in any other pose they fall to the last
		// branch and are counted as ordinary platforms.
		if(other.CompareTag ("Finish") && typePos ==1)
		{
			isFinish = true;
		}else if(other.CompareTag ("WeakPlatform") && typePos ==1)
		{
            BackgroundMusic.Play(3);

			destroyObject = other.gameObject;
			platforms = 1;
			// Pose -1 makes DieCheck drop both the block and this platform.
			typePos = -1;

		}else{
			platforms++;

			destroyObject = other.gameObject;
		}
	}
	
	private void DieCheck()
	{
		// Checks run in order: no platform touched means a fall, pose -1 means the weak platform
		// gives way, and a block outside pose 1 touching fewer than two platforms tips over;
		// otherwise the move counts as a step.
		if(platforms == 0)
		{
			rigid.useGravity = true;
		    rigid.isKinematic = false;
			GameController.Instance.moveBlock = true;
			GameController.Instance.Die(1);
		}
		else if(typePos == -1)
		{
			destroyObject.AddComponent<Rigidbody>();

			rigid.useGravity = true;
		    rigid.isKinematic = false;
			GameController.Instance.moveBlock = true;
			GameController.Instance.Die(1);

		}else if(typePos != 1 && platforms < 2)
		{
			// Before physics takes over, the touched platform's collider is shrunk and this
			// block's collider stops being a trigger.
			destroyObject.GetComponent<BoxCollider>().size = new Vector3(0.95f,0.95f,0.2f);
			GetComponent<BoxCollider>().isTrigger = false;
			rigid.useGravity = true;
		    rigid.isKinematic = false;
			GameController.Instance.moveBlock = true;
			GameController.Instance.Die(1);

		}else
		{
			GameController.Instance.Step();
		}
	}

	private void Finish()
	{
		GameController.Instance.moveBlock = true;
		GameController.Instance.Win();
	}

	private void DestroyPlayer()
	{
		gameObject.SetActive(false);
	}

	private void FinishTeleport()
	{
		GameController.Instance.playerTeleport = true;
	}
}
