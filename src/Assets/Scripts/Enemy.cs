/*
 * Spawns caunt_need soldiers from sold as a chain of children, each following the one before and
 * the first following the squad; DestroyPart makes the given next soldier main, and DestroyAll
 * destroys the squad five seconds later.
 */
using UnityEngine;

public class Enemy : MonoBehaviour {

	public GameObject sold;
	public int caunt_need;
	public bool attack;

	// Use this for initialization
	public void Start () {
		Transform last = transform;
		for (int a = 0; a < caunt_need; a++) {
			GameObject go = Instantiate (sold, transform.position, transform.rotation);
			go.transform.parent = transform;
			PartControl part = go.GetComponent<PartControl> ();
			part.Enemy = this;
			part.attack = attack;
			part.Follow = last;
			if (a == 0)
				part.main = true;
			else
				last.GetComponent<PartControl> ().Next = go.transform;
			last = go.transform;
		}
	}

	public void DestroyPart(GameObject now, GameObject next){
		next.GetComponent<PartControl> ().main = true;
	}

	public void DestroyAll(GameObject now){
		Destroy (gameObject, 5);
	}
}
