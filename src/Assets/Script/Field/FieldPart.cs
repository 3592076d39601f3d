using System;
using UnityEngine;
[Serializable]
public class FieldPart : MonoBehaviour
{
	public Field field;
	public virtual void Start() {
		#region поставити
		GameObject a = GameObject.Find("GameField");
		field = a.GetComponent<Field>();
		#endregion
	}	
	public virtual void OnTriggerEnter(Collider c) {
		#region поставити
		if (c.gameObject.tag == "Player") {
			field.NewPart();
			FieldPart ds = gameObject.GetComponent<FieldPart>();
			ds.enabled = false;
		}
		#endregion
	}
	public virtual void OnTriggerExit(Collider c) {
		#region поставити
		if (c.gameObject.tag == "Player") {
			Destroy(gameObject, 5);
		}
		#endregion
	}
}
