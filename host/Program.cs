// The start (filled by the issue "The start").
public static class Program
{
	public static void Main(string[] args)
	{
	}
}
