/*
 * Slides the player sideways with x clamped to [-2.4, 2.4], faces it backward while S is held, and
 * reports a trigger hit to Spawner.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
	void Start()
	{
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.S) || Input.GetKeyUp(KeyCode.S))
		{
			transform.RotateAround(Vector3.up, Mathf.PI);
		}

		float s = transform.position.x + Input.GetAxis("Horizontal") * Time.deltaTime * 5;
		s = Mathf.Clamp(s, -2.4f, 2.4f);
		transform.position = new Vector3(s, 2, 0);
	}

	void OnTriggerEnter()
	{
		Spawner.PlayerHit();
		enabled = false;
	}
}
