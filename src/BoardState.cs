/// <summary>
/// Names for a snapshot of the board: a cell position and what sits there. Only NukeButton's
/// aliases refer to them.
/// </summary>
public class BoardState
{
	public class Position
	{
	}

	public class BoardObjectInfo
	{
	}
}
