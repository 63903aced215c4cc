// The start: registers the game's scenes and prefabs, loads the menu and runs the frame loop in real time, while the
// lines read on standard input become the player's actions (commands); end of input quits.
using UnityEngine;

public static class program
{
	public static void Main()
	{
		scenes.register();
		Application.LoadLevel(0);
		new System.Threading.Thread(commands.read) { IsBackground = true }.Start();
		Host.Run();
	}
}
