using UnityEngine;
using System.Collections;

/// <summary>
/// A blob or a fruit. Off the board (falling, or waiting in the next-piece slot) Row and Column are
/// -1. A fruit dropped onto a blob of its colour is absorbed: the blob then holds the fruit as its
/// loaded object, together with the fruit's SpecialPower if it has one. A tap on a loaded blob pops
/// its chain.
/// </summary>
public class BoardObject : MonoBehaviour
{
	public enum BoardColor { Red, Orange, Yellow, Green, Blue, Purple, Pink, Brown, Turquoise, Moon, Any }

	// One letter per colour, in enum order; Any has none.
	private static readonly string COLOR_CHARS = "ROYGBPKNTM";

	public BoardColor color;
	public bool isFruit;
	public bool explodeRainbow;

	// Falling speeds in units per second: a dropping piece, a piece the player sent down, and a
	// board piece moving to a new cell.
	public float fallSpeed = 4.0f;
	public float immediateDropSpeed = 40.0f;
	public float moveSpeed = 12.0f;
	public float hiccupScale = 1.2f;
	public float hiccupTime = 0.2f;

	public GameObject popFX;
	public GameObject rainbowPopFX;

	private int row = -1;
	private int column = -1;
	private GameObject loadedObject;
	private SpecialPower loadedPower;
	private string originalTag;
	private ObjectPool pool;
	private bool dropping;
	private float dropHeight;
	private bool fallingBack;
	private bool moving;
	private bool popping;
	private Vector3 target;

	public BoardColor Color { get { return color; } }
	public bool IsFruit { get { return isFruit; } }
	public int Row { get { return row; } set { row = value; } }
	public int Column { get { return column; } set { column = value; } }
	public bool Loaded { get { return loadedObject != null; } }
	public PuzzleCamera Camera { get; set; }
	public Puzzle PuzzleController { get; set; }

	// A blob's power comes with what it loaded; a fruit or bomb carries its own.
	private SpecialPower Power
	{
		get { return loadedPower ? loadedPower : GetComponent<SpecialPower>(); }
	}

	void Awake()
	{
		originalTag = gameObject.tag;
	}

	void PoolAllocate(ObjectPool owner)
	{
		pool = owner;
	}

	void PoolReset()
	{
		row = column = -1;
		loadedObject = null;
		loadedPower = null;
		dropping = fallingBack = moving = popping = false;
		gameObject.tag = originalTag;
		transform.localScale = Vector3.one;
	}

	public static string BoardColorToChar(BoardColor c)
	{
		return c == BoardColor.Any ? null : COLOR_CHARS.Substring((int)c, 1);
	}

	public static BoardColor CharToBoardColor(string c)
	{
		int index = COLOR_CHARS.IndexOf(c);
		return index < 0 ? BoardColor.Any : (BoardColor)index;
	}

	/// <summary>
	/// Exact matching needs the same colour; otherwise a rainbow (Any) piece matches every colour.
	/// </summary>
	public bool MatchesMyColor(BoardObject other, bool exact)
	{
		return other.color == color || ( !exact && ( color == BoardColor.Any || other.color == BoardColor.Any ) );
	}

	public bool CanBeAbsorbed()
	{
		return isFruit;
	}

	public bool CanCombineWith(BoardObject other)
	{
		return !isFruit && !Loaded && other.CanBeAbsorbed() && MatchesMyColor(other, false);
	}

	/// <summary>
	/// The fruit stops being a board piece and becomes this blob's loaded object.
	/// </summary>
	public void CombineWith(BoardObject fruit)
	{
		fruit.LandWhenDestroyed();
		fruit.Row = fruit.Column = -1;
		fruit.gameObject.tag = "Untagged";
		fruit.StopAllCoroutines();
		Destroy(fruit);
		LoadObject(fruit.gameObject);
		Hiccup();
	}

	/// <summary>
	/// Attaches obj (a special piece or an absorbed fruit) to this blob. A tagged attachment hands
	/// its tag to the blob, so tag searches ("Coin", "Clock", "Countdown"...) find board objects.
	/// </summary>
	public void LoadObject(GameObject obj)
	{
		loadedObject = obj;
		obj.transform.parent = transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localRotation = Quaternion.identity;
		if (obj.tag != "Untagged")
		{
			gameObject.tag = obj.tag;
			obj.tag = "Untagged";
		}

		foreach (RenderOrder order in obj.GetComponentsInChildren<RenderOrder>())
		{
			order.SetupChildObject(this, true);
		}

		loadedPower = obj.GetComponentInChildren<SpecialPower>();
		if (loadedPower)
		{
			if (loadedPower.attachToBaseFX)
			{
				GameObject fx = (GameObject)Instantiate(loadedPower.attachToBaseFX, transform.position, transform.rotation);
				fx.transform.parent = transform;
				loadedPower.attachToBaseFX = fx;
			}
			loadedPower.Loaded(this);
			// A piece already on the board (a new line, an injection) counts as placed now.
			if (row > -1)
			{
				loadedPower.Placed(PuzzleController, this);
			}
		}
	}

	/// <summary>
	/// Collects the loaded object on its own (a clock magnet) and leaves a plain blob behind.
	/// </summary>
	public void ExplodeLoadedObject()
	{
		SpecialPower power = loadedPower;
		loadedObject = null;
		loadedPower = null;
		gameObject.tag = originalTag;
		if (power)
		{
			power.Explode(PuzzleController, row, column);
		}
	}

