/*
 * Gives the sprite a random colour once at start, then removes this component.
 */
using UnityEngine;

public class RandomColor : MonoBehaviour
{
	private void Start()
	{
		GetComponent<SpriteRenderer>().color = Random.ColorHSV();
		Object.Destroy(GetComponent<RandomColor>());
	}
}
