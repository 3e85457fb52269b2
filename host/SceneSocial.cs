using UnityEngine;

public partial class Scene
{
	private void BuildSocial()
	{
	}

	/// <summary>The example scripts, each on an object made on request.</summary>
	public void StartExample(string name)
	{
	}
}
