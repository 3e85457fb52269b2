using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// The player's input as the engine and NGUI would deliver it, typed as commands, and `look`, which
/// prints what the screen would show (the stand-in for a renderer).
/// </summary>
public class Commands
{
	public const string Help = "click PATH | tap ROW COL | swipe left|right|X1 Y1 X2 Y2 | back | home | wait SECONDS | look | example NAME | quit";

	// NGUI's colour codes in label text ([RRGGBB] ... [-]) are drawn as colour, not printed.
	private static readonly System.Text.RegularExpressions.Regex ColourCodes = new System.Text.RegularExpressions.Regex(@"\[([0-9A-Fa-f]{6}|-)\]");

	private readonly Scene scene;
	private readonly TextWriter output;

	public Commands(Scene scene, TextWriter output)
	{
		this.scene = scene;
		this.output = output;
	}

	/// <summary>Runs frames long enough for a transition or an animation to finish.</summary>
	public void Settle()
	{
		Engine.Run(1.5f);
	}

	/// <summary>Runs one command; false when the start should end.</summary>
	public bool Run(string line)
	{
		string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return true;
		string rest = line.Trim().Substring(words[0].Length).Trim();
		switch (words[0])
		{
			case "click":
				Click(rest);
				break;
			case "tap":
				Tap(int.Parse(words[1]), int.Parse(words[2]));
				break;
			case "swipe":
				Swipe(words);
				break;
			case "back":
				Input.PressKey(KeyCode.Escape);
				Settle();
				break;
			case "home":
				// The device's home button and the return to the app: no frames run while it is away.
				Engine.SendToAll("OnApplicationPause", true);
				Engine.SendToAll("OnApplicationPause", false);
				Settle();
				break;
			case "wait":
				Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
				break;
			case "look":
				output.Write(Look());
				break;
			case "example":
				scene.StartExample(rest);
				// The example talks to a server, which takes real time: frames run at their own pace.
				for (int i = 0; i < 90; i++)
				{
					Engine.Frame(Engine.FrameTime);
					System.Threading.Thread.Sleep(33);
				}
				break;
			case "quit":
				return false;
			default:
				output.WriteLine("Unknown command. " + Help);
				break;
		}
		return !Application.QuitRequested;
	}

	/// <summary>A click on the active object at the path, which needs an enabled collider as NGUI's raycast does,
	/// that no popup covers.</summary>
	public bool Click(string path)
	{
		GameObject target = GameObject.Find(path);
		Collider collider = target != null ? target.GetComponent<Collider>() : null;
		return Press(collider != null && collider.enabled && Reached(collider) ? collider : null, "Nothing to click at " + path);
	}

	/// <summary>Whether a tap reaches the collider. In NGUI a popup's collider takes the tap before the screen
	/// beneath it: while GameFlowController shows a popup, only the popup's own buttons take one, and the
	/// freeze drop button that the freeze drop lesson's popup points at (TutorialFreezeDrop rides on it).</summary>
	private bool Reached(Collider collider)
	{
		Transform popup = GameFlowController.GetInstance().PopupShowing ? scene.ScreenStack.Peek().transform : null;
		for (Transform t = collider.transform; popup != null && t != null; t = t.parent)
			if (t == popup)
				return true;
		return popup == null || collider.GetComponentInParent<TutorialFreezeDrop>() != null;
	}

	/// <summary>A tap on the board piece at a cell.</summary>
	private void Tap(int row, int column)
	{
		Puzzle puzzle = Puzzle.GetPuzzle();
		Press(puzzle != null && puzzle.GameInProgress ? puzzle.GetObject(row, column) : null, "No piece at " + row + " " + column);
	}

	/// <summary>Press, release and click, as NGUI sends them.</summary>
	private bool Press(Component target, string missing)
	{
		if (target == null)
		{
			output.WriteLine(missing);
			return false;
		}
		target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		Engine.Frame(Engine.FrameTime);
		target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		Settle();
		return true;
	}

	/// <summary>A finger dragged across the screen over a few frames.</summary>
	private void Swipe(string[] words)
	{
		float y = Screen.height * 0.5f, quarter = Screen.width * 0.25f, centre = Screen.width * 0.5f;
		Vector2 from, to;
		if (words.Length >= 5)
		{
			from = new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
			to = new Vector2(float.Parse(words[3], CultureInfo.InvariantCulture), float.Parse(words[4], CultureInfo.InvariantCulture));
		}
		else
		{
			float sign = words.Length > 1 && words[1] == "left" ? -1.0f : 1.0f;
			from = new Vector2(centre - sign * quarter * 0.5f, y);
			to = new Vector2(centre + sign * quarter * 0.5f, y);
		}
		const int steps = 6;
		for (int i = 0; i <= steps + 1; i++)
		{
			Touch touch = new Touch();
			touch.phase = i == 0 ? TouchPhase.Began : (i > steps ? TouchPhase.Ended : TouchPhase.Moved);
			touch.position = Vector2.Lerp(from, to, Mathf.Min(i, steps) / (float)steps);
			touch.deltaPosition = i == 0 || i > steps ? Vector2.zero : (to - from) / steps;
			Input.SetTouches(touch);
			Engine.Frame(Engine.FrameTime);
		}
		Settle();
	}

