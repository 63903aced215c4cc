// The tests' way into the game: the example's scenes, frames stepped with fixed time, the screen read from stdout.
// Photon is not connected, so a test plays one side and stands in for the other client by calling the RPCs that
// client would have sent.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class play
{
	static StringWriter screen;

	// the menu scene, freshly loaded
	public static void menu()
	{
		if (screen == null) { scenes.register(); screen = new StringWriter(); Console.SetOut(screen); }
		Application.LoadLevel(0);
		frames(3);
		screen.GetStringBuilder().Clear();
	}

	// a match as the program starts one (mainMenuScript.startGame), as player 1 unless said otherwise; the other
	// side's "loaded" and "ready" messages arrive, and the frames run until player 1's turn has begun
	public static gameManagerScript match(int playerNo = 1)
	{
		menu();
		gameManagerScript game = manager();
		game.GetComponent<combatManager>().resetEverything();
		game.resetEverything();
		game.playerNo = 1;
		Application.LoadLevel(1);
		frames(2);
		game.SendMessage("setLoadedIn", true);
		GameObject.Find("boardCreator").SendMessage("sendReady", true);
		frames(5);
		game.playerNo = playerNo;
		seconds(6);
		return game;
	}

	public static gameManagerScript manager() { return GameObject.Find("gameManager").GetComponent<gameManagerScript>(); }
	public static GameObject unit(string name) { return GameObject.FindGameObjectsWithTag("Unit").First(u => u.GetComponent<unitDetails>().name == name); }
	public static GameObject tile(int x, int z) { return GameObject.Find("(" + x + "," + z + ")"); }

	public static void frames(int n) { for (int i = 0; i < n; i++) Host.Step(0.02f); }
	public static void seconds(float s) { frames((int)Math.Ceiling(s / 0.02f)); }

	// one input line, as the example reads them, and a frame to take it
	public static void input(string line) { commands.run(line); frames(2); }

	// what has been printed since the last call
	public static string shown()
	{
		string s = screen.ToString();
		screen.GetStringBuilder().Clear();
		return s;
	}
}
