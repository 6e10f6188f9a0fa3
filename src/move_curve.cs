/*
 * Steers this object to target in a coroutine: each frame it first faces the target, then turns
 * aside by a bend that shrinks as it nears, so the path curves in.
 */
using UnityEngine;
using System.Collections;

public class move_curve : MonoBehaviour {
	public GameObject t1;
	public GameObject t2;
	private Transform tc;
	public float speed = 1f;
	public GameObject target;
	private float distanceToTarget;
	private bool move=true;

	// Use this for initialization
	void Start () {
		tc = t1.transform;
		distanceToTarget = Vector3.Distance(transform.position, target.transform.position);
		StartCoroutine(StartShoot());
	}
	
	// Update is called once per frame
	void Update () {
	
	}



	IEnumerator StartShoot()
	{

		int t_dir = 0;
		while(move){
			if(transform.localRotation.y >0){
				if(transform.localRotation.y < 180){
					t_dir = 1;
				}
			}

			Vector3 targetPos = target.transform.position;
			/// from hole to target
			transform.LookAt(targetPos);

			// Halfway there the ratio is 0.5, giving 22.5 degrees; the ratio caps at 1, giving 45,
			// which the clamp trims to 42.
			float angle = Mathf.Min(1, Vector3.Distance(transform.position, targetPos) / distanceToTarget) * 45;
			transform.rotation = transform.rotation * Quaternion.Euler(0, Mathf.Clamp(-angle, -42, 42), 0);
			float currentDist = Vector3.Distance(transform.position, target.transform.position);
			
			if(currentDist < 0.5f)
			{
				move = false;
			}
			
			// Steps along the turned heading, never past the remaining distance; once under 0.5
			// units the loop stops after this step.
			transform.Translate(new Vector3(0, 0, 1) * Mathf.Min(speed * Time.deltaTime, currentDist));
			yield return null;
		}
	

	}
}
