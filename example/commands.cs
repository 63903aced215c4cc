// Standard input as the player's hands, one line one action, run on the main thread at the start of a frame:
//   <object> <message> [argument]  SendMessage to a named object (a UI button's click); the argument is a float if
//                                  it parses as one, else a string
//   click <object>                 a mouse click at that object's place on screen (a UI toggle flips)
//   drag <hand index> <object>     drag the hand's card at that index onto an object (gameBoard)
//   key <KeyCode>                  press a key
//   type <object> <text>           set the object's Text (the private room's name)
//   look                           print what the screen shows now (the renderer's place)
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class commands
{
	// reads standard input on a background thread; each line gets a frame of its own
	public static void read()
	{
		SemaphoreSlim done = new SemaphoreSlim(0);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string l = line;
			Host.Post(() => { try { run(l); } finally { Host.Post(() => done.Release()); } });
			done.Wait();
		}
		Host.Post(Application.Quit);
	}

	public static void run(string line)
	{
		string[] w = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 1 && w[0] == "look") { look(); return; }
		if (w.Length < 2) { if (w.Length > 0) Console.WriteLine("? " + line); return; }
		string[] rest = w[1].Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (w[0] == "click")
		{
			GameObject g = find(w[1]);
			Toggle t = g ? g.GetComponent<Toggle>() : null;
			if (t) t.isOn = !t.isOn;
			else if (g) Host.Click(g);
		}
		else if (w[0] == "key")
		{
			KeyCode k;
			if (Enum.TryParse(w[1], true, out k)) Host.PressKey(k);
			else Console.WriteLine("no key " + w[1]);
		}
		else if (w[0] == "drag" && rest.Length == 2)
		{
			int i;
			GameObject hand = find("handPanel"), target = find(rest[1]);
			if (hand && target && int.TryParse(rest[0], out i) && i >= 0 && i < hand.transform.childCount) Host.Drag(hand.transform.GetChild(i).gameObject, target);
			else Console.WriteLine("no card " + rest[0] + " in the hand");
		}
		else if (w[0] == "type" && rest.Length > 0)
		{
			GameObject g = find(rest[0]);
			if (g) g.GetComponent<Text>().text = rest.Length > 1 ? rest[1] : "";
		}
		else
		{
			GameObject g = find(w[0]);
			float f;
			if (!g) return;
			if (rest.Length < 2) g.SendMessage(rest[0]);
			else if (float.TryParse(rest[1], NumberStyles.Float, CultureInfo.InvariantCulture, out f)) g.SendMessage(rest[0], f);
			else g.SendMessage(rest[0], rest[1]);
		}
	}

	// the screen's present state, read from what Unity would draw: the board, the turn, the hand, the shown UI texts,
	// the settings and the camera
	static void look()
	{
		string[] side = { "nobody", "Legends", "Fairy Tales" };
		foreach (string tag in new[] { "Unit", "SiegeEngine", "Town", "capturePoint" })
			foreach (GameObject g in GameObject.FindGameObjectsWithTag(tag))
			{
				unitDetails u = g.GetComponent<unitDetails>();
				healthBar h = g.GetComponent<healthBar>();
				capturePoint c = g.GetComponent<capturePoint>();
				string s = (u ? u.name : g.name) + " (" + Mathf.RoundToInt(g.transform.position.x) + "," + Mathf.RoundToInt(g.transform.position.z) + ")";
				if (h && h.healthBarObject) s += " " + h.healthBarObject.transform.GetChild(1).GetComponent<Text>().text;
				if (u && u.grey) s += " grey";
				if (c) s += " held by " + side[c.ownedBy] + (c.thisSiegeTower ? ", cannon tower" : c.thisHealingTower ? ", healing tower" : c.thisBoostTower ? ", boost tower" : "");
				Console.WriteLine(s);
			}
		GameObject gm = GameObject.Find("gameManager"), time = GameObject.Find("turnTime");
		if (gm && time)
		{
			gameManagerScript m = gm.GetComponent<gameManagerScript>();
			Console.WriteLine("turn: " + side[m.playerTurn] + (m.playerTurn == m.playerNo ? " (yours)" : " (theirs)") + ", time " + time.GetComponent<Text>().text);
		}
		foreach (string meter in new[] { "moraleBlue", "moraleRed" })
		{
			GameObject g = GameObject.Find(meter);
			if (!g) continue;
			moraleGUI m = g.GetComponent<moraleGUI>();
			float x = g.transform.GetChild(0).GetChild(0).localPosition.x;
			Console.WriteLine(side[m.ownedBy] + " morale level " + g.transform.GetChild(3).GetComponent<Text>().text + ", meter " + Mathf.RoundToInt((x - m.minPos) * 10 / (m.maxPos - m.minPos)) + "/10");
		}
		GameObject hand = GameObject.Find("handPanel");
		for (int i = 0; hand && i < hand.transform.childCount; i++)
		{
			cardScript c = hand.transform.GetChild(i).GetComponent<cardScript>();
			if (c) Console.WriteLine("card " + i + ": " + c.thisCard.name + ", " + c.thisCard.type + ", level " + c.thisCard.level + (c.GetComponent<draggable>().isPlayable ? ", playable" : ", not playable"));
		}
		foreach (string name in new[] { "Canvas", "tooltipCanvas" })
		{
			GameObject canvas = GameObject.Find(name);
			if (!canvas) continue;
			foreach (GEAnim a in canvas.GetComponentsInChildren<GEAnim>())
			{
				if (!a.shown) continue;
				string texts = string.Join(" | ", a.GetComponentsInChildren<Text>().Select(t => t.text).Where(t => !string.IsNullOrEmpty(t)));
				if (texts != "") Console.WriteLine(a.name + ": " + texts);
			}
		}
		Console.WriteLine("quality " + QualitySettings.currentLevel + ", volume " + AudioListener.volume.ToString(CultureInfo.InvariantCulture) + ", fullscreen " + Screen.fullScreen + ", resolution " + Screen.width + "x" + Screen.height);
		if (Camera.main) Console.WriteLine("camera " + Camera.main.transform.position);
	}

	static GameObject find(string name)
	{
		GameObject g = GameObject.Find(name);
		if (!g) Console.WriteLine("no object " + name);
		return g;
	}
}
