/*
 * On Awake, instantiates each assigned prefab and gives each copy the prefab's own name, without
 * the "(Clone)" suffix that Unity adds.
 */
using UnityEngine;

public class MainInstance : MonoBehaviour
{
	[UnityEngine.SerializeField]
	private GameObject[] goInstance;

	private void Awake()
	{
		for (int i = 0; i < goInstance.Length; i++)
		{
			GameObject copy = Object.Instantiate(goInstance[i]);
			copy.name = goInstance[i].name;
		}
	}
}
