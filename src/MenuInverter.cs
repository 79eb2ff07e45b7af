/*
 * Swaps the GUI texture with the stored alternate every 0.05 to 0.4 seconds, flickering between
 * the two images.
 */
using UnityEngine;
using System.Collections;

public class MenuInverter : MonoBehaviour
{
	public Texture inverted;

	void Start()
	{
		StartCoroutine(Invert());
	}

	IEnumerator Invert()
	{
		while (true)
		{
			yield return new WaitForSeconds(Random.Range(0.05f, 0.4f));
			Texture temp = guiTexture.texture;
			guiTexture.texture = inverted;
			inverted = temp;
		}
	}
}
