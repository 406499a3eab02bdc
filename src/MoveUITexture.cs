/*
 * Scrolls the RawImage material's texture downward by 0.01 times speed units each second.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoveUITexture : MonoBehaviour
{
	private Material mat;

	private float offset;

	public int speed = 1;

	private void Start()
	{
		mat = GetComponent<RawImage>().material;
	}

	private void Update()
	{
		offset -= Time.deltaTime * 0.01f * speed;
		// The offset wraps back to 0 past -100, which at speed 1 takes 10000 seconds.
		if (offset < -100f)
		{
			offset = 0f;
		}
		mat.mainTextureOffset = new Vector2(0f, offset);
	}
}
