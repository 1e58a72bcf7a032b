/*
 * A plain holder for one HUD message: its text, lifespan and auto-expiry flag.
 */
using UnityEngine;

public class UID_HUDMSG  {

	
	public bool willAutoExpire = true;
	
	public float lifespan = 160f;
	
	public string msg = "";
	
	public UID_HUDMSG() {
		
	}
	
	
}
