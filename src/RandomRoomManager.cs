/*
 * Builds an endless chain of rooms from pooled prefabs: each tile's trigger calls NextTileAt with
 * its attach point, which places a random prefab there and hides the tile two steps back one
 * second later. Trace: call 1 makes T1; call 2 makes T2 and marks T1; call 3 hides T1, makes T3
 * and marks T2, so the current and previous tiles stay active.
 */
using UnityEngine;
using System.Collections;

public class RandomRoomManager : UnityBehaviour {

	public GameObject[] prefabs = new GameObject[0];
	
	private Transform lastTile;
	private Transform tileToDelete;

	// Use this for initialization
	void Start () {
		foreach(GameObject g in prefabs){
			ObjectPool.SetObject (g);
		}
	}

	public void NextTileAt(GameObject pointToAttach){
		DestroyOldTile ();
		if(pointToAttach != null){
			CreateTileAt (pointToAttach.transform);
		}
	}

	private void DestroyOldTile(){
		if(tileToDelete != null){
			StartCoroutine( "DestroyTileCoroutine", tileToDelete.gameObject );
		}
	}
	
	IEnumerator DestroyTileCoroutine(GameObject tile){
		yield return new WaitForSeconds (1);
		ObjectPool.Hide (tile);
	}

	private void CreateTileAt(Transform point){
		
		Vector3 pos = point.position;
		Quaternion rot = point.rotation;

		// Needs at least one prefab; the int overload of Random.Range excludes its upper bound.
		int index = Random.Range (0, prefabs.Length);
		GameObject go = prefabs [index].gameObject;
		GameObject tile = ObjectPool.GetObject (go);
		tile.transform.position = pos;
		tile.transform.rotation = rot;

		tile.transform.Find ("Trigger").SendMessage ("SetManager", this, SendMessageOptions.DontRequireReceiver);

		if(lastTile != null){
			SetDeleteCandidate( lastTile.gameObject );
		}

		lastTile = tile.transform;
	}

	private void SetDeleteCandidate(GameObject tile){
		tileToDelete = tile.transform;
	}


}
