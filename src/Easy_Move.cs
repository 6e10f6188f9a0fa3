/*
 * Each frame, moves this object by the touch drag as seen through theCAM.
 */
using UnityEngine;
using UnityEngine.UI;
using Lean;

public class easy_move : MonoBehaviour {

	public Camera theCAM;

	protected virtual void LateUpdate ()
	{
		LeanTouch.MoveObject(transform, LeanTouch.DragDelta,theCAM);

	}

}
