/*
 * Holds static flags and counters for which sea backgrounds, picture items and animals are shown,
 * shared by all scripts without an instance.
 */
using UnityEngine;

public class manager_status {
	public static bool sea_back_show=false;
	public static bool sea_items_show=false;

	public static bool sea_animal_all = false;
	public static int sea_animals_idle = 0;
	public static int sea_animals_play = 0;


	void Start () {
		///back ground
		sea_back_show=false;
		///picture item
		sea_items_show=false;
		/// animation 
		sea_animal_all = false;
		sea_animals_idle = 0;
		sea_animals_play = 0;

	}


}
