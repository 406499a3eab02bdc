/*
 * Moves a minimap marker to follow a target's horizontal position and heading, and hides the
 * marker whenever there is no target.
 */
using UnityEngine;

public class MinimapTarget : MonoBehaviour
{
	[UnityEngine.SerializeField]
	private float offsetRotY;

	public Transform targetCache;

	private bool disable;

	public Transform target
	{
		get
		{
			return targetCache;
		}
		set
		{
			// Assigning a target re-arms Update after the marker was disabled.
			disable = false;
			targetCache = value;
		}
	}

	private void OnEnable()
	{
		if (object.ReferenceEquals(target, null))
		{
			GetComponent<SpriteRenderer>().enabled = false;
			disable = true;
		}
	}

	private void Update()
	{
		if (disable)
		{
			return;
		}
		// Unlike the reference check in OnEnable, this Unity comparison also treats a destroyed
		// target as missing.
		if (targetCache != null)
		{
			Vector3 position = base.transform.position;
			position.x = targetCache.position.x;
			position.z = targetCache.position.z;
			base.transform.position = position;
			Vector3 eulerAngles = base.transform.eulerAngles;
			// The heading is turned by -90 plus the offset, so a target yaw of 180 with offset 0
			// gives 90.
			eulerAngles.y = targetCache.eulerAngles.y - 90f + offsetRotY;
			base.transform.eulerAngles = eulerAngles;
			GetComponent<SpriteRenderer>().enabled = true;
		}
		else
		{
			disable = true;
			GetComponent<SpriteRenderer>().enabled = false;
		}
	}
}
