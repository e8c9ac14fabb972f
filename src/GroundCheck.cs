/*
 * Sets the parent PhysicsScript's grounded flag from trigger contacts on this object's collider.
 */
using UnityEngine;

public class GroundCheck : MonoBehaviour
{
	private PhysicsScript Player;
	
	void Start ()
	{
		Player = gameObject.GetComponentInParent<PhysicsScript>();
	}

	void	OnTriggerEnter2D(Collider2D col)
	{
		if(Player)
			Player.grounded = true;
	}
	
	void	OnTriggerStay2D(Collider2D col)
	{
		if(Player)
			Player.grounded = true;
	}
	
	/// <summary>
	/// Any collider leaving clears the flag, and OnTriggerStay2D sets it again while another
	/// collider still overlaps.
	/// </summary>
	void	OnTriggerExit2D(Collider2D col)
	{
		if(Player)
			Player.grounded = false;
	}
}
