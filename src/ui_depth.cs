/*
 * At start, stacks this object by order: as UI it gets or gains a Canvas that overrides sorting,
 * otherwise each active child Renderer takes order.
 */
using UnityEngine;

public class ui_depth : MonoBehaviour {
	
	public int order;
	public bool isUI = true;
	
	void Start(){
		if(isUI){
			Canvas ta = GetComponent<Canvas>();
			if(null==ta){
				ta = gameObject.AddComponent<Canvas>();
			}
			ta.overrideSorting = true;
			ta.sortingOrder = order;
		}else{
			Renderer[] renderers = GetComponentsInChildren<Renderer>();
			foreach(Renderer renderer in renderers){
				renderer.sortingOrder = order;
			}
		}
	}
}
