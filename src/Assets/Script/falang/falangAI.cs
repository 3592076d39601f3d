/*
 * Drives an enemy squad of up to ten soldier sprites. It registers in Control.Squad_Enemy, strikes
 * the player squad in Control.Squad_Player slot 1, takes damage, raises shields, and shifts one
 * slot left when Move is called. ControlAttack starts a timed strike that FixedUpdate runs: one
 * blow lands at half of stop, then the squad walks back to Position_Back. Living soldiers are
 * tracked through the fixed order 0,9,1,8,2,7,3,6,4,5, where entries from index 10 - Caunt onward
 * are alive, so losses take soldiers alternately from both ends of the rank.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class falangAI : MonoBehaviour
{

	private Vector2 Position_Rot;
	private Vector2 Position_Target;
	private Vector2 Position_Move;
	private float w2;
	public float wait;
	public float attackTimer;
	public bool one;
	public int Morale_const;
	public float Morale_x;
	public int Defence_const;
	public int squadIndex;
	[Space(15)]
	public int Heal;
	public int Armor;
	public int Defence;
	public int Damage;
	public float Penetration;
	public int Caunt;
	public float Speed;
	public float stop;
	public float dist_attack;
	public float Discipline;
	[Space(15)]
	public GameObject Target;
	public GameObject Projectile;
	public Transform Prj_Point;
	public Vector2 Position_Back;
	public Control control;
	public SpriteRenderer[] Squad;
	public SpriteRenderer GUI_morale;
	public GameObject Eff_hit;
	public GameObject Eff_Die;
	[Space(10)]
	public Sprite texture_Idle;
	public Sprite texture_Shield;
	public Sprite texture_Attack;
	public Sprite texture_Muve;
	[Space(10)]
	public bool bowman;
	public bool sword;
	public bool spire;
	public bool horse;
	[Space(10)]
	public bool shield;
	public bool attack;
	public bool rot;
	public bool move;
	[Space(10)]
	public bool IsSelected;
	public float wait_shield;
	public bool doub;
	public bool back;
	public int dead;
	public float hitPercent, armorPercent, shieldTimer;
	// Use this for initialization
	public virtual void Start() {
		// Names mark the unit type in the same way the code below reads player squads by names
		// such as "p_horse".
		if (bowman) gameObject.name = "e_bow";
		if (sword) gameObject.name = "e_sword";
		if (spire) gameObject.name = "e_spire";
		if (horse) gameObject.name = "e_horse";
		if (control == null) {
			control = (Control)GameObject.Find("_Control").GetComponent(typeof(Control));
		}
		// Baseline that shield and attack code restore Defence to.
		Defence_const = Defence;
		// Only the first Caunt sprites get a horizontal jitter between -0.045 and 0.055.
		for (int i = 0; i < Caunt; i++) {
			Squad[i].transform.localPosition = new Vector3 { x = Squad[i].transform.localPosition.x + UnityEngine.Random.Range(-0.045f, 0.055f), y = Squad[i].transform.localPosition.y, z = Squad[i].transform.localPosition.z };
		}
		control.Squad_Enemy[squadIndex] = (falangAI)gameObject.GetComponent(typeof(falangAI));
	}

	public virtual void FixedUpdate() {
		if (attack) {
			if (!back) {
				// Target gone: the attack ends and all timers reset.
				if (Target == null) {
					attack = false;
					StartCoroutine(Attack(false));
					w2 = 0;
					attackTimer = 0;
					shieldTimer = 0;
				}
				else if (control.Squad_Player.Length == 1 || control.Squad_Player[1] == null) {
					back = true;
					StartCoroutine(Attack(false));
					transform.localScale = new Vector3 { x = 1, y = transform.localScale.y, z = transform.localScale.z };
					attackTimer = 0;
				}
				else {
				float distance = Vector3.Distance(Target.transform.position, transform.position);
				// Outside dist_attack this branch moves nothing.
				if (distance <= dist_attack) {
					// Target level or to the right: attackTimer runs, one blow lands at stop/2
					// (guarded by one), and after stop the squad retreats.
					if (Target.transform.position.x >= transform.position.x) {
						attackTimer += Time.deltaTime;
						if (attackTimer <= stop) {
							if ((attackTimer >= (stop / 2)) && (!one)) {
								// Packs Damage, Penetration and the number of attackers for
								// ApplyDamage. A favoured matchup turns Damage 10 and Penetration
								// 20 into 12 and 26.
								Vector3 v = new Vector3(Damage, Penetration, Caunt);
								if (horse && control.Squad_Player[1].gameObject.name == "p_sword") {
									v.y = v.y * 1.3f;
									v.x = v.x * 1.2f;
								}
								if (spire && control.Squad_Player[1].gameObject.name == "p_horse") {
									v.y = v.y * 1.3f;
									v.x = v.x * 1.2f;
								}
								if (sword) {
									if (control.Squad_Player[1].gameObject.name == "p_spire") {
										v.y = v.y * 1.3f;
										v.x = v.x * 1.2f;
									} else if (control.Squad_Player[1].gameObject.name == "p_horse") {
										// A sword squad against horse drops to 0.7 times damage
										// and 0.5 times penetration.
										v.y = v.y * 0.5f;
										v.x = v.x * 0.7f;
									}
								}
								control.Squad_Player[1].ApplyDamage(v);
								Effect(Eff_hit);
								shieldTimer = 0;
								one = true;

							}

						} else {
							

							back = true;
							StartCoroutine(Attack(false));
							// Facing flips only when the squad is more than dist_attack from its
							// home point.
							if (Vector3.Distance(transform.position, Position_Back) > dist_attack) {
								transform.localScale = new Vector3 { x = 1, y = transform.localScale.y, z = transform.localScale.z };
							}
							attackTimer = 0;

						}
					} else {
						// Target to the left: step toward it pinned to y 0 and z 0, and retarget
						// player slot 1.
						transform.position = Vector2.MoveTowards(transform.position, Target.transform.position, Speed * Time.deltaTime);
						transform.position = new Vector3 { x = transform.position.x, y = 0, z = transform.position.z };
						transform.position = new Vector3 { x = transform.position.x, y = transform.position.y, z = 0 };
						Target = control.Squad_Player[1].gameObject;
					}
				}
				}
			} else {
				float distanceback = Vector3.Distance(Position_Back, transform.position);

				// Once within 0.01 of Position_Back, the attack ends and the squad faces left
				// again (x scale -1).
				if (distanceback > 0.01f) {
					transform.position = Vector2.MoveTowards(transform.position, Position_Back, Speed * Time.deltaTime);
					transform.position = new Vector3 { x = transform.position.x, y = 0, z = transform.position.z };
					transform.position = new Vector3 { x = transform.position.x, y = transform.position.y, z = 0 };
				} else {
					attack = false;
					back = false;
					StartCoroutine(Attack(false));
					transform.localScale = new Vector3 { x = -1, y = transform.localScale.y, z = transform.localScale.z };
				}
			}
		}
		// Rotate and Move targets are approached at 1.2 times Speed, without pinning y or z.
		if (rot) {
			float distanceback = Vector3.Distance(Position_Rot, transform.position);
			if (distanceback > 0.01f) {
				transform.position = Vector2.MoveTowards(transform.position, Position_Rot, (Speed * 1.2f) * Time.deltaTime);
			} else { rot = false; }
		}
		if (move) {
			float distanceback = Vector3.Distance(Position_Move, transform.position);
			if (distanceback > 0.01f) {
				transform.position = Vector2.MoveTowards(transform.position, Position_Move, (Speed * 1.2f) * Time.deltaTime);
			} else { move = false; }

		}
	}
	public virtual IEnumerator Shield(bool b) {
		// Each draw removes its index, so every sprite switches exactly once, in random order, 10
		// to 20 ms apart. Defence 90 lets a blow through ApplyDamage only on rolls 91 to 99.
		UnityScript.Lang.Array a = new UnityScript.Lang.Array { 0, 9, 1, 8, 2, 7, 3, 6, 4, 5 };
		if (b == true) {
			Defence = 90;
		}
		for (int i = 0; i < Squad.Length; i++) {
			int j = UnityEngine.Random.Range(0, a.length);
			if (b == true) {
				Squad[(int)a[j]].sprite = texture_Shield;
				a.RemoveAt(j);
			} else {
				Squad[(int)a[j]].sprite = texture_Idle;
				a.RemoveAt(j);
			}
			yield return new WaitForSeconds(0.01f + UnityEngine.Random.Range(0, 0.01f));
		}
		if (b == true) {
			// After wait_shield the sprites revert the same way and Defence returns to its
			// baseline.
			yield return new WaitForSeconds(wait_shield);
			UnityScript.Lang.Array a2 = new UnityScript.Lang.Array { 0, 9, 1, 8, 2, 7, 3, 6, 4, 5 };
			for (int i = 0; i < Squad.Length; i++) {
				int j = UnityEngine.Random.Range(0, a2.length);
				Squad[(int)a2[j]].sprite = texture_Idle;
				a2.RemoveAt(j);
				yield return new WaitForSeconds(0.01f + UnityEngine.Random.Range(0, 0.01f));
			}
			shield = false;
			Defence = Defence_const;
		} else {
			Defence = Defence_const;
		}
	}
	public virtual IEnumerator Attack(bool b) {
		UnityScript.Lang.Array arr = new UnityScript.Lang.Array { 0, 9, 1, 8, 2, 7, 3, 6, 4, 5 };
		// Only living soldiers (arr from index 10 - Caunt) change sprite. With b false, the sprite
		// is idle once attack is cleared and the moving sprite while it is still set.
		int ost = 10 - Caunt;
		for (int i = ost; i < arr.length; i++) {
			if (b) {
				Squad[(int)arr[i]].sprite = texture_Attack;
			} else if (!attack) {
				Squad[(int)arr[i]].sprite = texture_Idle;
			} else {
				Squad[(int)arr[i]].sprite = texture_Muve;
			}
			yield return new WaitForSeconds(0.01f + UnityEngine.Random.Range(0, 0.01f));
		}
	}
	public virtual void Effect(GameObject eff) {
		UnityScript.Lang.Array arr = new UnityScript.Lang.Array { 0, 9, 1, 8, 2, 7, 3, 6, 4, 5 };
		int ost = 10 - Caunt;
		for (int i = 0; i < Caunt; i++) {
			// One effect per living soldier, mirrored to the squad's current facing.
			GameObject a = UnityEngine.Object.Instantiate(eff, Squad[(int)arr[ost]].transform.position, transform.rotation);
			a.transform.localScale = new Vector3 { x = transform.localScale.x, y = a.transform.localScale.y, z = a.transform.localScale.z };
			ost++;
		}
	}
	public virtual void ApplyDamage(Vector3 har) {
		dead = 0;
		UnityScript.Lang.Array arr = new UnityScript.Lang.Array {0,9,1,8,2,7,3,6,4,5};
		// Each of har.z attackers rolls three times: above Defence, then below armorPercent, then
		// below hitPercent. Penetration 20 against Armor 40 and Damage 10 against Heal 20 each
		// give 50%, so with Defence 0 about a quarter of attackers kill.
		armorPercent = 100 * (har.y / Armor);
		hitPercent = 100 * (har.x / Heal);

		for (int i = 0; i < har.z; i++) {
			if (UnityEngine.Random.Range(0, 100) > Defence) {
				if (!(UnityEngine.Random.Range(0, 100) >= armorPercent)) {
					if (!(UnityEngine.Random.Range(0, 100) >= hitPercent)) {
						dead = dead + 1;
					}
				}
			}
		}
		int ost = 10 - Caunt;
		// Kills are capped at the soldiers left. Deaths follow arr from 10 - Caunt, so a full
		// squad loses Squad[0] first, then Squad[9].
		if (dead > Caunt) { dead = Caunt; }
		for (int i = 0; i < dead; i++) {
			UnityEngine.Object.Instantiate(Eff_Die, Squad[(int)arr[ost]].transform.position, transform.rotation);
			Squad[(int)arr[ost]].GetComponent<Animation>().Play("dead");
			Caunt -= 1;
			ost++;
		}
		// An empty squad reports to Control through DieEnemy, and its object is destroyed after
		// stop seconds.
		if (Caunt <= 0) {
			control.DieEnemy(squadIndex);
			UnityEngine.Object.Destroy(gameObject, stop);
		}
	}
	public virtual void Rotate(Vector2 pos) {
		Position_Rot = pos;
		rot = true;
	}

	public virtual IEnumerator Move() {
		// An idle squad shifts 1.18 left and takes the next lower squadIndex at once. A busy one
		// waits one second and then does the same without checking again.
		if (!attack && !shield && !rot) {
			Position_Move = transform.position;
			Position_Move.x = Position_Move.x - 1.18f;
			squadIndex -= 1;
			move = true;
		} else {
			yield return new WaitForSeconds(1);
			Position_Move = transform.position;
			Position_Move.x = Position_Move.x - 1.18f;
			squadIndex -= 1;
			move = true;
		}
	}
	public virtual void ControlAttack(GameObject T) {
		// Ignored while already attacking. The current position is stored as the point the squad
		// returns to.
		if (!attack) {
			// Attacking drops shield defence while the shield flag stays set.
			if (shield) Defence = Defence_const;
			one = false;
			attack = true;
			StartCoroutine(Attack(true));
			Target = T;
			Position_Back = transform.position;
			Position_Target = T.transform.position;
			Position_Target.x = Position_Target.x + dist_attack;
		}
	}
	public virtual IEnumerator ControlDefence() {
		// Waits a random 1 to 2.5 seconds before raising shields.
		yield return new WaitForSeconds(UnityEngine.Random.Range(1, 2.5f));
		shield = true;
		StartCoroutine(Shield(true));
		shieldTimer = 0;
	}
}