	public void Place()
	{
		SpecialPower power = Power;
		if (power)
		{
			power.Placed(PuzzleController, this);
		}
	}

	public void ActivateSpecial()
	{
		SpecialPower power = Power;
		if (power)
		{
			power.Activate(PuzzleController, row, column);
		}
		else
		{
			PuzzleController.Explode(row, column);
		}
	}

	// NGUI sends this on a tap.
	void OnClick()
	{
		if (Loaded && row > -1 && PuzzleController.GameInProgress)
		{
			PuzzleController.RegisterForActivation(row, column);
		}
	}

	/// <summary>
	/// Starts this piece falling from the given height in the lane the camera faces.
	/// </summary>
	public void Drop(Puzzle puzzle, float height)
	{
		PuzzleController = puzzle;
		Camera = puzzle.MainCamera;
		dropHeight = height;
		dropping = true;
		FollowLane();
	}

	private int FollowLane()
	{
		int lane = Camera.FindClosestLane();
		Transform laneTransform = PuzzleController.Lanes[lane];
		transform.parent = laneTransform;
		transform.rotation = laneTransform.rotation;
		transform.localPosition = Vector3.up * dropHeight;
		return lane;
	}

	void Update()
	{
		if (!dropping)
		{
			return;
		}

		Puzzle puzzle = PuzzleController;
		GameRules rules = puzzle.Rules;
		float speed = fallSpeed * puzzle.DropSpeedFactor;
		if (Camera.CurrentDropMode == PuzzleCamera.DropMode.Immediate)
		{
			speed = immediateDropSpeed;
		}
		else if (rules.GetSpecialMode(SpecialMode.FreezeDrop))
		{
			speed = 0.0f;
		}
		else if (rules.IsCoconutEmergency())
		{
			speed *= rules.coconutEmergencySpeedFactor;
		}

		dropHeight -= speed * Time.deltaTime;
		int lane = FollowLane();
		int landRow = puzzle.GetHighestOccupiedRow(lane) + 1;
		if (dropHeight > puzzle.GetRowOffset(landRow))
		{
			return;
		}

		dropping = false;
		Camera.CurrentDropMode = PuzzleCamera.DropMode.Normal;
		if (landRow >= puzzle.RowCount)
		{
			rules.ForceGameOver(FailStateNames.FruitOverflow);
			Destroy(gameObject);
		}
		else
		{
			puzzle.AddObject(this, landRow, lane);
			Place();
			Hiccup();
		}
		puzzle.TurnAdvance();
	}

	/// <summary>
	/// Moves down to the given row. Returns true when a new fall starts; that fall calls
	/// ObjectLanded once. A piece already falling just takes the new row.
	/// </summary>
	public bool FallBack(int newRow, bool first)
	{
		row = newRow;
		bool started = !fallingBack;
		fallingBack = true;
		MoveToPosition(Vector3.up * PuzzleController.RowSize * newRow);
		return started;
	}

	public void LandWhenDestroyed()
	{
		if (fallingBack)
		{
			fallingBack = false;
			PuzzleController.ObjectLanded();
		}
	}

	public void MoveToPosition(Vector3 position)
	{
		target = position;
		if (!moving)
		{
			moving = true;
			StartCoroutine(MoveToTarget());
		}
	}

	private IEnumerator MoveToTarget()
	{
		while (transform.localPosition != target)
		{
			transform.localPosition = Vector3.MoveTowards(transform.localPosition, target, moveSpeed * Time.deltaTime);
			yield return null;
		}
		moving = false;
		LandWhenDestroyed();
	}

	public void Hiccup()
	{
		StartCoroutine(Squash());
	}

	private IEnumerator Squash()
	{
		for (float t = 0.0f; t < hiccupTime; t += Time.deltaTime)
		{
			float s = Mathf.Lerp(hiccupScale, 1.0f, t / hiccupTime);
			transform.localScale = new Vector3(s, s, s);
			yield return null;
		}
		transform.localScale = Vector3.one;
	}

	/// <summary>
	/// The power hears Popped at once, while the cell is still free, and Explode when the piece
	/// bursts after the delay. A zero delay bursts at once.
	/// </summary>
	public void Pop(float delay, int distance, bool rainbow)
	{
		if (popping)
		{
			return;
		}
		popping = true;
		LandWhenDestroyed();

		SpecialPower power = Power;
		if (power)
		{
			power.Popped(PuzzleController, row, column);
		}

		if (delay > 0.0f)
		{
			StartCoroutine(BurstAfter(delay, rainbow));
		}
		else
		{
			Burst(rainbow);
		}
	}

	private IEnumerator BurstAfter(float delay, bool rainbow)
	{
		yield return new WaitForSeconds(delay);
		Burst(rainbow);
	}

	private void Burst(bool rainbow)
	{
		Puzzle puzzle = PuzzleController;
		SpecialPower power = Power;
		GameObject fx = rainbow ? rainbowPopFX : popFX;
		if (power)
		{
			power.Explode(puzzle, row, column);
		}
		if (fx)
		{
			Instantiate(fx, transform.position, transform.rotation);
		}

		if (!isFruit)
		{
			puzzle.PoppedBlob(color);
			if (ColorPatternMatcher.GetInstance())
			{
				ColorPatternMatcher.GetInstance().PoppedBlob(color);
			}
		}

		if (loadedObject)
		{
			Destroy(loadedObject);
		}
		row = column = -1;
		if (pool)
		{
			pool.PoolDestroy(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
