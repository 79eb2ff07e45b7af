/*
 * Runs the game end to end through Program: each test builds a new scene, sends text commands with
 * run and matches the one-line reports it returns, sometimes reaching components or PlayerPrefs
 * directly. The stepping helper turns each 0.02-second wait into exactly one engine frame and
 * keeps every report, so a test can search a long run for the moment something changed.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Program;

// Spawner's state outlives a scene, so each test ends at the menu.
public class GameTests : System.IDisposable
{
	public GameTests() => build();

	public void Dispose() => Spawner.PlayerHit();

	static T player<T>() => GameObject.FindWithTag("Player").GetComponent<T>();

	/// <summary>
	/// With seconds 0.02 the loop in run stops once frame reaches 0.02 / 0.02 - 0.5 = 0.5, so each
	/// report follows one frame.
	/// </summary>
	static string[] frames(int count) => Enumerable.Range(0, count).Select(i => run("wait 0.02")).ToArray();

	[Fact]
	public void TheButtonStartsARun()
	{
		// The click at x 360 leaves the speed at 0 and the menu showing; only the one at x 400
		// starts the run.
		Assert.Contains("speed 0 x 0.0 heading 0 menu m", run("click 360 320"));
		Assert.Contains("speed 10 x 0.0 heading 0 menu off", run("click 400 320"));
		Assert.True(player<Player>().enabled);
	}

	[Fact]
	public void SectionsComeTowardThePlayerWithOneHazardEach()
	{
		run("click 400 320");
		// At speed 10 this section moves 10 units in the 50 frames of one second, from z 100 to
		// 90.
		var section = Object.FindObjectsOfType<CorrSection>().Single(s => s.transform.position.z == 100);
		run("wait 1");
		Assert.Equal(90, section.transform.position.z, 0.01);
		// Setting lane 3 after lane 1 leaves only lane 3's trigger and marker on and turns its
		// floor off, as the expected array shows.
		section.SetObstacle(1);
		section.SetObstacle(3);
		// The section, then each lane's floor, trigger and marker.
		Assert.Equal(new[] { true, true, false, false, true, false, false, false, true, true }, section.GetComponentsInChildren<Behaviour>().Select(b => b.enabled));
	}

	[Fact]
	public void ThePlayerSteersWithinTheCorridorAndTurnsWhileSIsHeld()
	{
		run("click 400 320");
		run("steer 1");
		Assert.Contains("x 2.4 heading 0 ", run("wait 1"));
		run("steer -1");
		Assert.Contains("x 2.2 heading 180 ", run("press S"));
		Assert.Contains("x 2.1 heading 0 ", run("release S"));
	}

	[Fact]
	public void TheSpeedRisesUntilAHitAndEachStretchCountsAtItsOwnSpeed()
	{
		PlayerPrefs.SetFloat("HighScore", 0);
		run("click 400 320");
		float begun = Time.time;
		player<Collider>().enabled = false;
		Assert.Contains("speed 10 ", run("wait 9.9"));
		Assert.Contains("speed 11 ", run("wait 0.2"));
		player<Collider>().enabled = true;
		string[] lines = frames(3000);
		// The report's second word is the time, taken from the first frame that shows speed 0.
		float ran = float.Parse(lines.First(l => l.Contains("speed 0 ")).Split(' ')[1]) - begun;
		// Each rise adds one for the rest of the run.
		Assert.Equal(10 * ran + Enumerable.Range(1, (int)(ran / 10)).Sum(k => ran - 10 * k), PlayerPrefs.GetFloat("HighScore", 0), 0.5);
		Assert.Contains("speed 0 ", lines[^1]);
	}

	[Fact]
	public void PlacedCubesFlyTowardThePlayerAndFlicker()
	{
		run("click 400 320");
		player<Collider>().enabled = false;
		var lines = frames(1500).SkipWhile(l => l.EndsWith("none")).Take(25).Select(l => l.Split(' ')).ToArray();
		// The speed is the fourth word and the cube's z the second to last, so over 10 frames (0.2
		// s) z should change by speed × 0.2.
		Assert.Equal(float.Parse(lines[10][3]) * 0.2, float.Parse(lines[10][^2]) - float.Parse(lines[0][^2]), 0.3);
		Assert.Contains(lines, l => l[^1] == "white");
		Assert.Contains(lines, l => l[^1] == "black");
	}

	[Fact]
	public void AHitShowsTheMenuAndKeepsABestThatIsNotBeaten()
	{
		PlayerPrefs.SetFloat("HighScore", 1000);
		run("click 400 320");
		// Either texture name is accepted because the menu may be showing its inverted one at that
		// frame.
		Assert.Matches("menu [mi]\\w+ \"Furthest Distance: 1000\"", frames(3000).First(l => l.Contains("speed 0 ")));
		Assert.False(player<Player>().enabled);
	}

	[Fact]
	public void TheMenuSwapsToItsInvertedTexture()
	{
		Assert.Contains(frames(50), l => l.Contains("menu menu"));
		Assert.Contains(frames(50), l => l.Contains("menu inverted"));
	}
}
