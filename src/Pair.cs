/// <summary>
/// Two values kept together, for lists that need a small tuple.
/// </summary>
public class Pair<T, U>
{
	public T First;
	public U Second;

	public Pair(T first, U second)
	{
		First = first;
		Second = second;
	}
}
