/*
 * Flies a projectile in two legs: from its spawn point up to a raised point, then from a raised
 * point beside the target down onto the target, where it destroys itself. Start scatters the
 * visible sprites and sets both raised points for its side; FixedUpdate uses IsReturning to pick
 * the leg. Hitting the opposing tag broadcasts damage, spawns hit effects and destroys it.
 */
using UnityEngine;

public class projectile : MonoBehaviour {

	public Vector2 TargetPosition;
	public float  Speed;
	public float  Damage;
	public float  Penetration;
	/// <summary>
	/// Number of sprites kept visible; Start keeps indices from 10-Caunt upward, so Caunt 3 keeps
	/// sprites 7, 8 and 9.
	/// </summary>
	public int   Caunt = 0;
	
	public SpriteRenderer[] Sprites;

	public bool enemy = false;
	public float dist;
	
	/// <summary>
	/// Peak of the first leg, 7 units toward the target side and 9 up from the spawn point.
	/// </summary>
	private Vector2 Up_Cor;
	private Vector2 Down_Cor;
	public bool IsReturning = false; 
	
		
	public GameObject Eff_hit;

	public void Start () {

		for (var i = 0; i < Sprites.Length; i++) {

			if (i >= 10-Caunt) {

				var x = Sprites[i].transform.localPosition.x + Random.Range (-0.27f, 0.38f);
				Sprites[i].transform.localPosition = new Vector3 (x, Sprites[i].transform.localPosition.y, Sprites[i].transform.localPosition.z);
	
				var y = Sprites[i].transform.localPosition.y + Random.Range (-0.05f, 0.06f);
				Sprites[i].transform.localPosition = new Vector3(Sprites[i].transform.localPosition.x, y, Sprites[i].transform.localPosition.z);

				Sprites[i].transform.rotation = new Quaternion (0, 0, 90+Random.Range (-5.5f, 6.5f), -90);

			}

			else
				Sprites[i].gameObject.active = false;	

		}
		
			
		Up_Cor = transform.position;

		if (!enemy) {

			transform.rotation = new Quaternion (0, 0, 40, 90);
			Up_Cor.x += 7;
			Up_Cor.y += 9;
			
			Down_Cor = TargetPosition;
			Down_Cor.x -= 7;
			Down_Cor.y += 9;
		}

		else {

			// Enemy shots mirror the sprite by negating x scale and flip both horizontal offsets.
			transform.rotation = new Quaternion (0, 0, -40, 90);
			
			var x = transform.localScale.x * -1;
			transform.localScale = new Vector3 (x, transform.localScale.y, transform.localScale.z);
			
			Up_Cor.x -= 7;
			Up_Cor.y += 9;
			
			Down_Cor = TargetPosition;
			Down_Cor.x += 7;
			Down_Cor.y += 9;
		}

				
      }

	
	// Update is called once per frame
	public void  FixedUpdate()  {
		
		// MoveTowards moves at most Speed units per physics step, so Speed is per step.
		if (!IsReturning)
			transform.position = Vector2.MoveTowards (transform.position, Up_Cor,  Speed);

		else if (IsReturning)
			transform.position = Vector2.MoveTowards (transform.position, TargetPosition, Speed);
		
		
		// Exact equality holds because MoveTowards lands on the point once within Speed of it; the
		// shot then jumps above the target.
		if (transform.position == (Vector3)Up_Cor) {
			
			IsReturning = true;

			if (!enemy) {

				transform.rotation = new Quaternion (0, 0, -40, 90);
				transform.position = Down_Cor;

			}

			else {

				transform.rotation = new Quaternion (0, 0, 40, 90);
				transform.position = Down_Cor;

			}
			
		}
		
		
		if (transform.position == (Vector3)TargetPosition)
			Destroy (this.gameObject);
					
	}


	public void  OnCollisionEnter (Collision c)  {
	
	if (enemy) {

		

			if (c.gameObject.tag == "Player") {
				// BroadcastMessage carries one argument, so damage, penetration and count are
				// packed into one Vector3.
				var ini = new Vector3 (Damage, Penetration, Caunt);
				c.gameObject.BroadcastMessage ("ApplyDamage", ini);
					
  
				Effect (Eff_hit);
				
				Destroy (this.gameObject);

			}	

		} 

		else {

			if (c.gameObject.tag == "Enemy") {
				var ini = new Vector3 (Damage, Penetration, Caunt);

				c.gameObject.BroadcastMessage ("ApplyDamage", ini);

				Effect (Eff_hit);

				Destroy (this.gameObject);

			}	

		}
		
	
	
	}  

	
	
	public void Effect(GameObject eff)  {

		// Spawns one effect per counted sprite at that sprite's position, mirrored for enemies.
		for (var i = 0; i < Caunt; i++) {
			
			GameObject g = Instantiate (eff, Sprites[i].transform.position, transform.rotation);

			if (enemy) {
				var x = g.transform.localScale.x * -1;
				g.transform.localScale = new Vector3 (x, g.transform.localScale.y, g.transform.localScale.z);

			}

		}

	}
	
}
