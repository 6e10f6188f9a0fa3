/*
 * Each frame, twists this object by the touch rotation seen through theCAM, keeps only its Y-axis
 * part of the rotation, then scales it by the pinch.
 */
using UnityEngine;
using UnityEngine.UI;
using Lean;

public class easy_rotateScale : MonoBehaviour {

//	#2 USE A CAMERA? IF YOUR CANVAS IF I SET TO SCREEN SPACE* THE CAMERA WILL NEED TO BE SET
	public Camera theCAM;

	protected virtual void LateUpdate ()
	{
//		ROTATE!	
		LeanTouch.RotateObject(transform, LeanTouch.TwistDegrees,theCAM);
//		IF EULERANGLES ARE OFF START FLIPPING ! FIX WITH QUATERNION
		transform.localRotation = new Quaternion (0, transform.localRotation.y, 0, transform.localRotation.w);

		// Pinch scaling needs no camera.
		LeanTouch.ScaleObject(transform, LeanTouch.PinchScale);

	}

}
