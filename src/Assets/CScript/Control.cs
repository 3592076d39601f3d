/*
 * Runs a side-on battle between a player line of `falang` units and an enemy line of `falangAI`
 * units. Both lines are kept in arrays whose slot 0 stays empty and whose slot 1 is the front
 * unit. Each frame, `Update` either handles the between-stage reinforcement tap or, during a
 * fight, animates the attack cooldown bar, turns press-and-release gestures into swaps or shield
 * toggles, and runs a timed enemy routine. The death handlers compact the arrays and end the stage
 * when no enemies remain. `NewStage` then spawns a fresh enemy army or, after three stages, calls
 * `map.Win`. `DelayedDestroy` removes its own object a set time after it starts.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Control : MonoBehaviour  
{
 /// <summary>
 /// `one`, `one1` and `one2` mark that the enemy attack, shield and swap actions have already fired
 /// in the current countdown loop, so each fires at most once per loop.
 /// </summary>
 private bool one;
 private bool one1;
 private bool one2;
 /// <summary>
 /// Countdown in seconds for the enemy routine; it is reset to `fullTime / 2` each loop and
 /// compared against the three `Time_*_ai` thresholds.
 /// </summary>
 public float wait;
 public float progress;
 public int Diff;
 public Map map;
 public falang[] Squad_Player;
 public falangAI[] Squad_Enemy;
 public int stage_caunt;
 public int loop_caunt;
 public int loop_to_new;
 /// <summary>
 /// While false, the enemy countdown is paused; each enemy action clears it and `Back` sets it
 /// again one second later.
 /// </summary>
 public bool back;
 /// <summary>
 /// Pauses the enemy routine and the death bookkeeping window; `NonStop` clears it after one second
 /// unless the stage has ended.
 /// </summary>
 public bool stop;
 /// <summary>
 /// True between stages; `Update` then only listens for the reinforcement tap instead of battle
 /// input.
 /// </summary>
 public bool End;
 public float rate_attack;
 public bool Attack;
 public bool sel;
 public bool doub;
 public GameObject sel_obj;
 public GameObject sel_obj_en;
 public bool palayer_attack;
 public Transform GUI_Attack;
 public float cooldown;
 public GameObject Tired_GIU;
 public int fullTime;
 public float Time_Attak_ai;
 public float Time_Deffece_ai;
 public float Time_Swich_ai;
 public float Random_Arrow_ai;
 /// <summary>
 /// Remaining lockout for the player's attack and bow commands; values above `cooldown` come from a
 /// failed morale check.
 /// </summary>
 public float attackTimer; 
 public bool isPC;
 public GameObject[] Prefab_new;
 public GameObject NextLvl_Gui;
 [Space(15)]
 public GameObject[] Prefab_new_Player;
 public GameObject Army_Gui;
 /// <summary>
 /// Scratch list reused to build resized squad arrays in `GUINew` and the empty enemy array in
 /// `NewStage`.
 /// </summary>
 public UnityScript.Lang.Array squadBuffer = new UnityScript.Lang.Array();
 public UnityEngine.UI.Text Heal_GIU;
 public UnityEngine.UI.Text Armor_GIU;
 public UnityEngine.UI.Text Damage_GIU;
 public UnityEngine.UI.Text Penitrtion_GIU;
 public SpriteRenderer BackSpriteRenderer;
 public Sprite[] BackSprite;
 public bool add;
 public virtual void Start () {}
 /// <summary>
 /// Spawns four random enemy prefabs at fixed x positions from 1.92 to 5.3 and tags them with squad
 /// indices 1 to 4, front to back.
 /// </summary>
 public virtual void  NewArmy (){
  var E1 = Instantiate(Prefab_new[Random.Range(0,Prefab_new.Length - 1)], transform.position, transform.rotation);
  E1.transform.position = new Vector3(1.92f,0,0);
  (E1.GetComponent("falangAI") as falangAI).squadIndex = 1;
  var E2 = Instantiate(Prefab_new[Random.Range(0,Prefab_new.Length - 1)], transform.position, transform.rotation);
  E2.transform.position = new Vector3(3.1f,0,0);
  (E2.GetComponent("falangAI") as falangAI).squadIndex = 2;
  var E3 = Instantiate(Prefab_new[Random.Range(0,Prefab_new.Length)], transform.position, transform.rotation);
  E3.transform.position = new Vector3(4.2f,0,0);
  (E3.GetComponent("falangAI") as falangAI).squadIndex = 3;  
  var E4 = Instantiate(Prefab_new[Random.Range(0,Prefab_new.Length)], transform.position, transform.rotation);
  E4.transform.position = new Vector3(5.3f,0,0);
  (E4.GetComponent("falangAI") as falangAI).squadIndex = 4;     
 }
 public virtual void  Update (){
  // Between stages, a click or single touch on a Player-tagged collider starts the next stage, but
  // only while `add` is true.
  if(End)
  { 
   if(isPC)
   {
    if (Input.GetButtonDown("Fire1"))
    { 
     var ray5 = Camera.main.ScreenPointToRay(Input.mousePosition);
     var hit = new RaycastHit(); 
     if (Physics.Raycast(ray5, out hit, 100))
     {
      if(hit.collider.gameObject.tag == "Player" && add == true )
      {
       hit.collider.BroadcastMessage("Add");
       StartCoroutine(NewStage());
      }
     }
    }
   }
   else if (Input.touchCount == 1 ) 
   {
    var touch = Input.touches[0];  
    var ray5 = Camera.main.ScreenPointToRay(touch.position);
    var hit = new RaycastHit(); 
    if (Physics.Raycast(ray5, out hit, 100))
    {
     if(hit.collider.gameObject.tag == "Player"  && add == true)
     {
      hit.collider.BroadcastMessage("Add");
      StartCoroutine(NewStage());
     }
    } 
   }
  }
  else
  {
   // Drives the cooldown bar. With `cooldown` 2 and `attackTimer` 1, k is 0.5 and the bar is half
   // height. While the timer is still above `cooldown`, after the 1.5x morale-failure penalty, the
   // bar stays full.
   if(attackTimer > 0)
   {
    attackTimer -= Time.deltaTime;
    var sc1 = GUI_Attack.localScale; 
    if(attackTimer > cooldown)
    {
     sc1.y = 1;
     GUI_Attack.localScale = sc1;
    }
    else
    {
     // The tired indicator is hidden once the penalty portion of the timer has run out.
     if(Tired_GIU.active) Tired_GIU.active = false;
     float k = attackTimer / cooldown;
     var scale1 = GUI_Attack.localScale; 
     scale1.y = k;
     GUI_Attack.localScale = scale1;
    }
   }
   if(isPC)
   {
    var ray2 = Camera.main.ScreenPointToRay(Input.mousePosition);
    var hit = new RaycastHit();
    // Pressing on a player unit selects it; releasing decides what happens, so the press and the
    // release can land on different units.
    if (Input.GetButtonDown("Fire1"))
    {
     if(Physics.Raycast (ray2, out hit, 100))
     {
      if(hit.collider.gameObject.tag == "Player" )
      {
       sel = true;
       sel_obj = hit.collider.gameObject;
      }

     }
    }
    if(Input.GetButtonUp("Fire1")){
     if(sel == true )
     {
      if(Physics.Raycast (ray2, out hit, 100))
      {
       // Releasing on a different player unit swaps the two units. Each turns toward the other's
       // position, they trade slots in `Squad_Player`, and they trade `SquadIndex` so both stay
       // consistent.
       if(hit.collider.gameObject.tag == "Player" && hit.collider.gameObject != sel_obj)
       {
        var o = hit.collider.gameObject;
        Vector2 p = o.transform.position;
        sel_obj.BroadcastMessage("Rotate",p);
        Vector2 y = sel_obj.transform.position;
        o.BroadcastMessage("Rotate",y);
        var f = (o.gameObject.GetComponent("falang") as falang).SquadIndex;
        var d = (sel_obj.gameObject.GetComponent("falang") as falang).SquadIndex;
        Squad_Player[d] = (o.GetComponent("falang") as falang);
        Squad_Player[f] = (sel_obj.GetComponent("falang") as falang);
        (o.gameObject.GetComponent("falang") as falang).SquadIndex = d;
        (sel_obj.gameObject.GetComponent("falang") as falang).SquadIndex = f;
       }
       // Releasing on the same unit that was pressed toggles its shield instead of swapping.
       if(hit.collider.gameObject == sel_obj) sel_obj.BroadcastMessage("ControlShield");
       sel = false;

      }
      sel = false;   
     }
    }   
   }
   else if (Input.touchCount == 1 ) 
   {
    var touch = Input.touches[0];  
    var ray5 = Camera.main.ScreenPointToRay(touch.position);
    var hit = new RaycastHit();

    // The touch path mirrors the mouse path, using touch Began and Ended in place of button down
    // and up.
    if (touch.phase == TouchPhase.Began)
    {
     if(Physics.Raycast(ray5, out hit, 100))
     {
      if(hit.collider.gameObject.tag == "Player" )
      {
       sel = true;
       sel_obj = hit.collider.gameObject;  
      }
     } 
    }
    else if(touch.phase == TouchPhase.Ended){
     if(sel == true )
     {
      if(Physics.Raycast(ray5, out hit, 100))
      {
       if(hit.collider.gameObject.tag == "Player" && hit.collider.gameObject != sel_obj)
       {
        var o = hit.collider.gameObject;
        Vector2 p = o.transform.position;
        sel_obj.BroadcastMessage("Rotate",p);
        Vector2 y = sel_obj.transform.position;
        o.BroadcastMessage("Rotate",y);
        var f = (o.gameObject.GetComponent("falang") as falang).SquadIndex;
        var d = (sel_obj.gameObject.GetComponent("falang") as falang).SquadIndex;
        Squad_Player[d] = (o.GetComponent("falang") as falang);
        Squad_Player[f] = (sel_obj.GetComponent("falang") as falang);
        (o.gameObject.GetComponent("falang") as falang).SquadIndex = d;
        (sel_obj.gameObject.GetComponent("falang") as falang).SquadIndex = f;
       }
       if(hit.collider.gameObject == sel_obj) sel_obj.BroadcastMessage("ControlShield");
       sel = false;
      }
      sel = false;   
     }
    } 
   }  
   // The enemy routine runs only while no death pause is active and no player bow volley is in
   // progress.
   if (stop == false &&palayer_attack == false)
   {
    if(back == true)
    {
     wait -= Time.deltaTime;
     if(wait <= 0)
     {
      loop_caunt++;
      one = false;
      one1 = false;
      one2 = false;
      // `fullTime / 2` is integer division, so a `fullTime` of 9 gives a 4 second loop.
      wait = fullTime / 2;
      // After `loop_to_new` loops, fresh action thresholds are drawn, so the enemy's timing
      // pattern changes.
      if(loop_to_new <= loop_caunt)
      {
       NewAttackAlgoritm();
       loop_caunt = 0  ;
      }
     }
     // Each threshold fires once when `wait` falls to it. Clearing `back` then freezes the
     // countdown for one second so the actions are spaced out.
     if(one == false  && wait <= Time_Attak_ai && Squad_Player.Length > 1)
     {
      Squad_Enemy[1].ControlAttack(Squad_Player[1].gameObject);
      back = false;
      StartCoroutine(Back());
      one = true;
     }
     if(one1 == false && wait <= Time_Deffece_ai)
     {
      Squad_Enemy[1].shield = true;
      StartCoroutine(Squad_Enemy[1].Shield(true));
      back = false;
      StartCoroutine(Back());
      one1 = true;
     }
     // The swap action works on the enemy front unit, which `Rotate` reads through `sel_obj_en`.
     if(one2 == false && wait <= Time_Swich_ai)
     {
      sel_obj_en = Squad_Enemy[1].gameObject;
      Rotate();
      back = false;
      StartCoroutine(Back());
      one2 = true;
     }   
    }  
   }    
  }
 }
 /// <summary>
 /// Reopens the enemy countdown one second after an action.
 /// </summary>
 public virtual IEnumerator  Back (){
  yield return new WaitForSeconds(1);
  back = true;
 }	 
 /// <summary>
 /// Removes a dead player unit at slot `nam` and rebuilds the array one shorter, with survivors
 /// packed from slot 1. For example, with units in slots 1 to 4 and slot 2 dying, the new array has
 /// length 4 with the three survivors in slots 1 to 3. Units behind the gap are told to `Move`
 /// forward.
 /// </summary>
 public virtual void  DiePlayer ( int nam ){
  stop = true;
  Squad_Player[nam] = null;
  var g  = new UnityScript.Lang.Array() ;
  var i = 1;
  if(nam == 1)
  {
   // `g` is filled from index 1 because slot 0 of the squad arrays is kept empty.
   g.length =(Squad_Player.Length - 1) ;
   for(var k=0; k< (Squad_Player.Length); k++)
   {
    if(Squad_Player[k] != null) 
    {
     g[i] = Squad_Player[k];
     i++;
    }
   }
   for(var m=nam + 1; m< (Squad_Player.Length); m++)
   {
    Squad_Player[m].Move();
   }
  }
             else
  {
   g.length =(Squad_Player.Length - 1) ;
   for(var n=1; n< (Squad_Player.Length); n++)
   {
    if(Squad_Player[n] != null) 
    {
     g[i] = Squad_Player[n];
     i++;
    }
   }
   for(var w=nam; w< (Squad_Player.Length); w++)
   {
    if(Squad_Player[w] != null)  Squad_Player[w].Move();
   }   
  }
  Squad_Player =   (g.ToBuiltin(typeof(falang)) as falang[]);
  StartCoroutine(NonStop());
 }
 
 /// <summary>
 /// Enemy counterpart of `DiePlayer`, using the `Move` coroutine. When only the empty slot 0 is
 /// left, the battle ends and the reinforcement panel appears.
 /// </summary>
 public virtual void  DieEnemy ( int nam ){
  stop = true;
  var g  = new UnityScript.Lang.Array() ;
  var i = 1;
  Squad_Enemy[nam] = null;
  if(nam == 1)
  {
   g.length =(Squad_Enemy.Length - 1) ;
   for(var k=0; k< (Squad_Enemy.Length); k++)
   {
    if(Squad_Enemy[k] != null) 
    {
     g[i] = Squad_Enemy[k];
     i++;
    }
   }
   for(var m=nam + 1; m< (Squad_Enemy.Length); m++)
   {
    StartCoroutine(Squad_Enemy[m].Move());
   }
  }
  else
  {
   g.length =(Squad_Enemy.Length - 1) ;
   for(var n=1; n< (Squad_Enemy.Length); n++)
   {
    if(Squad_Enemy[n] != null) 
    {
     g[i] = Squad_Enemy[n];
     i++;
    }
   }
   for(var w=nam; w< (Squad_Enemy.Length); w++)
   {
    if(Squad_Enemy[w] != null) StartCoroutine(Squad_Enemy[w].Move());
   }   
  }
  Squad_Enemy =   (g.ToBuiltin(typeof(falangAI)) as falangAI[]);
  if(Squad_Enemy.Length == 1) 
  {
   End = true;
   Army_Gui.active = true; 
   stop = true;
  }
  StartCoroutine(NonStop());
 }

 /// <summary>
 /// Lifts the one-second pause set by a death and re-checks whether the enemy line is empty, which
 /// keeps `stop` set.
 /// </summary>
 public virtual IEnumerator  NonStop (){
  yield return new WaitForSeconds(1);
  stop = false;
  if(Squad_Enemy.Length == 1){ 
   End = true;
   Army_Gui.active = true; 
   stop = true;
  }
 }
 
 /// <summary>
 /// Draws three distinct enemy action times from the first `fullTime` candidates, removing each
 /// pick so none repeat. Picks start at index 1, so the first candidate is never chosen. With
 /// `fullTime` 6, the first pick comes from 1, 1.5, 2, 2.5 and 3.
 /// </summary>
 public virtual void  NewAttackAlgoritm (){
  var f = new UnityScript.Lang.Array(0.5f,1f,1.5f,2f,2.5f,3f,3.5f,4f,4.5f,5f,5.5f,6f,12f,13f,14f,15f);
  f.length = fullTime;
  var j = Random.Range(1 , f.length);
  Time_Attak_ai = (float)f[j];
  f.RemoveAt(j);
  var k = Random.Range(1 , f.length); 
  Time_Deffece_ai = (float)f[k];
  f.RemoveAt(k);
  var l = Random.Range(1 , f.length); 
  Time_Swich_ai = (float)f[l];
  f.RemoveAt(l);
  wait = fullTime / 2;
  var o = GameObject.Find("e_bow");
  // Archer timing is only randomised, between 0 and 69, when an object named `e_bow` exists in the
  // scene.
  if(o == null) Random_Arrow_ai = 0; else Random_Arrow_ai = Random.Range(0,70);
 }
 public virtual void  Rotate (){
  // Needs at least two enemy units. The front unit swaps with a random unit from slot 2 onward,
  // trading array slots and `squadIndex`.
  if(Squad_Enemy.Length - 1 > 1)
  {
   var o = Squad_Enemy[Random.Range(2,Squad_Enemy.Length)].gameObject;
   Vector2 p = o.transform.position;
   Squad_Enemy[1].Rotate(p);
   Vector2 y = Squad_Enemy[1].transform.position;
   o.BroadcastMessage("Rotate",y);
   var f = (o.gameObject.GetComponent("falangAI") as falangAI).squadIndex;
   var d = (sel_obj_en.GetComponent("falangAI") as falangAI).squadIndex;
   Squad_Enemy[d] = (o.GetComponent("falangAI") as falangAI);
   Squad_Enemy[f] = (sel_obj_en.GetComponent("falangAI") as falangAI);
   (o.gameObject.GetComponent("falangAI") as falangAI).squadIndex = d;
   (sel_obj_en.gameObject.GetComponent("falangAI") as falangAI).squadIndex = f;
  }   
 }
 public virtual void  GUIAttack (){
  // Ignored while the cooldown runs or the front unit is already attacking.
  if(attackTimer > 0   || Squad_Player[1].attack  == true) {}
  else
  {
   // Morale check: the threshold is (100 + r) / `Discipline`, with r from -10 to 39. For example,
   // with `Discipline` 2 and r 20 the threshold is 60. On failure the lockout is 1.5 times
   // `cooldown` and the tired indicator shows.
   if(Squad_Player[1].Morale >= ((100 + Random.Range(-10,40)) / Squad_Player[1].Discipline)) 
   {
    Squad_Player[1].ControlAttack(Squad_Enemy[1].gameObject); 
    attackTimer = cooldown;
   }
   else 
   { 
    attackTimer = cooldown * 1.5f; 
    Tired_GIU.active = true; 
   }
  }
 }
 public virtual void  GUIBow (){
  if(attackTimer > 0) {}
  else
  {
   // Each unit named `p_bow` rolls its own morale check and shoots at a random living enemy slot.
   // Any success sets `palayer_attack`, which pauses the enemy routine in `Update`.
   for(var i = 1; i< Squad_Player.Length; i++)
   {
    if(Squad_Player[i] != null &&Squad_Player[i].gameObject.name == "p_bow")  
    {
     if(Squad_Player[i].Morale >= ((100 + Random.Range(-10,40)) / Squad_Player[i].Discipline)) 
     {
      Squad_Player[i].ControlAttack(Squad_Enemy[Random.Range(1,Squad_Enemy.Length)].gameObject); 
      palayer_attack = true;
      attackTimer = cooldown;

     }      
     else attackTimer = cooldown * 1.5f;    
    }
   }
  }
 }
 public virtual void  GUINew ( int n ){
  StartCoroutine(NewStage()); 
  // Grows the player squad by one slot and spawns the chosen prefab at the next position back. The
  // checks run from largest to smallest, so at most one branch fires per call: growing from 3 to 4
  // units makes the later size checks fail. The new last slot is left null in the array.
  if(Squad_Player.Length - 1 == 3 )
  {
   squadBuffer.length = Squad_Player.Length + 1;
   squadBuffer[1] = Squad_Player[1];
   squadBuffer[2] = Squad_Player[2];
   squadBuffer[3] = Squad_Player[3];
   squadBuffer[4] = null;
   Squad_Player =   (squadBuffer.ToBuiltin(typeof(falang)) as falang[]);
   var E1 = Instantiate(Prefab_new_Player[n], transform.position, transform.rotation);
   E1.transform.position = new Vector3(-5.6f,0,0);
   (E1.GetComponent("falang") as falang).SquadIndex = 4;      
  }
  if(Squad_Player.Length - 1 == 2 )
  {
   squadBuffer.length = Squad_Player.Length + 1;
   squadBuffer[1] = Squad_Player[1];
   squadBuffer[2] = Squad_Player[2];
   squadBuffer[3] = null;
   Squad_Player =   (squadBuffer.ToBuiltin(typeof(falang)) as falang[]);
   var E1 = Instantiate(Prefab_new_Player[n], transform.position, transform.rotation);
   E1.transform.position = new Vector3(-4.42f,0,0);
   (E1.GetComponent("falang") as falang).SquadIndex = 3;  
  }
  if(Squad_Player.Length - 1 == 1 )
  {
   squadBuffer.length = Squad_Player.Length + 1;
   squadBuffer[1] = Squad_Player[1];
   squadBuffer[2] = null;
   Squad_Player =   (squadBuffer.ToBuiltin(typeof(falang)) as falang[]);
   var E1 = Instantiate(Prefab_new_Player[n], transform.position, transform.rotation);
   E1.transform.position = new Vector3(-3.34f,0,0);
   (E1.GetComponent("falang") as falang).SquadIndex = 2;  
  }
 }
 public virtual IEnumerator  NewStage (){
  // Setting the length to 0 and then to 5 gives five empty slots, so the enemy array starts
  // all-null before `NewArmy` spawns units for slots 1 to 4.
  squadBuffer.length = 0;
  squadBuffer.length = 5;
  End = false;
  Squad_Enemy =  (squadBuffer.ToBuiltin(typeof(falangAI)) as falangAI[]);
  NextLvl_Gui.active = true;
  yield return new WaitForSeconds(1);  
  // Three stages are played; on the fourth call the battle stays stopped, `map.Win` runs and the
  // counter resets.
  if(stage_caunt < 3)
  {
   NewArmy();
   NewAttackAlgoritm();
   Army_Gui.active = false;
   yield return new WaitForSeconds(1.2f);
   NextLvl_Gui.active = false;
   End = false;
   stop = false;
   stage_caunt++;
  }
  else
  {
   End = true;
   stop = true;
   map.Win();
   stage_caunt = 0;
  }
 }
 /// <summary>
 /// Sets the flag that allows the between-stage reinforcement tap in `Update`.
 /// </summary>
 public virtual void  Add ( bool n ){
  add = n;
 }
}


[System.Serializable]
public class DelayedDestroy : MonoBehaviour  
{ 
 public float wait;
 /// <summary>
 /// Destroys this object `wait` seconds after it starts.
 /// </summary>
 public virtual void  Start () {
	Destroy(gameObject, wait);
 }
}
