/*
 * Extends a scrolling field piece by piece and fills each new stretch with randomly placed
 * enemies, capture objects and walls. The rows start at y 5.6 and step down by 1.6. NewPart places
 * the next clone of Part beside OldPart. Once the first soldier has passed the last enemy line,
 * NewPart runs SpawnLine, which calls the row spawners and then places a full line of four
 * enemies. The spawners share state through caunt_SpawnCap and caunt_SpawnCapBack, which count the
 * capture objects just placed so that enemy counts chosen afterwards can depend on them. Every
 * spawned object except walls is parented to OldPart.
 */
using System;
using UnityEngine;
[Serializable]
public class Field : MonoBehaviour
{
	public GameObject Part;
	public GameObject OldPart;
	public GameObject ToDestroy;
	public GameObject SpawnEn;
	public GameObject SpawnWal;
	public GameObject SpawnCap;
	/// <summary>
	/// X of the most recent enemy line, set at the end of SpawnLine and compared against the first
	/// soldier's x in NewPart.
	/// </summary>
	public float LineEn;
	public float caunt_SpawnCap;
	public float caunt_SpawnCapBack;
	public GameController main;
	public virtual void Start() {
	}
	public virtual void DestrOldPart() {
		Destroy(OldPart, 3);
	}
	public virtual void NewPart() {
		// The next piece goes 13.29 units to the right of the current one, with the same y, z and
		// rotation.
		GameObject ep = Instantiate(Part, new Vector3 { x = OldPart.transform.position.x + 13.29f, y = OldPart.transform.position.y, z = OldPart.transform.position.z }, OldPart.transform.rotation);
		// A line spawns only once the soldier's x is at least LineEn + 1; with LineEn 40 that
		// means x >= 41. SpawnLine runs before OldPart is reassigned, so its objects are
		// positioned from and parented to the previous piece.
		if (!(LineEn - main.firstSold.transform.position.x > -1)) SpawnLine();
		OldPart = ep;
	}
	public virtual void BackSpawnAttack(float x) {
		float y = 5.6f;
		// At most three enemies across the four rows; each row gets one with a 59% chance (rolls
		// 41 to 99).
		int c = 3;
		for (int i = 0; i < 4; i++) {
			if (c > 0)  {
				if (UnityEngine.Random.Range(0, 100) > 40) {
					// The float overload of Range includes its maximum and the cast truncates, so
					// with caunt_SpawnCapBack 2 the need is 1 or 2 and only an exact 3.0 gives 3.
					float n = UnityEngine.Random.Range(1, caunt_SpawnCapBack + 1);
					Vector3 e = new Vector3 { x = x, y = y, z = y };
					GameObject ecr = Instantiate(SpawnEn, e, OldPart.transform.rotation);
					ecr.transform.parent = OldPart.transform;
					Enemy cr = ecr.GetComponent<Enemy>();
					cr.caunt_need = (int)n;
					c--;
				}
			}
			y -= 1.6f;
		}
	}
	public virtual void BackSpawnCapture(float x) {
		// Reset first because SpawnBack always calls this before BackSpawnAttack, which reads the
		// count.
		caunt_SpawnCapBack = 0;
		float y = 5.6f;
		for (int i = 0; i < 4; i++) {
			if (UnityEngine.Random.Range(0, 100) > 50) {
				float x_1 = x + UnityEngine.Random.Range(0, 3);
				// The inner loop runs once, so each row holds at most one back capture, placed
				// with a 69% chance at an x offset of 0 to 2.
				for (int k = 0; k < 1; k++) {
					if (UnityEngine.Random.Range(0, 100) > 30) {
						Vector3 e = new Vector3 { x = x_1, y = y, z = y };
						GameObject ecr = Instantiate(SpawnCap, e, transform.rotation);
						ecr.transform.parent = OldPart.transform;
						caunt_SpawnCapBack += 1;
						x_1 += 0.65f;
					}
				}
			}
			y -= 1.6f;
		}
	}
	public virtual void SpawnCapture(float x) {
		caunt_SpawnCap = 0;
		float y = 5.6f;
		for (int i = 0; i < 4; i++) {
			if (UnityEngine.Random.Range(0, 100) > 50) {
				// The int overload of Range excludes its maximum, so the offset is -4 to -2, just
				// ahead of the enemy line. Each row then gets up to three captures 0.65 apart,
				// each with a 59% chance.
				float x_1 = x + UnityEngine.Random.Range(-4, -1);
				for (int k = 0; k < 3; k++) {
					if (UnityEngine.Random.Range(0, 100) > 40) {
						Vector3 e = new Vector3 { x = x_1, y = y, z = y };
						GameObject ecr = Instantiate(SpawnCap, e, transform.rotation);
						ecr.transform.parent = OldPart.transform;
						caunt_SpawnCap += 1;
						x_1 += 0.65f;
					}
				}
			}
			y -= 1.6f;
		}
	}
	public virtual void SpawnAttack(float x) {
		float y = 5.6f;
		int c = 2;
		for (int i = 0; i < 4; i++) {
			if (c > 0)  {
				// Only 14% per row, with at most two attackers per line.
				if (UnityEngine.Random.Range(0, 100) > 85) {
					int n = UnityEngine.Random.Range(2, main.caunt);
					// The group size also sets x, so larger groups start further left; n 4 gives x
					// - 1.8.
					Vector3 e = new Vector3 { x = x - 0.7f * n + 1, y = y, z = y };
					GameObject ecr = Instantiate(SpawnEn, e, OldPart.transform.rotation);
					ecr.transform.parent = OldPart.transform;
					Enemy cr = ecr.GetComponent<Enemy>();
					cr.caunt_need = n;
					cr.attack = true;
					c--;
				}
			}
			y -= 1.6f;
		}
	}
	public virtual void SpawnWall(float x) {
		float[] y = new float[] {4.72f,1.6f};
		int c = 2;
		int g = 45;
		// In 51% of cases a single wall goes at y 3.1, and g 0 means it appears unless the roll is
		// 0. Otherwise two walls at 4.72 and 1.6 each appear with a 54% chance.
		if (UnityEngine.Random.Range(0, 100) <= 50) {
			y = new float[] {3.1f,3.1f};
			c = 1;
			g = 0;
		}
		for (int i = 0; i < c; i++) {
			if (UnityEngine.Random.Range(0, 100) > g) {
				float x_1 = x + UnityEngine.Random.Range(-5, 20);
				Vector3 e = new Vector3 { x = x_1, y = y[i], z = y[i] };
				Instantiate(SpawnWal, e, OldPart.transform.rotation);
				// A wall placed left of the line clears caunt_SpawnCap, which lowers the minimum
				// counts SpawnLine derives from it.
				if (x_1 < x)  { caunt_SpawnCap = 0; }
			}
		}
	}
	public virtual void SpawnBack(float x) {
		// The back group sits 10 to 14 units past x, with captures and attackers one unit either
		// side of it.
		float hd = x + UnityEngine.Random.Range(10, 15);
		if (UnityEngine.Random.Range(0, 100) > 50)  {
			BackSpawnCapture(hd + 1);
			BackSpawnAttack(hd - 1);
		}
		else {
			BackSpawnCapture(hd - 1);
			BackSpawnAttack(hd + 1);
		}
	}
	public virtual void SpawnLine() {
		main.SpeedDif();
		float x = OldPart.transform.position.x + UnityEngine.Random.Range(9, 14);
		SpawnCapture(x);
		if(UnityEngine.Random.Range(0, 100) > 50) {
			SpawnAttack(x);
		}
		if(UnityEngine.Random.Range(0, 100) > 40) {
			SpawnWall(x);
		}
		SpawnBack(x);
		// Four candidate counts are built here; each enemy below draws one and removes it, so
		// every value lands in exactly one row, in random order.
		UnityScript.Lang.Array rndc = new UnityScript.Lang.Array { };
		if(UnityEngine.Random.Range(0, 100) > 50) {
			rndc[0] = UnityEngine.Random.Range(1, 10);
			// caunt_SpawnCap is a float, so ranges using it take the float overload, and
			// Convert.ToInt32 later rounds that value to the nearest integer.
			rndc[1] = UnityEngine.Random.Range(0 + caunt_SpawnCap, main.caunt);
			rndc[2] = UnityEngine.Random.Range(1, main.caunt + 3);
			rndc[3] = UnityEngine.Random.Range(main.caunt, 10);

		}
		else {
			rndc[0] = UnityEngine.Random.Range(caunt_SpawnCap, 10);
			rndc[1] = UnityEngine.Random.Range(0, main.caunt);
			rndc[2] = UnityEngine.Random.Range(caunt_SpawnCap, main.caunt + 3);
			rndc[3] = UnityEngine.Random.Range(main.caunt - 1, 10);
		}
		float y = 5.6f;
		for (int i = 0; i < 4; i++) {
			Vector3 e = new Vector3 { x = x - UnityEngine.Random.Range(0.1f, 0.3f), y = y, z = y };
			GameObject ecr = Instantiate(SpawnEn, e, OldPart.transform.rotation);
			ecr.transform.parent = OldPart.transform;
			Enemy cr = ecr.GetComponent<Enemy>();
			int n = UnityEngine.Random.Range(0,rndc.length);
			cr.caunt_need = Convert.ToInt32(rndc[n]);
			// A 9% chance to attack, allowed only when main.caunt minus caunt_SpawnCap is greater
			// than the enemy's need.
			if (UnityEngine.Random.Range(0, 100) > 90) { if (!(main.caunt - caunt_SpawnCap <= cr.caunt_need)) { cr.attack = true; } }
			rndc.RemoveAt(n);
			y -= 1.6f;
		}
		LineEn = x;
	}
}
