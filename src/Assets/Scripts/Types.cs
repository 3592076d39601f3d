/*
 * Declares ammo counting styles and weapon firing modes as enums.
 */
using UnityEngine;

public enum  Ammo {
	

	Magazines,
	Bullets

	

}

public enum fireMode {

	
	none,
	semi,
	auto,
	burst,
	launcher
	
	
}
