/*
 * Pushes the player's car along this object's forward direction while a collider tagged Player
 * stays in its trigger.
 */
using UnityEngine;

public class RiverForce : MonoBehaviour
{
	public Vector3 v3;

	public int speed_move = 10;

	private Rigidbody rb;

	private void Start()
	{
		rb = MainScript.car.GetComponent<Rigidbody>();
	}

	private void OnTriggerStay(Collider col)
	{
		// The force goes to the car rigidbody cached in Start, not to the colliding body, and is
		// applied on every physics step of contact.
		if (col.tag == "Player")
		{
			rb.AddForce(base.transform.forward * speed_move);
		}
	}

	private void OnDrawGizmosSelected()
	{
		// In the editor, this draws the push direction as a 10-unit red line.
		Gizmos.color = Color.red;
		Gizmos.DrawLine(base.transform.localPosition, base.transform.localPosition + base.transform.forward * 10f);
	}
}
