/*
 * Marker read by DeleteFilter to decide whether its object is removed.
 */
using UnityEngine;

public class DeleteMe : MonoBehaviour 
{
	public bool unityEditor = true;
	public bool android = true;
	public bool iOS = true;
	public bool ShouldDelete()
	{
		bool delete = false;		
		
		// The result depends only on the android flag.
		delete |= android;
		return delete;
	}
}
