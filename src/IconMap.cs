/*
 * Makes the attached sprite blink while enabled, moving its alpha between 0 and 1 and back once
 * per second.
 */
using UnityEngine;

public class IconMap : MonoBehaviour
{
	private bool isStart;

	private SpriteRenderer spriteRenderer;

	private void OnEnable()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
		isStart = true;
	}

	private void OnDisable()
	{
		isStart = false;
	}

	private void Update()
	{
		if (isStart)
		{
			Color color = spriteRenderer.color;
			// For example, at 0.5 s the alpha peaks at 1, and at 0.75 s it is 0.5 and falling.
			color.a = Mathf.PingPong(Time.time * 2f, 1f);
			spriteRenderer.color = color;
		}
	}
}
