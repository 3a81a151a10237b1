/*
 * Pools floating damage numbers. ShowDamage reuses the first parked object or instantiates the
 * "Number" resource, PutToBuffer deactivates an object and parks it, and ClearBuffer empties the
 * pool without destroying anything.
 */
using UnityEngine;
using System.Collections;

public class DamageSpawn : MonoBehaviour {

	static System.Collections.ArrayList bufferObj = new System.Collections.ArrayList();

	public static void ShowDamage (int dmg, Vector3 pos, Color col){
		GameObject game;
		if (bufferObj.Count > 0) {
			game = bufferObj [0] as GameObject;
			// A parked object that Unity has destroyed compares as null, so a new one is made and
			// the dead entry is still removed.
			if (game != null) {
				game.SetActive (true);
			}else{
				game = Instantiate(Resources.Load("Number")) as GameObject;
			}
			bufferObj.RemoveAt(0);
		} else {
			game = Instantiate(Resources.Load("Number")) as GameObject;
		}
		game.transform.position = pos;
		game.GetComponent<NumberCreator> ().Show (dmg, col);
	}

	public static void PutToBuffer (GameObject ob){
		ob.SetActive (false);
		bufferObj.Add (ob);
	}

	public static void ClearBuffer (){
		bufferObj.Clear ();
	}
}
