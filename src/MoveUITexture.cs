using UnityEngine;
using UnityEngine.UI;

public class MoveUITexture : MonoBehaviour
{
	private Material mat;

	private float a;

	public int speed = 1;

	private void Start()
	{
		mat = GetComponent<RawImage>().material;
	}

	private void Update()
	{
		a -= Time.deltaTime * 0.01f * speed;
		if (a < -100f)
		{
			a = 0f;
		}
		mat.mainTextureOffset = new Vector2(0f, a);
	}
}
