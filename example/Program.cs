// The host in place of the engine's player and scene file.
using System.Linq;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Kept so run can report the menu's texture and the player's position and heading.
	/// </summary>
	static GUITexture menu;
	static Transform player;

	// The scene the scripts look up, with blank placeholder art.
	public static void build()
	{
		menu = new GameObject("Menu").AddComponent<GUITexture>();
		menu.texture = new Texture { name = "menu" };
		// The texture names "menu" and "inverted" are what run prints, so the tests can tell which
		// one is showing.
		menu.gameObject.AddComponent<MenuInverter>().inverted = new Texture { name = "inverted" };
		// A child of the menu, which run reaches through Find("HighScore") to print its text.
		new GameObject("HighScore", menu.gameObject).AddComponent<GUIText>();
		player = new GameObject("Player") { tag = "Player" }.transform;
		player.position = new(0, 2, 0);
		player.gameObject.AddComponent<Collider>();
		// Starts disabled; the test expects it enabled once a click on the start button begins the
		// run.
		player.gameObject.AddComponent<Player>().enabled = false;
		var section = new GameObject("Section").AddComponent<CorrSection>();
		section.floors = new Renderer[3];
		section.floorTrigs = new Collider[3];
		for (int i = 0; i < 3; i++)
		{
			var floor = section.floors[i] = new GameObject("Floor", section.gameObject).AddComponent<Renderer>();
			// Lanes sit at x = -2, 0 and 2 for i = 0, 1, 2.
			floor.transform.position = new(i * 2 - 2, 0, 0);
			var hazard = section.floorTrigs[i] = new GameObject("Hazard", floor.gameObject).AddComponent<Collider>();
			hazard.size = new(2, 5, 5);
			hazard.isTrigger = true;
			hazard.enabled = false;
			// Each hazard and its marker start off, so a lane is clear until a hazard is switched
			// on.
			new GameObject("Marker", hazard.gameObject).AddComponent<Renderer>().enabled = false;
		}
		var cube = new GameObject("Cube");
		cube.AddComponent<Renderer>();
		cube.AddComponent<Collider>().isTrigger = true;
		var spawner = new GameObject("Spawner").AddComponent<Spawner>();
		spawner.corridorSection = section;
		spawner.deathCube = cube.AddComponent<FlyingCubeOfDeath>();
		// The section and cube are not loaded into the scene, so scene searches don't find them.
		Engine.load(menu.gameObject, player.gameObject, spawner.gameObject);
	}

	public static string run(string command)
	{
		string[] words = command.Split(' ');
		float seconds = 0;
		switch (words[0])
		{
			// An unknown first word sets nothing and still runs one frame.
			case "click": GUI.click = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0); break;
			case "steer": Input.horizontal = float.Parse(words[1]); break;
			case "press": Input.down = KeyCode.S; break;
			case "release": Input.up = KeyCode.S; break;
			case "wait": seconds = float.Parse(words[1]); break;
		}
		// Frame 0 always runs; for "wait 1" the bound is 50 - 0.5, giving 50 frames, and the 0.5
		// absorbs float error in seconds / deltaTime.
		for (int frame = 0; frame == 0 || frame < seconds / Time.deltaTime - 0.5f; frame++)
		{
			Engine.frame();
		}
		var lanes = Object.FindObjectsOfType<CorrSection>().Where(s => s.transform.position.z > 0).OrderBy(s => s.transform.position.z)
			.Take(5).Select(s => System.Array.FindIndex(s.floorTrigs, c => c.enabled) + 1);
		// Of the cubes with z below 0 and x below 3, the one with the largest z; MaxBy gives null
		// when there are none, printed as "none".
		var cube = Object.FindObjectsOfType<FlyingCubeOfDeath>().Select(c => c.transform).Where(c => c.position.z < 0 && c.position.x < 3).MaxBy(c => c.position.z);
		// The heading is taken modulo 360 because the stub adds turns to eulerAngles without
		// wrapping them.
		return $"time {Time.time:0.00} speed {Spawner.Speed} x {player.position.x:0.0} heading {player.eulerAngles.y % 360}"
			+ $" menu {(menu.gameObject.active ? menu.texture.name : "off")} \"{menu.transform.Find("HighScore").guiText.text}\" hazards {string.Join(",", lanes)}"
			+ $" cube {(cube == null ? "none" : $"{cube.position.z:0.0} {cube.renderer.material.color}")}";
	}

	static void Main()
	{
		build();
		// Each input line is one command and gets one report line, until input ends.
		for (string line; (line = System.Console.ReadLine()) != null;)
		{
			System.Console.WriteLine(run(line));
		}
	}
}
