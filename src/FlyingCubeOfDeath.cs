/*
 * Moves a cube forward at Spawner.Speed, against the corridor's motion, and flickers its material
 * between white and black every 0.01 to 0.2 seconds.
 */
using UnityEngine;
using System.Collections;

public class FlyingCubeOfDeath : MonoBehaviour
{
	private Material mat;

	void Start()
	{
		mat = renderer.material;
		mat.color = Color.white;
		StartCoroutine(ChangeColour());
	}

	void LateUpdate()
	{
		transform.Translate(Vector3.forward * Spawner.Speed * Time.deltaTime);
	}

	IEnumerator ChangeColour()
	{
		while (true)
		{
			yield return new WaitForSeconds(Random.Range(0.01f, 0.2f));
			mat.color = mat.color == Color.white ? Color.black : Color.white;
		}
	}
}