	/// <summary>The screen on top, the visible text and buttons, and the board as letters.</summary>
	public string Look()
	{
		StringBuilder text = new StringBuilder();
		GameFlowController flow = GameFlowController.GetInstance();
		Stack<GameObject> stack = scene.ScreenStack;
		Puzzle puzzle = Puzzle.GetPuzzle();
		bool playing = puzzle != null && puzzle.GameInProgress;
		string top = stack.Count > 0 && (stack.Peek().activeInHierarchy || !playing) ? stack.Peek().name : (playing ? "Game" : "(none)");
		text.AppendLine("Screen: " + top + (flow.PopupShowing ? " (popup)" : ""));
		List<string> buttons = new List<string>();
		foreach (GameObject root in Engine.RootObjects())
		{
			if (!root.activeInHierarchy)
				continue;
			foreach (UILabel label in root.GetComponentsInChildren<UILabel>())
			{
				// A drop-down that has slid away is off the screen.
				Notification dropDown = label.GetComponentInParent<Notification>();
				if (label.enabled && !string.IsNullOrEmpty(label.text) && (dropDown == null || !dropDown.CanShow))
					text.AppendLine("  " + ColourCodes.Replace(label.text, "").Replace("\n", " / "));
			}
			foreach (Collider collider in root.GetComponentsInChildren<Collider>())
			{
				if (collider.enabled && collider.GetComponent<MonoBehaviour>() != null && collider.GetComponent<BoardObject>() == null && Reached(collider))
					buttons.Add(PathOf(collider.transform));
			}
		}
		if (buttons.Count > 0)
			text.AppendLine("Buttons: " + string.Join(" | ", buttons));
		if (playing)
			text.Append(Board(puzzle));
		return text.ToString();
	}

	/// <summary>Rows from the top down, one cell per column: upper case a blob (with * when loaded
	/// with fruit, which a tap pops; with + when it holds a special), lower case a fruit, @ a rainbow
	/// piece, &amp; a coconut bomb, . empty. The column the camera faces is marked with ^. Then the
	/// falling and the next piece, the specials the blobs hold (with the turns a countdown shows),
	/// and Expert's colour sequence.</summary>
	private static string Board(Puzzle puzzle)
	{
		StringBuilder text = new StringBuilder();
		List<string> specials = new List<string>();
		int columns = puzzle.Lanes.Length;
		for (int row = puzzle.RowCount - 1; row >= 0; row--)
		{
			text.Append("  |");
			for (int column = 0; column < columns; column++)
			{
				BoardObject piece = puzzle.GetObject(row, column);
				if (piece == null)
				{
					text.Append(" . ");
					continue;
				}
				SpecialPower power = piece.Loaded ? piece.GetComponentInChildren<SpecialPower>() : null;
				text.Append(' ').Append(Letter(piece)).Append(!piece.Loaded ? ' ' : power != null ? '+' : '*');
				if (power != null)
					specials.Add(row + " " + column + " " + power.GetType().Name.Replace("Power", "") + Countdown(power));
			}
			text.AppendLine("|");
		}
		int facing = puzzle.MainCamera.FindClosestLane();
		text.Append("   ");
		for (int column = 0; column < columns; column++)
			text.Append(column == facing ? " ^ " : "   ");
		text.AppendLine();
		foreach (BoardObject piece in puzzle.GetComponentsInChildren<BoardObject>())
			if (piece.Row < 0 && piece.transform.parent != puzzle.NextFruitSlot)
				text.AppendLine("  Falling: " + Letter(piece) + " into column " + facing);
		foreach (BoardObject piece in puzzle.NextFruitSlot.GetComponentsInChildren<BoardObject>())
			text.AppendLine("  Next: " + Letter(piece));
		if (specials.Count > 0)
			text.AppendLine("  Specials: " + string.Join(", ", specials));
		if (puzzle.Score.normalModeHud.activeInHierarchy)
			text.AppendLine("  Sequence: " + Sequence(puzzle.Score));
		return text.ToString();
	}

	/// <summary>The turns left that a skull or a star shows.</summary>
	private static string Countdown(SpecialPower power)
	{
		CountdownPower skull = power as CountdownPower;
		BonusCountdownPower star = power as BonusCountdownPower;
		return skull != null ? " " + skull.CountdownTime : star != null ? " " + star.CountdownTime : "";
	}

	/// <summary>Expert's colour sequence as the HUD draws it, a letter per coloured blob, and how many
	/// of it are popped (their highlights lit).</summary>
	private static string Sequence(ScoreController score)
	{
		List<string> letters = new List<string>();
		int popped = 0;
		for (int i = 0; i < score.normalModeHighlights.Length; i++)
		{
			UISprite highlight = score.normalModeHighlights[i];
			Color drawn = highlight.transform.parent.Find("Normal Blob " + (i + 1)).GetComponent<UISprite>().color;
			foreach (BoardObject.BoardColor color in Enum.GetValues(typeof(BoardObject.BoardColor)))
			{
				if (drawn == score.BoardColorToColor32(color))
				{
					letters.Add(BoardObject.BoardColorToChar(color));
					break;
				}
			}
			if (highlight.enabled)
				popped++;
		}
		return string.Join(" ", letters) + " (" + popped + " popped)";
	}

	private static string Letter(BoardObject piece)
	{
		string letter = piece.GetComponent<BombPower>() != null ? "&" : BoardObject.BoardColorToChar(piece.color) ?? "@";
		return piece.IsFruit ? letter.ToLowerInvariant() : letter.ToUpperInvariant();
	}

	public static string PathOf(Transform t)
	{
		string path = t.name;
		for (Transform p = t.parent; p != null; p = p.parent)
			path = p.name + "/" + path;
		return path;
	}
}
