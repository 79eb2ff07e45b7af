/*
 * Runs the game loop with a pool of 40 corridor sections and 40 cubes, reused in turn. It sends
 * each one to the far end at a rate tied to the shared speed, raises the speed every ten seconds,
 * and banks distance on each speed change. The menu button resets the pools and sets speed 10. A
 * hit saves the high score, shows the menu and sets speed 0, which pauses spawning.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class Spawner : MonoBehaviour
{
	private static float speed;
	public CorrSection corridorSection;
	private List<CorrSection> sections;
	private int numSections = 40;
	private int clearblock = 0;
	public FlyingCubeOfDeath deathCube;
	public List<FlyingCubeOfDeath> cubes;

	public float obsSpawnSpeed = 1;

	private static float lastSpeedChange;
	private static float dist;
	private static bool showMenu = true;
	private static GameObject menu;
	private static Player player;
	public GUISkin skin;

	/// <summary>
	/// Before a new speed is stored, the setter adds the distance covered at the old speed. For
	/// example, speed 10 held for 3 seconds adds 30.
	/// </summary>
	public static float Speed
	{
		get { return speed; }
		set
		{
			dist += speed * (Time.time - lastSpeedChange);
			lastSpeedChange = Time.time;
			speed = value;
		}
	}

	void Awake()
	{
		menu = GameObject.Find("Menu");
		player = GameObject.FindWithTag("Player").GetComponent<Player>();
	}

	void Start()
	{
		sections = new List<CorrSection>();
		cubes = new List<FlyingCubeOfDeath>();
		Reset();
	}

	void OnGUI()
	{
		if (showMenu)
		{
			GUI.skin = skin;
			
			if (GUI.Button(new Rect(370, 300, 124, 68), string.Empty))
			{
				menu.SetActiveRecursively(false);
				player.enabled = true;
				showMenu = false;
				Speed = 10;
				// Zeroed after the Speed assignment, because the setter has just banked time spent
				// at the old speed.
				dist = 0;
				lastSpeedChange = Time.time;
				player.enabled = true;
				Reset();
			}
		}
	}

	void Reset()
	{
		// Coroutines started by name must be stopped by name, or a second Reset would leave
		// duplicate loops running.
		StopCoroutine("SpawnSection");
		StopCoroutine("SpeedUp");

		foreach (CorrSection cs in sections)
		{
			Destroy(cs.gameObject);
        }
        sections.Clear();

        foreach (FlyingCubeOfDeath cube in cubes)
        {
            Destroy(cube.gameObject);
        }
        cubes.Clear();

		for (int i = 0; i < numSections; i++)
		{
			// Sections are laid 5 units apart from z=-100. Cubes sit 10 units to the side, out of
			// the corridor until they are reused.
			sections.Add((CorrSection)Instantiate(corridorSection, Vector3.forward * i * 5 - Vector3.forward * 100, Quaternion.identity));
			cubes.Add((FlyingCubeOfDeath)Instantiate(deathCube, Vector3.forward * i * 5 - Vector3.forward * 100 + Vector3.right * 10, Quaternion.identity));

		}
		StartCoroutine("SpawnSection");
		StartCoroutine("SpeedUp");
	}

	IEnumerator SpeedUp()
	{
		while (true)
		{
			yield return new WaitForSeconds(10);
			// Through the property, so the distance run at the old speed is banked; none after a hit.
			if (speed != 0)
			{
				Speed++;
			}
		}
	}

	IEnumerator SpawnSection()
	{
		while (true)
		{
			// While stopped, this polls every 0.1 s and places no sections.
			if (Speed == 0)
			{
				yield return new WaitForSeconds(0.1f);
				continue;
			}

			for (int i = 0; i < numSections; i++)
			{
				int newClear = clearblock;
				// With obsSpawnSpeed 1, the clear slot changes on 30% of sections. From 1 or 3 it
				// can only move to 2, and from 2 to 1 or 3, so the free lane shifts one step at a
				// time.
				if (Random.value * obsSpawnSpeed > 0.7f)
				{
					if (clearblock == 0)
					{
						newClear = Random.Range(1, 4);
					}
					else if (clearblock == 1)
					{
						newClear = 2;
					}
					else if (clearblock == 2)
					{
						if (Random.value < 0.5f)
						{
							newClear = 1;
						}
						else
						{
							newClear = 3;
						}
					}
					else if (clearblock == 3)
					{
						newClear = 2;
					}
				}

				int obsPos = Random.Range(0, 4);
				// The obstacle avoids both the old and the new clear slot, so a passable path
				// survives the change.
				while (obsPos == newClear || obsPos == clearblock)
				{
					obsPos = Random.Range(0, 4);
				}
				// The reused section jumps to z=100 and travels back toward the player.
				sections[i].transform.position = Vector3.forward * 100;
				sections[i].SetObstacle(obsPos);

				if (Random.value < 0.2f)
				{
					obsPos = Random.Range(1, 4);
					while (obsPos == newClear || obsPos == clearblock)
					{
						obsPos = Random.Range(1, 4);
					}
					Vector3 adjust = Vector3.zero;
					if (obsPos == 1)
					{
						adjust -= Vector3.right * 2;
					}
					else if (obsPos == 3)
					{
						adjust += Vector3.right * 2;
					}

					// Lanes 1 to 3 map to x offsets -2, 0 and +2. The cube starts at z=-100 and
					// flies forward.
					cubes[i].transform.position = Vector3.back * 100 + Vector3.up * 2.5f + adjust;
				}

				clearblock = newClear;

				// A hit sets speed to 0. Breaking here avoids dividing by it below.
				if (speed == 0)
				{
					break;
				}

				// Waiting 5/speed seconds spaces sections 5 units apart. At speed 10 that is 0.5
				// s.
				yield return new WaitForSeconds(5 / speed);
            }
		}
	}

	public static void PlayerHit()
	{
		// The distance run up to the hit is banked before it is compared with the stored high
		// score.
		dist += speed * (Time.time - lastSpeedChange);
		if (dist > PlayerPrefs.GetFloat("HighScore", 0))
		{
			PlayerPrefs.SetFloat("HighScore", dist);
		}
		showMenu = true;
		menu.SetActiveRecursively(true);
        menu.transform.Find("HighScore").guiText.text = "Furthest Distance: " + PlayerPrefs.GetFloat("HighScore", 0);
        Speed = 0;
    }
}
