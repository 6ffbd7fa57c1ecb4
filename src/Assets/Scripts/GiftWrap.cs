/*
 * Picks one of three present prefab names at random, filling the list the first time it is needed.
 */
using UnityEngine;
using System.Collections.Generic;

public class GiftWrap : MonoBehaviour {
	
	static List<string> types;
	
	public static void initData(){

		types = new List<string>();
		types.Add("Present_Yellow");
		types.Add("Present_PolkaDot");
		types.Add("Present_Green");
		
	}
	
	public static string getRandomWrapping(){
		if(types == null){
			initData();
		}
		// The int overload of Random.Range excludes its upper bound, so the index is 0, 1 or 2.
		return types[Random.Range(0, types.Count)];
	}
	
}
