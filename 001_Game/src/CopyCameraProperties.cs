/*
 * Copies field of view and orthographic size from one camera to another every frame.
 */
using UnityEngine;

public class CopyCameraProperties : MonoBehaviour 
{
	public Camera Original;
	public Camera Target;

	public void Update () 
	{
		Target.fieldOfView = Original.fieldOfView;
		Target.orthographicSize = Original.orthographicSize;
	}
}
