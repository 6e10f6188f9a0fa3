/*
 * Shows or hides active_obj as Vuforia reports that the trackable on the same GameObject is seen
 * or lost, and logs each change. Start registers this component with that TrackableBehaviour,
 * which then calls OnTrackableStateChanged on every status change.
 */
using UnityEngine;
using System.Collections;
 

namespace Vuforia
{
	/// <summary>
	/// A custom handler that implements the ITrackableEventHandler interface.
	/// </summary>
	public class DefaultTrackableEventHandler : MonoBehaviour,ITrackableEventHandler
	{
		#region PRIVATE_MEMBER_VARIABLES
		public GameObject active_obj;
		private TrackableBehaviour mTrackableBehaviour;
		#endregion // PRIVATE_MEMBER_VARIABLES

		#region UNTIY_MONOBEHAVIOUR_METHODS

		void Start()
		{
			mTrackableBehaviour = GetComponent<TrackableBehaviour>();
			// If no TrackableBehaviour is attached, nothing is registered and this component never
			// toggles active_obj.
			if (mTrackableBehaviour)
			{
                mTrackableBehaviour.RegisterTrackableEventHandler(this);
			}
		}

		#endregion // UNTIY_MONOBEHAVIOUR_METHODS


		#region PUBLIC_METHODS
		/// <summary>
		/// Implementation of the ITrackableEventHandler function called when the
		/// tracking state changes. This function is called through the registered
		/// callback for any change in the state of the Trackable.
		/// </summary>
		public void OnTrackableStateChanged(
			TrackableBehaviour.Status previousStatus,
			TrackableBehaviour.Status newStatus)
		{
			// Detected, tracked and extended-tracked all count as found; every other status is
			// treated as lost.
			if (newStatus == TrackableBehaviour.Status.DETECTED ||
				newStatus == TrackableBehaviour.Status.TRACKED ||
				newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
			{
				OnTrackingFound();
			}
			else
			{
				OnTrackingLost();
			}
		}


		IEnumerator handleFound()
		{
			yield return new WaitForSeconds (0.01f);
			if (active_obj != null) {
				active_obj.SetActive (true);
			}
		}

		IEnumerator handleLost()
		{
			yield return new WaitForSeconds (0.2f);
			if (active_obj != null) {
				active_obj.SetActive (false);
			}
		}
		#endregion // PUBLIC_METHODS



		#region PRIVATE_METHODS

		private void OnTrackingFound()
		{
			if (active_obj != null) {
			   active_obj.SetActive (true);
			}

			// The name comes from the TrackableBehaviour cached in Start, the same one that
			// delivers these callbacks.
			Debug.Log ("Trackable yglv " + mTrackableBehaviour.TrackableName + " found");
		}


		private void OnTrackingLost()
		{
			if (active_obj != null) {
				active_obj.SetActive (false);
			}
			Debug.Log ("Trackable yglv " + mTrackableBehaviour.TrackableName + " lost");
		}

		#endregion // PRIVATE_METHODS
	}
}
