using UnityEngine;

public class GameController : MonoBehaviour
{
	public static GameController Instance;

	public enum MOVE_DIRECTION
	{
		UP,
		LEFT,
		DOWN,
		RIGHT,
	}

	public enum STAY
	{
		EVEN,
		ODD,
	}

	public event System.Action<MOVE_DIRECTION> OnMove;
	public event System.Action<bool> OnPause;
	public event System.Action OnDie;
	public event System.Action OnWin;
	public event System.Action<int> OnStep;

	public float timer;
	public bool moveBlock;
	public bool isPause;
	public STAY curentStay;
	public int movesNumber;
	public bool playerTeleport;

	// One per loaded level, so a reloaded level starts with no old subscribers.
	void Awake()
	{
		Instance = this;
	}

	public void Move(MOVE_DIRECTION direction)
	{
		if (OnMove != null)
			OnMove(direction);
	}

	public void Step()
	{
		movesNumber++;
		if (OnStep != null)
			OnStep(movesNumber);
	}

	public void Pause()
	{
		isPause = !isPause;
		if (OnPause != null)
			OnPause(isPause);
	}

	public void Win()
	{
		if (OnWin != null)
			OnWin();
	}

	// The fall is seen for that many seconds before Game Over.
	public void Die(float delay)
	{
		StartCoroutine(Timer.Start(delay, () => {
			if (OnDie != null)
				OnDie();
		}));
	}
}
