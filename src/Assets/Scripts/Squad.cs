using UnityEngine;

public class Squad : MonoBehaviour {

	public bool[] line;
	public bool[] line_en;
	
	// Use this for initialization
	public void Start () {
	
	
	
	}
	
	// Update is called once per frame
	public void Update () {
	
	}
	
	
}
