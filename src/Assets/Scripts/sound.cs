/*
 * Toggles global mute, graying the button while muted and resyncing its tint on enable.
 */
using UnityEngine;

using UnityEngine.UI;

public class sound : MonoBehaviour {

	public Image button; 
	
	public void OnEnable ()  {

		if (AudioListener.volume == 0)
			button.color = Color.gray;

		else
			button.color = Color.white;
		
	}
	
	public void Sound () {

		// Any nonzero volume, not just full, gets muted here.
		if (AudioListener.volume == 0) {
			AudioListener.volume =1.0f;
			button.color = Color.white;

		}

		else {
			
			button.color = Color.gray;
			AudioListener.volume =0;

		}

	}


}
