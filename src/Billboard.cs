using UnityEngine;

public class Billboard : MonoBehaviour 
{
	public GameObject targetCamera;

	// Use this for initialization
	void Start () 
	{
		if(!targetCamera)
		{
			// Falls back to the main camera only when none was assigned in the inspector.
			targetCamera = Camera.main.gameObject;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Up is world up, so the marker turns about its vertical axis toward the camera each
		// frame.
		this.transform.LookAt(targetCamera.transform,Vector3.up);
	}
}
