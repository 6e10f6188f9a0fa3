/*
 * Makes the object turn toward tar_1 for three seconds, then walk tar_1 to tar_4 in order. At each
 * waypoint it holds a pose animation for about five seconds, then wraps from the fourth waypoint
 * back to the first. All of this runs only while flag_obj is inactive.
 */
using UnityEngine;

public class walk_around : MonoBehaviour {
	public GameObject tar_1;
	public GameObject tar_2;
	public GameObject tar_3;
	public GameObject tar_4;
	public GameObject flag_obj;
	public float speed = 1;
	private Vector3 obj_pos;
	private Vector3 obj_pos_rotate;
	/// <summary>
	/// Current waypoint, 1 to 4; after each stop it goes from 4 back to 1.
	/// </summary>
	private int my_num = 1;
	/// <summary>
	/// Intro timer; it stops growing at 5, so the intro runs only once.
	/// </summary>
	private float show_time;
	private float rotate_time;
	private bool inited;
	private Animation _Ani;


	// Use this for initialization
	void Start () {
		_Ani = GetComponent<Animation>();
	}
	
	// Update is called once per frame
	void Update () {
		if (!flag_obj.activeSelf) {
		   walking ();
		}
	}

	void walking(){
		if (show_time < 5) {
			show_time += Time.deltaTime;
			// For the first 3 seconds the object only eases its facing toward tar_1, and the early
			// return keeps it from moving.
			if (show_time < 3) {
				Quaternion rote = Quaternion.LookRotation (tar_1.transform.position - transform.position);
				transform.rotation = Quaternion.Slerp (transform.rotation, rote, Time.deltaTime * 0.35f);
				return;
			} else {
				if (!inited) {
					_Ani ["Idle Dog"].speed = 1.1f;
					_Ani ["Walk Dog"].speed = 0.6f;
					_Ani.Play ("Walk Dog");
					// Snaps the height to tar_1's once, so the first straight-line walk starts
					// level with it.
					transform.position = new Vector3 (transform.position.x,tar_1.transform.position.y,transform.position.z);
					inited = true;
				}

			}
		}

		switch (my_num) {
		case 1:
			obj_pos = tar_1.transform.position;
			break;
		case 2:
			obj_pos = tar_2.transform.position;
			break;
		case 3:
			obj_pos = tar_3.transform.position;
			break;
		case 4:
			obj_pos = tar_4.transform.position;
			break;
		default:
			break;
		}
			
		// The arrival radius scales with speed, e.g. 0.03 units at speed 1.
		if (Vector3.Distance(obj_pos ,transform.position) < speed * 0.03f) {
			if (rotate_time < 10) {
				// During the first frames of a stop, the object snaps exactly onto the waypoint
				// and the walk cycle halts.
				if (rotate_time < 0.03f) {
					transform.position = obj_pos;
					_Ani.Stop ("Walk Dog");
				} else {
					switch (my_num) {
					case 1:
						_Ani.Play ("Fall Dog");
						break;
					case 2:
						_Ani.Play ("Sleep Dog");
						break;
					case 3:
						_Ani.Play ("Sleep Dog");
						break;
					case 4:
						_Ani ["Idle Dog"].speed = 1;
						_Ani.Play ("Idle Dog");
						break;
					default:
						break;
					}

					if (rotate_time > 5.01f) {
						switch (my_num) {
						case 1:				
							_Ani.Stop ("Idle Dog");					
							break;
						case 2:
							_Ani.Stop ("Sleep Dog");						
							break;
						case 3:
							_Ani.Stop ("Sleep Dog");						
							break;
						case 4:
							_Ani.Stop ("Idle Dog");						
							break;					
						default:
							break;
						}							
						my_num += 1;
						if (my_num > 4) {
							my_num = 1;
						}
						rotate_time = 0;
						_Ani.Play ("Walk Dog");
					}
				}
				rotate_time += Time.deltaTime;
			}
		} else {
			transform.LookAt (obj_pos);
			Vector3 dir = obj_pos-transform.position;
			transform.position += dir.normalized*speed*Time.deltaTime;
		}

	}
}
