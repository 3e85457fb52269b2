using UnityEngine;

public partial class Scene
{
	private void BuildStore()
	{
	}
}
