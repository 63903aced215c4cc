// Standard input as the player's hands, one line one action, run on the main thread at the start of a frame:
//   <object> <message> [argument]  SendMessage to a named object (a UI button's click); the argument is a float if
//                                  it parses as one, else a string
//   click <object>                 a mouse click at that object's place on screen (a UI toggle flips)
//   drag <hand index> <object>     drag the hand's card at that index onto an object (gameBoard)
//   key <KeyCode>                  press a key
//   type <object> <text>           set the object's Text (the private room's name)
using System;
using System.Globalization;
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
			Host.Post(() => { run(l); Host.Post(() => done.Release()); });
			done.Wait();
		}
		Host.Post(Application.Quit);
	}

	public static void run(string line)
	{
		string[] w = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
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

	static GameObject find(string name)
	{
		GameObject g = GameObject.Find(name);
		if (!g) Console.WriteLine("no object " + name);
		return g;
	}
}
