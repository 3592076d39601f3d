/*
 * Sits on each field piece. When the player enters its trigger, it asks the GameField's Field for
 * the next piece and disables itself. It destroys its own object 5 seconds after the player
 * leaves.
 */
using System;
using UnityEngine;
[Serializable]
public class FieldPart : MonoBehaviour
{
	public Field field;
	public virtual void Start() {
		GameObject a = GameObject.Find("GameField");
		field = a.GetComponent<Field>();
	}	
	public virtual void OnTriggerEnter(Collider c) {
		if (c.gameObject.tag == "Player") {
			field.NewPart();
			FieldPart ds = gameObject.GetComponent<FieldPart>();
			ds.enabled = false;
		}
	}
	public virtual void OnTriggerExit(Collider c) {
		if (c.gameObject.tag == "Player") {
			Destroy(gameObject, 5);
		}
	}
}
