/*
 * Trails Follow each physics step. z is set to y, and y eases toward Follow's y at deltaTime times
 * main.speed times 5. x sits 0.7 right of Follow for En, 0.7 left otherwise, and exactly on it
 * when First.
 */
using UnityEngine;

public class Part : MonoBehaviour {

	public Transform Follow;
	public GameController main;
	public Vector3 vector_need;
	public bool En;
	public bool First;
	private float interval;

	// Use this for initialization
	public void Start () {
		if(En)interval = 0.7f;
		else interval = -0.7f;
		if(First)interval = 0;
	}
	
	public void FixedUpdate () {
		transform.position = new Vector3(transform.position.x,transform.position.y,transform.position.y);
		transform.position = new Vector3(transform.position.x,transform.position.y+((Follow.position.y-transform.position.y)*Time.deltaTime*main.speed*5),transform.position.z);
		transform.position = new Vector3(Follow.position.x+interval,transform.position.y,transform.position.z);

	}
}
