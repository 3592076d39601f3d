/*
 * Runs a round built from a chain of spawned parts. Start loads saved kill counts from
 * PlayerPrefs, shows last and best, and may request a banner ad. ButtonStartGame leaves the menu
 * and starts StartGame, which spawns the head part and a field line. While the menu is off,
 * FixedUpdate turns vertical swipes into TargetY and sets vertical from the head's distance to it.
 * DestroyPart promotes the next part to head, and DestroyAll ends the round, saves kills and
 * reloads the scene or shows an interstitial.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameController : MonoBehaviour {
	public Transform Cam_point;
	public GameObject AdManager;
	public Field field;
	/// <summary>
	/// AddPart picks an index from 0 to sold_max inclusive, so sold_max must stay below
	/// sold.Length.
	/// </summary>
	public GameObject[] sold;
	public int sold_max;

	[Space(15)]
	public GameObject lastSold;
	/// <summary>
	/// Head of the chain, tagged "Player" with main set; null until the first AddPart.
	/// </summary>
	public GameObject firstSold;

	[Space(15)]
	public Text Text_kill;
	public Text Last;
	public Text Best;

	public int kill;
	public int kill_last;
	public int kill_best;
	/// <summary>
	/// Parts in the chain; AddPart raises it and DestroyPart lowers it unless only one part is
	/// left.
	/// </summary>
	public int caunt = 0;
	public int score = 0;
	public float speed;
	public float Camspeed;

	[Space(15)]
	public bool menu;
	public GameObject GUI_menu;

	public GameObject[] blood;

	public int kill_totall;
	public Animation screenAnim;

	public float swipeDistVertical = 0f;
	public float swipeValue = 0f;
	public Vector2 startPos;
	public float ScreenHeight = 0f;
	public float HalfScreenHeight = 0f;

	public float TargetY = 0f;
	public float oldswipe = 0f;
	/// <summary>
	/// Swipe threshold, one percent of screen height: 19.2 px on a 1920 px screen.
	/// </summary>
	private float min;

	public float vertical = 0f;
	public float vertical2 = 0f;

	/// <summary>
	/// Speed that SpeedUp restores after a part is lost.
	/// </summary>
	private float Oldspeed;

	public AudioSource music;
	public AudioClip[] block_clip;

	// Use this for initialization
	public  IEnumerator Start () {
		menu = true;
		ScreenHeight = Screen.height;
		HalfScreenHeight = ScreenHeight/2;
		min = ScreenHeight/100;
		sold_max = PlayerPrefs.GetInt("sold_max");
		kill_totall = PlayerPrefs.GetInt("Kill");
		kill_last = PlayerPrefs.GetInt("KillLast");
		kill_best = PlayerPrefs.GetInt("KillBest");
		// Best is updated here from the previous round, since DestroyAll saves only KillLast and
		// Kill.
		if(kill_last>kill_best){
			kill_best = kill_last;
			PlayerPrefs.SetInt("KillBest",kill_best);
		}
		Last.text = ""+kill_last;
		Best.text = ""+kill_best;
		yield return new WaitForSeconds(2f); 
			// GetInt returns 0 for a missing key, so ads are requested unless "ad" was saved as
			// non-zero.
			int ad_int = PlayerPrefs.GetInt("ad");
			if(ad_int==0)AdManager.SendMessage("RequestBanner");

	}
	
	public void ButtonStartGame(){
		// menu is cleared at once so taps during StartGame's 0.2 s delay cannot start a second
		// round.
		if(menu){
			menu = false;
			music.Play();
			int a = PlayerPrefs.GetInt("ad");
			if(a==0)AdManager.SendMessage("RequestInterstitial");
			StartCoroutine( StartGame() );	
			screenAnim.Play("screen");
		}
	}
	public IEnumerator StartGame(){
		yield return new WaitForSeconds(0.2f); 
		AddPart();
		field.SpawnLine();
		Oldspeed = speed;
		Camspeed = speed;
		GUI_menu.SetActive(false);
		menu = false;
		kill = 0;
	}

	public void FixedUpdate () {
		if(!menu && firstSold != null){
			float sd;
			// Head below target and under 5.69: a gap of 0.1 or more gives vertical 4*sd (0.5
			// gives 2); a smaller gap gives 0.
			if (TargetY > firstSold.transform.position.y) {
					sd = TargetY - firstSold.transform.position.y;
					if ((firstSold.transform.position.y < 5.69f)) {
				
						if ((sd > 0)) {
			
							if ((sd < 0.1f)) {
				
								if ((sd < 0.1f)){
					
									vertical = 0;
				
								} else {
				
									vertical = sd / 0.1f;
					
								}
			
							} else {
			
								vertical = 4 * sd;
				
							}
				
						} else {
					
							vertical = 0;
				
						}
			
					} else {
						vertical = 0;
					}

			} else {
				// Head above target and over 0.69: a gap of 0.1 or more gives -4*sd; 0.05 to 0.1
				// gives -(sd/0.1)*2 (0.08 gives -1.6); below 0.05 gives 0.
				sd = (firstSold.transform.position.y - TargetY);
				if ((firstSold.transform.position.y > 0.69f)) {
						
					if ((sd > 0)) {
						
						if ((sd < 0.1f)) {
							
							if ((sd < 0.05f)){
								
								vertical = 0;
								
							} else {
								
								vertical = -(sd / 0.1f)*2 ;
								
							}
							
						} else {
							
							vertical = -4*sd ;
							
						}
						
					} else {
						
						vertical = 0;
						
					}
					
				} else {
					vertical = 0;
				}




			}

			if (Input.touchCount > 0) {
				Touch t = Input.touches [0];	
				if (Input.GetTouch (0).phase == TouchPhase.Began) {
					startPos = t.position;
				}
				swipeDistVertical = (new Vector3 (0, t.position.y, 0) - new Vector3 (0, startPos.y, 0)).magnitude;
				// startPos resets after each step, so a long drag moves TargetY in several steps
				// of distance*5/HalfScreenHeight: 48 px with half height 960 gives 0.25. The bound
				// is checked before adding, so one step can pass it.
				if( swipeDistVertical> min) {
					swipeValue = Mathf.Sign(t.position.y - startPos.y);
					if (swipeValue > 0) {//Up swipe
						if (TargetY < 5.69f) {
							TargetY = TargetY + ((swipeDistVertical*5)/HalfScreenHeight);
						}	
					} 
					else if (swipeValue < 0) {//Down swipe
						if (TargetY > 0.69f) {
							TargetY = TargetY - ((swipeDistVertical*5)/HalfScreenHeight);
						}
					}
					startPos = t.position;
				}
			}
		}
		if( firstSold!= null)Cam_point.transform.position  = Vector3.MoveTowards(Cam_point.transform.position,firstSold.transform.position,Camspeed);

		// Only x follows the head; y and z are pinned after the move.
		Cam_point.transform.position  = new Vector3(Cam_point.transform.position.x,3,-6.5f);
	}
	public void SpeedDif(){
		// Each call adds less as speed grows: 2 becomes 2.4, then about 2.73.
		speed = speed+ (0.8f/speed);
		Oldspeed = speed;
		Camspeed = speed;
	}
	public void AddPart(){
		// Later parts spawn at the tail and are linked both ways through Follow and Next.
		if (caunt > 0) {
			caunt++;
			GameObject go = Instantiate (sold [Random.Range (0, sold_max + 1)], lastSold.transform.position, lastSold.transform.rotation);
			go.GetComponent<PartControl> ().MainScrp = GetComponent<GameController> ();
			go.GetComponent<PartControl> ().Follow = lastSold.transform;
			lastSold.GetComponent<PartControl> ().Next = go.transform;
			lastSold = go;
		} else {
			caunt++;
			// The first part spawns at the controller and becomes both head and tail.
			GameObject sold_0 = Instantiate (sold [Random.Range (0, sold_max + 1)], transform.position, transform.rotation);
			sold_0.GetComponent<PartControl> ().MainScrp = GetComponent<GameController> ();
			firstSold = sold_0;
			sold_0.GetComponent<PartControl> ().main = true;
			sold_0.tag = "Player";
			lastSold = sold_0;
		}
	}
	public void DestroyPart(GameObject now,GameObject nex, bool k){
		for (int a = 0; a < 3; a++) {
			StartCoroutine(PlayAudioClip(block_clip[Random.Range(0,block_clip.Length)], 0.2f));
			Instantiate(blood[Random.Range(0,blood.Length)],now.transform.position,transform.rotation);
		}
	// With k set, the kill counts and the next part jumps to the lost part's position.
	if(k)kill++;
		Text_kill.text = ""+kill;

		// With one part left, the head is not replaced.
		if (caunt == 1)
			return;
		firstSold = nex;
		nex.GetComponent<PartControl> ().main = true;
		nex.gameObject.tag = "Player";
		if (k)
			nex.transform.position = now.transform.position;
		caunt--;
		StartCoroutine(SpeedUp());
	}
	public IEnumerator DestroyAll(GameObject now){
		kill++;
	
		for (int a = 0; a < 3; a++) {
		StartCoroutine(PlayAudioClip(block_clip[Random.Range(0,block_clip.Length)], 0.2f));
			Instantiate(blood[Random.Range(0,blood.Length)],now.transform.position,transform.rotation);
		}



		// Setting menu stops input and vertical updates at once.
		menu = true;
		Text_kill.text = ""+kill;
		yield return new WaitForSeconds(0.5f); 
		music.Stop();
		kill_totall = kill_totall + kill;
		PlayerPrefs.SetInt ("Kill", kill_totall);
		PlayerPrefs.SetInt ("KillLast", kill);
		screenAnim.Play("end");

		yield return new WaitForSeconds(0.2f); 
		int adFlag = PlayerPrefs.GetInt("ad");
		if(adFlag==0){
			// Range(0,100) > 35 holds for 64 of 100 values.
			if(Random.Range(0,100)>35)AdManager.SendMessage("ShowInterstitial");
			else Application.LoadLevel("game");
		}
		else Application.LoadLevel("game");
	}
	public IEnumerator SpeedUp(){
		// Speed comes back after 0.1 s and camera speed after 0.3 s in total.
		yield return new WaitForSeconds(0.1f); 
		speed = Oldspeed;
		yield return new WaitForSeconds(0.2f); 
		Camspeed = Oldspeed;
	}
	public IEnumerator PlayAudioClip(AudioClip clip, float volume) {
		// The random delay staggers the three clips started together in DestroyPart and
		// DestroyAll.
		yield return new WaitForSeconds(Random.Range(0.01f,0.05f)); 
		
		// Add an Audio Source to the object
		GameObject go = new GameObject("One shot audio");
		go.transform.position = music.transform.position;
		// Each clip gets its own source under the music object, removed once the clip length has
		// passed.
		go.transform.parent = music.transform;
		AudioSource source = go.AddComponent<AudioSource>();
		
		// Assign our audio clip to the audio source
		source.clip = clip;
		// Set the volume
		source.volume = volume;
		
		source.pitch = Random.Range(0.9f, 1.04f);
		// Play
		source.Play();
		
		// Destroy it after the duration specified
		Destroy(go, clip.length);
	}
}
