/*
 * Drives one three-soldier squad in a chain, on the player side (En false) or the enemy side (En
 * true). The player leader (main) raycasts ahead to pick attack or run sprites and moves by
 * velocity from MainScrp, while other parts track Follow at a fixed x offset. Collisions collect
 * Capture objects, kill parts on Enemy or Player contact, and push the leader off walls. DieSprt
 * sets stop, which FixedUpdate and OnCollisionEnter check first.
 */
using UnityEngine;

public class PartControl : MonoBehaviour 
{
	public Transform Follow;
	public GameController MainScrp;
	public Transform Next;

	[Space(15)]
	public Animation Sold_Anim;

	public SpriteRenderer[] sold;
	public Sprite runSP;
	public Sprite stopSP;
	public Sprite sgieldSP;
	public Sprite attackSP;
	public Sprite prepareSP;
	public Sprite[] dieSP;

	[Space(15)]
	public bool stop;
	public bool main;
	[Space(15)]
	public bool En;
	public Enemy Enemy;
	public bool attack;
	public GameObject target;
	private bool once;
	private bool once1;
	private float interval;
	private Rigidbody rb;
	private BoxCollider c;
	public LayerMask layerMask;
	public LayerMask layerMask_en;

	public void Start () 
	{
		if(En)interval = 0.65f;
		else interval = -0.65f;
		Sold_Anim["run"].speed = Random.Range(0.9f,1f);
		rb = GetComponent<Rigidbody>();
		c = GetComponent<BoxCollider>();

		if(!En)RunSprt();
		else 
		{
			StopSprt();
			// Enemies snap to their Follow offset at once, with z copied from y, and show running
			// only if attack is already set.
			transform.position = new Vector3(transform.position.x,transform.position.y,transform.position.y);
			transform.position = new Vector3(Follow.position.x+interval,transform.position.y,transform.position.y);
			if(attack)RunSprt();
		}
	}

	public void DestroyPart()
	{
		Destroy(gameObject);
	}

	public void PrepareSprt()
	{
		for (int a = 0; a < 3; a++)
			sold[a].sprite = prepareSP;
	}
	public void AttackSprt()
	{
		for (int a = 0; a < 3; a++)
			sold[a].sprite = attackSP;
	}
	public void StopSprt()
	{
		for (int a = 0; a < 3; a++)
			sold[a].sprite = stopSP;
		Sold_Anim.Play("stop");
	}

	public void RunSprt()
	{
		for (int a = 0; a < 3; a++)
			sold[a].sprite = runSP;

		// For enemies, running spreads down the chain: each part messages Next, and this repeats
		// until a part has no Next.
		if(En && Next!=null)Next.SendMessage("RunSprt");
		Sold_Anim.Play("run");
	}

	public void DieSprt()
	{
		for (int a = 0; a < 3; a++){
			sold[a].sprite = dieSP[Random.Range(0,dieSP.Length)];
			sold[a].sortingOrder = Random.Range(-3,0);
		}
		Sold_Anim.Play("stop");
		// Only attack depends on En; main, the collider and physics switch off on both sides, and
		// stop freezes all later updates.
		if(En)
		attack = false;
		main = false;
		c.enabled = false;
		rb.isKinematic = true;

		stop = true;
	}

	public void ShieldSprt()
	{
		this.sold[0].sprite = sgieldSP;
		this.sold[1].sprite = sgieldSP;
		this.sold[2].sprite = sgieldSP;
		Sold_Anim.Play("stop");
	}
	public void FixedUpdate () 
	{
		if (!stop)
		{
			if (!En)
			{
				if(main)
				{
					RaycastHit hit;
					Vector3 forward = transform.TransformDirection(Vector3.right);
				
					// The leader probes 5 units along its local right on layerMask. once and once1
					// set the attack or run sprite only when the hit state flips, not every step.
					if(Physics.Raycast(transform.position,forward,out hit,5,layerMask.value))
					{
						if(!once)
						{
							AttackSprt();
							once = true;
							once1 = false;
						}	
					}
					else if(!once1)
					{
						RunSprt();
						once1 = true;
						once = false;
					}
					if (!stop)rb.velocity = new Vector3(MainScrp.speed,MainScrp.vertical,0);
				
				transform.position = new Vector3(transform.position.x,transform.position.y,transform.position.y);
			}
				else
			{
				transform.position = new Vector3(transform.position.x,transform.position.y,transform.position.y);
				// Followers close the y gap by gap times deltaTime times speed times 2. For
				// example, a gap of 1 with deltaTime 0.02 and speed 5 moves 0.2 per step.
				transform.position = new Vector3(transform.position.x,transform.position.y+((Follow.position.y-transform.position.y)*Time.deltaTime*MainScrp.speed*2),transform.position.z);
				transform.position = new Vector3(Follow.position.x+interval,transform.position.y,transform.position.z);
			}
			}
			else
			{
				if(attack && main)
				{
					rb.velocity = new Vector3(-3,0,0);
					transform.position = new Vector3(transform.position.x,transform.position.y,transform.position.y);
				}
				
				if(!main){
					transform.position = new Vector3(transform.position.x,transform.position.y,transform.position.y);
					transform.position = new Vector3(Follow.position.x+interval,transform.position.y,transform.position.y);
				}
			}
		}
	}

	public void OnCollisionEnter(Collision c){
		if (!stop)
		{
			if (!En)
			{
				if (main)
				{
					if (c.gameObject.tag == "Capture")
					{
						MainScrp.AddPart ();
						Destroy (c.gameObject);
					}
					if (c.gameObject.tag == "Enemy") 
					{
						// With no Next this leader ends the chain, so everything is destroyed;
						// otherwise DestroyPart gets this part and Next.
						if (Next == null)
						{
							StartCoroutine (MainScrp.DestroyAll (gameObject));
						} else
							MainScrp.DestroyPart (gameObject, Next.gameObject, true);
						DieSprt ();
					}

					if (c.gameObject.tag == "wall")
					{
						if (c.transform.position.y >= transform.position.y)
						{
							// Puts the leader 0.9 from the wall's y on the near side. For example,
							// a wall 0.3 above moves it down 0.6.
							transform.position = new Vector3 (transform.position.x, transform.position.y - (0.9f - (c.transform.position.y - transform.position.y)), transform.position.z);
						} else
							transform.position = new Vector3 (transform.position.x, transform.position.y + (0.9f - (transform.position.y - c.transform.position.y)), transform.position.z);
					
					}
				}
			} else if (c.gameObject.tag == "Player")
			{
				if (Next == null)
				{
					Enemy.DestroyAll (gameObject);
				} else
					Enemy.DestroyPart (gameObject, Next.gameObject);
				DieSprt ();
			}
		}
	}
}
