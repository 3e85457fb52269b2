/// <summary>
/// Cupcake mode: the default rules with a count of the cupcakes popped; each is worth
/// startingCupcakeWorth times its number.
/// </summary>
public class CupcakeGameRules : DefaultGameRules
{
	public int startingCupcakeWorth;

	private int numCupcakes;

	public override void StartNewGame()
	{
		base.StartNewGame();
		numCupcakes = 0;
		puzzle.Score.ShowCupcakeModeHud(true);
		puzzle.Score.AddCupcakesCount(numCupcakes);
	}

	public void IncrementNumberCupcakes()
	{
		puzzle.Score.AddCupcakesCount(++numCupcakes);
	}

	public int GetNumCupcakes()
	{
		return numCupcakes;
	}
}
