/*
 * Destroys its GameObject a configurable delay after Start, 0.4 seconds by default.
 */
using UnityEngine;

public class DestroyInSeconds : MonoBehaviour
{
	[SerializeField] private float secondsToDestroy = 0.4f;
	
	void Start()
	{
		Destroy(gameObject, secondsToDestroy);
	}
}
