/*
 * Runs one player squad of up to ten soldier sprites. Control orders it to attack, block with
 * shields, turn or advance, and FixedUpdate carries out each order over time. Morale, defence and
 * the alive count (Caunt) are shared by the sprite coroutines, the damage roll and the morale bar.
 * The order list 0,9,1,8,2,7,3,6,4,5 is walked by index: the first 10 - Caunt entries are the
 * fallen, and the rest are the living. Start must run before any other call, because it caches
 * full morale and base defence.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class falang : MonoBehaviour
{
  [Space(15)]
  public int Heal;
  public int Armor;
  public int Defence;
  public int Damage;
  public float Penetration;
  /// <summary>
  /// Number of living soldiers, from 0 to 10. It is also sent as the number of hit rolls, or as the
  /// projectile count, when this squad strikes.
  /// </summary>
  public int Caunt;
  public float Speed;
  /// <summary>
  /// Length in seconds of one attack cycle. The blow or shot lands once the cycle is halfway
  /// through.
  /// </summary>
  public float stop;
  public float dist_attack;

  public float Morale_add;
  public float Morale;
  public float Discipline;
  private float wait;
  private float w;
  private float w2;
  /// <summary>
  /// Set once this cycle's blow or shot has been made, so it happens only once. ControlAttack
  /// clears it.
  /// </summary>
  public bool one;

  /// <summary>
  /// Full morale, taken from Morale in Start. Regeneration caps at it, and the bar scale is Morale
  /// divided by it.
  /// </summary>
  private int Morale_const;

  [Space(15)]
  public GameObject Target;
  public GameObject Projectile;
  public Transform Prj_Point;

  public Control control;
  public Vector2 Position_Back;

  private float h;
  private float p;

  private float Morale_x;
  private int Defence_const;

  /// <summary>
  /// Uses indices up to 9 through the order list, so it needs at least ten entries.
  /// </summary>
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
  public float wait_shield;
  public bool back;
  public bool rot;
  public bool move;

  public int dead;
  public int SquadIndex;



  private Vector2 Position_Rot;
  private Vector2 Position_Move;
  /// <summary>
  /// Seconds spent idle while morale is below full. Any hit, shot, shield or damage resets it.
  /// </summary>
  public float idleTimer;

  private Vector2 Position_Target;

  /// <summary>
  /// A later flag overwrites an earlier name. The enemy matchup checks compare names in this same
  /// pattern, with an "e_" prefix.
  /// </summary>
  public void Start()
  {
      if (bowman) gameObject.name = "p_bow";
      if (sword) gameObject.name = "p_sword";
      if (spire) gameObject.name = "p_spire";
      if (horse) gameObject.name = "p_horse";

      // Only searched for when no Control was assigned in the inspector.
      if (control == null) control = GameObject.Find("_Control").GetComponent<Control>();
      Morale_const = (int)Morale;
      Defence_const = Defence;
      Morale_x = 1;

      for (int y = 0; y < Squad.Length; y++)
      {
          Vector3 localPos = Squad[y].transform.localPosition;
          // The range -0.045 to 0.055 leans slightly to the right, so soldiers stay staggered
          // instead of lining up exactly.
          localPos.x += Random.Range(-0.045f, 0.055f);
          Squad[y].transform.localPosition = localPos;
      }

      // Registers this squad in its slot so that Control can reach it.
      control.Squad_Player[SquadIndex] = (falang)gameObject.GetComponent("falang");
  }

  public void FixedUpdate()
  {
      // Morale_const / 2 is integer division. With a full morale of 101 the red limit is 50, while
      // the yellow upper limit 101 / 1.5f is about 67.3.
      if (Morale < Morale_const)
      {
          if (!attack && !shield)
          {
              idleTimer += Time.deltaTime;
              // Regenerates in steps: one Morale_add every five idle seconds. A step that reaches
              // full morale is clamped to exactly Morale_const.
              if (idleTimer > 5f)
              {
                  Morale = Morale + Morale_add;
                  idleTimer = 0;
                  if (Morale >= Morale_const)
                  {
                      GUI_morale.color = Color.green;
                      Morale_x = 1;
                      Morale = Morale_const;
                  }
                  Vector3 scale = GUI_morale.transform.localScale;
                  scale.y = Morale / Morale_const;
                  GUI_morale.transform.localScale = scale;
              }
          }


          if (Morale >= Morale_const / 2 && Morale <= Morale_const / 1.5f)
          {
              Morale_x = 0.8f;
              GUI_morale.color = Color.yellow;
          }
          if (Morale < Morale_const / 2)
          {
              GUI_morale.color = Color.red;
              Morale_x = 0.6f;

              if (Morale < 10) GUI_morale.color = Color.white;
          }
          if (Morale >= Morale_const)
          {
              GUI_morale.color = Color.green;
              Morale_x = 1;
          }
      }

      if (attack)
      {
          if (!back)
          {
              if (Target == null)
              {
                  attack = false;
                  // attack is cleared before this starts, so Attack(false) shows the idle sprite
                  // on every living soldier.
                  StartCoroutine(Attack(false));
                  w2 = 0; w = 0;
                  idleTimer = 0;
              }
              else if (bowman)
              {
                  w2 += Time.deltaTime;
                  if (w2 > stop)
                  {
                      attack = false;
                      StartCoroutine(Attack(false));
                      MoraleControll(15);
                      w2 = 0;
                  }
                  else if (w2 >= stop / 2 && one == false)
                  {
                      GameObject b_projectile = Instantiate(Projectile, Prj_Point.position, transform.rotation);
                      ((projectile)(b_projectile.GetComponent("projectile"))).TargetPosition = Target.transform.position;
                      ((projectile)(b_projectile.GetComponent("projectile"))).Caunt = Caunt;

                      // Keeps the new projectile from colliding with this squad's own collider.
                      Physics.IgnoreCollision(b_projectile.GetComponent<Collider>(), GetComponent<Collider>());
                      one = true;
                      idleTimer = 0;
                  }
              }
              else
              {
                  float d = Vector3.Distance(Target.transform.position, transform.position);

                  // The squad only walks forward when the target is further right and out of
                  // reach. Otherwise it stands and runs the strike cycle.
                  if (d > dist_attack && Target.transform.position.x > transform.position.x)
                  {
                      // MoveTowards works in 2D, and y and z are then pinned to 0, so the squad
                      // moves only along x.
                      transform.position = Vector2.MoveTowards(transform.position, Target.transform.position, Speed * Time.deltaTime);

                      Vector3 pos = transform.position;
                      pos.y = 0;
                      pos.z = 0;
                      transform.position = pos;
                      // The target is replaced by the front enemy squad on every step of the
                      // approach.
                      Target = control.Squad_Enemy[1].gameObject;
                  }
                  else
                  {
                      w += Time.deltaTime;
                      if (w > stop)
                      {
                          back = true;
                          // attack is still true here, so Attack(false) gives living soldiers the
                          // move sprite all at once for the walk back.
                          StartCoroutine(Attack(false));

                          // Faces the squad left by flipping x scale, but only when the way back
                          // is longer than the attack reach.
                          if (Vector3.Distance(transform.position, Position_Back) > dist_attack) transform.localScale = new Vector3(-1, transform.localScale.y, transform.localScale.z);

                          w = 0;
                      }
                      else if (w >= stop / 2 && one == false)
                      {
                          // The hit is packed as x = Damage, y = Penetration and z = Caunt, the
                          // number of rolls in ApplyDamage.
                          Vector3 b = new Vector3();
                          b.x = Damage;
                          b.y = Penetration;
                          b.z = Caunt;

                          // Matchup bonus: Damage 10 and Penetration 20 become 12 and 26. A sword
                          // squad facing e_horse gets 7 and 10 instead.
                          if (horse && control.Squad_Enemy[1].gameObject.name == "e_sword")
                          {
                              b.y = b.y * 1.3f;
                              b.x = b.x * 1.2f;
                          }

                          if (spire && control.Squad_Enemy[1].gameObject.name == "e_horse")
                          {
                              b.y = b.y * 1.3f;
                              b.x = b.x * 1.2f;
                          }

                          if (sword)
                          {
                              if (control.Squad_Enemy[1].gameObject.name == "e_spire")
                              {
                                  b.y = b.y * 1.3f;
                                  b.x = b.x * 1.2f;
                              }
                              else if (control.Squad_Enemy[1].gameObject.name == "e_horse")
                              {
                                  b.y = b.y * 0.5f;
                                  b.x = b.x * 0.7f;
                              }
                          }

                          control.Squad_Enemy[1].ApplyDamage(b);
                          Effect(Eff_hit);
                          idleTimer = 0;
                          one = true; 
                      }
                  }
              }
          }
          else
          {
              float dist_1 = Vector3.Distance(Position_Back, transform.position);
              if (dist_1 > 0.01f)
              {
                  transform.position = Vector2.MoveTowards(transform.position, Position_Back, Speed * Time.deltaTime);
                  Vector3 pos = transform.position;
                  pos.y = 0;
                  pos.z = 0;
                  transform.position = pos;
              }
              else
              {
                  // Clears attack before Attack(false), so the soldiers turn idle this time, and
                  // morale drops by 15 for the finished charge.
                  attack = false;
                  back = false;
                  StartCoroutine(Attack(false));
                  MoraleControll(15);

                  transform.localScale = new Vector3(1, transform.localScale.y, transform.localScale.z);
              }
          }
      }

      if (rot)
      {
          float dist_1 = Vector3.Distance(Position_Rot, transform.position);
          // Turning and advancing both move at 1.2 times Speed, and stop within 0.01 of the goal.
          if (dist_1 > 0.01f) transform.position = Vector2.MoveTowards(transform.position, Position_Rot, Speed * 1.2f * Time.deltaTime);
          else rot = false;
      }

      if (move)
      {
          float dist_1 = Vector3.Distance(Position_Move, transform.position);
          if (dist_1 > 0.01f) transform.position = Vector2.MoveTowards(transform.position, Position_Move, Speed * 1.2f * Time.deltaTime);
          else move = false;
      }
  }

  /// <summary>
  /// Raises shields one soldier at a time in random order. The fallen are included, since all ten
  /// sprites are walked. Each one waits 0.01 to 0.02 seconds. With b true, it holds for
  /// wait_shield, costs 5 morale, lowers the shields the same way and restores Defence.
  /// </summary>
  public IEnumerator Shield(bool b)
  {
      UnityScript.Lang.Array order = new UnityScript.Lang.Array(new object[] { 0, 9, 1, 8, 2, 7, 3, 6, 4, 5 });

      // A raised shield means only a roll of 91 to 99 in ApplyDamage can get past it.
      if (b) Defence = 90;

      for (int i = 0; i < Squad.Length; i++)
      {
          // Drawing and removing an index from the list visits every soldier exactly once.
          int r = Random.Range(0, order.length);

          if (b)
          {
              Squad[(int)order[r]].sprite = texture_Shield;
              order.RemoveAt(r);
          }
          else
          {
              Squad[(int)order[r]].sprite = texture_Idle;
              order.RemoveAt(r);
          }


          yield return new WaitForSeconds(0.01f + Random.Range(0, 0.01f));
      }

      if (b)
      {
          yield return new WaitForSeconds(wait_shield);
          MoraleControll(5);

          UnityScript.Lang.Array a = new UnityScript.Lang.Array(new object[] { 0, 9, 1, 8, 2, 7, 3, 6, 4, 5 });

          for (int c = 0; c < Squad.Length; c++)
          {
              int d = Random.Range(0, a.length);
              Squad[(int)a[d]].sprite = texture_Idle;
              a.RemoveAt(d);
              yield return new WaitForSeconds(0.01f + Random.Range(0, 0.01f));
          }
          shield = false;
          Defence = Defence_const;
      }
      else
      {
          Defence = Defence_const;
      }


  }

  /// <summary>
  /// Only the living soldiers, from order index 10 - Caunt on, are changed. attack is read on every
  /// step: when it is true, the move sprites are set with no delay, and otherwise idle sprites are
  /// set with a 0.005 to 0.015 second stagger.
  /// </summary>
  public IEnumerator Attack(bool b)
  {
      UnityScript.Lang.Array order = new UnityScript.Lang.Array(new object[] { 0, 9, 1, 8, 2, 7, 3, 6, 4, 5 });

      int k = 10 - Caunt;
      for (int i = k; i < order.length; i++)
      {
          if (b)
          {
              Squad[(int)order[i]].sprite = texture_Attack;
              yield return new WaitForSeconds(0.005f + Random.Range(0, 0.01f));
          }
          else
          {
              if(attack == false)
              {
                  Squad[(int)order[i]].sprite = texture_Idle;
                  yield return new WaitForSeconds(0.005f + Random.Range(0, 0.01f));
              }
              else Squad[(int)order[i]].sprite = texture_Muve;
          }
      }
            
  }

  /// <summary>
  /// Spawns the effect once at each living soldier. With Caunt 7, these are order entries 3 to 9.
  /// </summary>
  public void Effect(GameObject eff)
  {
      UnityScript.Lang.Array order = new UnityScript.Lang.Array(new object[] { 0, 9, 1, 8, 2, 7, 3, 6, 4, 5 });
      int j = 10 - Caunt;
      for (int i = 0; i <= Caunt - 1; i++)
      {
          Instantiate(eff, Squad[(int)order[j]].transform.position, transform.rotation);
          j += 1;
      }

  }

  /// <summary>
  /// Each of har.z rolls kills one soldier only if three independent 0 to 99 rolls pass. For
  /// example, Defence 30, p = 100·10/20 = 50 and h = 100·5/10 = 50 give 69/100 · 50/100 · 50/100,
  /// about 17% per roll.
  /// </summary>
  public void ApplyDamage(Vector3 har)
  {
      dead = 0;
      UnityScript.Lang.Array order = new UnityScript.Lang.Array(new object[] { 0, 9, 1, 8, 2, 7, 3, 6, 4, 5 });

      p = 100 * (har.y / Armor);
      h = 100 * (har.x / Heal);

      int i;
      for (i = 0; i < har.z; i++)
          if (Random.Range(0, 100) > Defence && Random.Range(0, 100) < p && Random.Range(0, 100) < h) dead++;


      // Morale falls by the full roll result before it is capped at the soldiers left.
      MoraleControll(dead);

      int j = 10 - Caunt;

      
      if (dead > Caunt) dead = Caunt;

      // Kills proceed from the front of the living range, so the fallen stay at the start of the
      // order list.
      for (int u = 0; u < dead; u++)
      {

          Instantiate(Eff_Die, Squad[(int)order[j]].transform.position, transform.rotation);
          Squad[(int)order[j]].GetComponent<Animation>().Play("dead");
          Caunt--;
          j += 1;
      }
      idleTimer = 0;

      // Reports the loss to Control, and destroys the object after stop seconds so the death
      // animations can play.
      if (Caunt <= 0)
      {
          control.DiePlayer(SquadIndex);
          Destroy(gameObject,stop);
      }
  }

  /// <summary>
  /// Subtracts m from morale, so a negative m raises it. It then resizes the bar and recolours it:
  /// green at full, yellow from half up to below 1/1.5 of full, red below half and white below 10.
  /// </summary>
  public void MoraleControll(int m)
  {
      Morale -= m;

      Vector3 scale = GUI_morale.transform.localScale;
      scale.y = Morale / Morale_const;
      GUI_morale.transform.localScale = scale;

      if (Morale >= Morale_const / 2 && Morale < Morale_const / 1.5f)
      {
          Morale_x = 0.8f;
          GUI_morale.color = Color.yellow;
      }
      if (Morale < Morale_const / 2)
      {
          GUI_morale.color = Color.red;
          Morale_x = 0.6f;

          if (Morale < 10) GUI_morale.color = Color.white;
      }
      if (Morale >= Morale_const)
      {
          GUI_morale.color = Color.green;
          Morale_x = 1;
      }
  }

  public void Rotate(Vector2 pos)
  {
      Position_Rot = pos;
      rot = true;
  }

  /// <summary>
  /// Moves one slot forward: 1.18 units right, and the slot index goes down by one.
  /// </summary>
  public void Move()
  {
      Position_Move = transform.position;
      Position_Move.x += 1.18f;

      SquadIndex -= 1;


      move = true;
  }

  /// <summary>
  /// Ignored while an attack is already running. It records where to return to and cancels the
  /// shield bonus, but does not clear the shield flag.
  /// </summary>
  public void ControlAttack(GameObject T)
  {
     
      if (attack == false)
      {
          if (shield == true) Defence = Defence_const;

          attack = true;

          StartCoroutine(Attack(true));
          one = false;

          Target = T;
          Position_Back = transform.position;
          Position_Target = T.transform.position;

          Position_Target.x = Position_Target.x - dist_attack;
          
      }
  }

  /// <summary>
  /// Only starts when the squad is neither attacking nor already shielded.
  /// </summary>
  public void ControlShield()
  {
      if (attack == false && shield == false)
      {
          shield = true;
          StartCoroutine(Shield(true));
          idleTimer = 0;
      }
  }

  /// <summary>
  /// Restores the fallen soldiers, the first 10 - Caunt order entries, to visible, fully opaque,
  /// upright and idle, then refills the squad to ten.
  /// </summary>
  public void Add()
  {
      UnityScript.Lang.Array order = new UnityScript.Lang.Array(new object[] { 0, 9, 1, 8, 2, 7, 3, 6, 4, 5 });

      int fallen = 10 - Caunt;
      for (int i = 0; i < fallen; i++)
      {
          Squad[(int)order[i]].enabled = true;
          Color color = Squad[(int)order[i]].color;
          color.a = 1;
          Squad[(int)order[i]].color = color;
          Squad[(int)order[i]].transform.rotation = new Quaternion(0, 0, 0, 1);
          Squad[(int)order[i]].sprite = texture_Idle;
      }

      Caunt = 10;

  }
}
