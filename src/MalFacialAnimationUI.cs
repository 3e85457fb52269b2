using UnityEngine;

/// <summary>
/// The menu Mal's expressions: FaceDefault shows the default one and hides the others.
/// </summary>
public class MalFacialAnimationUI : MonoBehaviour
{
	public Renderer defaultExpression;
	public Renderer[] otherExpressions;

	public void FaceDefault()
	{
		defaultExpression.enabled = true;
		for( int i = 0; i < otherExpressions.Length; i++ )
		{
			otherExpressions[i].enabled = false;
		}
	}
}
