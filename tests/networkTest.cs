/*
 * Runs the example program twice as separate `dotnet` processes against a relay started inside the
 * test process. Each player is driven through its standard input and read through its standard
 * output. The checks are that the two players meet in one room, get opposite turns, and that the
 * player left behind wins. `exampleProcess` owns one child process and gathers its output lines on
 * a background thread; `waitFor` and `sayUntil` poll that buffer. `networkTest` starts the relay
 * once per test run and captures its console lines while the players run. The two players share
 * one prefs file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Xunit;

// a player: the example program, its stdin as the player's hands, its stdout as the screen
sealed class exampleProcess : IDisposable
{
	readonly Process p;
	/// <summary>
	/// Written by the output handler on a reader thread and read by `lines`, so every access locks
	/// on it.
	/// </summary>
	readonly StringBuilder output = new StringBuilder();

	public exampleProcess(int relayPort, string prefsFile)
	{
		string dll = Path.Combine(AppContext.BaseDirectory, "example.dll");
		// When example.dll is not copied beside the test assembly, it is taken from the build
		// output under `site.root`.
		if (!File.Exists(dll)) dll = Path.Combine(site.root, "bin", "Debug", "net10.0", "example.dll");
		// The path is quoted so a directory containing spaces stays a single argument.
		ProcessStartInfo i = new ProcessStartInfo("dotnet", "\"" + dll + "\"")
		{
			RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false,
			WorkingDirectory = Path.GetTempPath(),
		};
		i.Environment["http_proxy"] = site.proxy;
		i.Environment["PHOTON_RELAY"] = "127.0.0.1:" + relayPort;
		i.Environment["PLAYERPREFS_FILE"] = prefsFile;
		p = new Process { StartInfo = i };
		// Null `Data` marks the end of the stream and is not stored.
		p.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
		p.Start();
		p.BeginOutputReadLine();
	}

	/// <summary>
	/// Lines are split on LF and stripped of CR, so CRLF output still compares equal. Every call
	/// copies the whole buffer, and the trailing newline leaves an empty last element.
	/// </summary>
	public string[] lines { get { lock (output) return output.ToString().Split('\n').Select(l => l.TrimEnd('\r')).ToArray(); } }
	/// <summary>
	/// Matches whole lines only, not substrings.
	/// </summary>
	public bool saw(string line) { return lines.Contains(line); }

	public void say(string line) { p.StandardInput.WriteLine(line); p.StandardInput.Flush(); }
	/// <summary>
	/// Closing stdin gives the program end of input, which the test uses as the player leaving.
	/// </summary>
	public void quit() { p.StandardInput.Close(); }
	public bool exited(int seconds) { return p.WaitForExit(seconds * 1000); }

	// waits for one of the lines; returns it (null after the timeout)
	public string waitFor(int seconds, params string[] any)
	{
		// Polls every 50 ms and searches the whole transcript, not only new output. For example,
		// with "b" already printed, `waitFor(60, "a", "b")` returns "b" at once.
		for (DateTime end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; Thread.Sleep(50))
		{
			string l = lines.FirstOrDefault(any.Contains);
			if (l != null) return l;
		}
		return null;
	}

	// says the line again until the expected line shows (the menu stays locked until its version check is back)
	public void sayUntil(string line, string expect)
	{
		// Each retry waits up to 2 s for the expected line, so there are about 30 sends at most
		// within the minute.
		for (DateTime end = DateTime.Now.AddSeconds(60); !saw(expect) && DateTime.Now < end; )
		{
			say(line);
			waitFor(2, expect);
		}
		Assert.True(saw(expect), "no \"" + expect + "\" after \"" + line + "\":\n" + string.Join("\n", lines));
	}

	public void Dispose()
	{
		// Any exception while killing or waiting is swallowed so that `p.Dispose` is always
		// reached.
		try { if (!p.HasExited) p.Kill(true); p.WaitForExit(5000); } catch (Exception) { }
		p.Dispose();
	}
}

public class networkTest
{
	/// <summary>
	/// 0 until the first test asks; static, so both theory cases reuse one relay.
	/// </summary>
	static int relayPort;

	// the relay, in this process
	static int relay()
	{
		if (relayPort == 0) relayPort = RelayServer.Start(0);
		return relayPort;
	}

	static void meet(exampleProcess p, bool privateRoom)
	{
		if (privateRoom)
		{
			p.sayUntil("mainMenu displayPrivatePanel", "privatePanel in");
			p.say("type privateSearchText myroom");
			p.say("mainMenu searchPrivate");
		}
		else p.sayUntil("mainMenu findGame", "backButton in");
		Assert.NotNull(p.waitFor(60, "Joined a room."));
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void twoPlayersMeetPlayAndTheOneLeftWins(bool privateRoom)
	{
		int port = relay();
		string prefs = Path.GetTempFileName();
		exampleProcess one = null, two = null;
		TextWriter screen = Console.Out;
		StringWriter relayLog = new StringWriter();
		// The relay runs in this process and writes through `Console`, so its lines land in
		// `relayLog`.
		Console.SetOut(relayLog);   // the relay's lines, kept apart while the players play
		Func<string> relayed = () => { lock (Console.Out) return relayLog.ToString(); };
		try
		{
			one = new exampleProcess(port, prefs);
			meet(one, privateRoom);
			two = new exampleProcess(port, prefs);
			meet(two, privateRoom);
			string[] turns = { "legendTurn in", "legendTurnEnemy in" };
			// Two distinct lines mean the players got different player numbers.
			string t1 = one.waitFor(60, turns), t2 = two.waitFor(60, turns);
			string all = string.Join("\n", one.lines) + "\n----\n" + string.Join("\n", two.lines);
			Assert.True(t1 != null && t2 != null && t1 != t2, all);   // player numbers 1 and 2, one each
			Assert.True(one.saw("Creating Room") && !two.saw("Creating Room"), all);
			if (privateRoom)
				Assert.True(one.saw("Your room name is: myroom") && two.saw("Your room name is: myroom"), all);
			else
				Assert.True(one.saw("Other players online: 1") && two.saw("Other players online: 1"), all);
			foreach (exampleProcess p in new[] { one, two })
				Assert.DoesNotContain(p.lines, l => l.Contains("no prefab") || l.Contains("does not exist"));
			// Counts come only from the relay's log, so they hold whichever player sent each
			// object. `EndsWith` excludes lines with anything after the object name.
			string[] made = relayed().Split('\n').Where(l => l.Contains(" instantiates ")).ToArray();
			Assert.Equal(10, made.Count(l => l.Contains("instantiates player")));
			Assert.Equal(3, made.Count(l => l.EndsWith("instantiates town")));
			Assert.Equal(6, made.Count(l => l.EndsWith("instantiates capturePoint")));

			if (privateRoom) return;   // leaving is the same in both kinds of room
			// The input after this line, including end of input, must still take effect.
			two.say("type gameManager x");   // a line that throws: the lines after it and the end of input still count
			two.quit();
			// The player that saw the Legends' turn line wins as the Legends; otherwise it wins as
			// the Fairy Tales.
			string won = t1 == "legendTurn in" ? "legendVictory in" : "fairyVictory in";
			Assert.True(one.waitFor(60, won) != null, string.Join("\n", one.lines));
		}
		finally
		{
			two?.Dispose();
			one?.Dispose();
			// Waits up to 100 × 50 ms = 5 s for the relay to report nobody online, so the next
			// case starts with an empty relay.
			for (int i = 0; i < 100 && !relayed().TrimEnd().EndsWith("(0 online)"); i++) Thread.Sleep(50);
			Console.SetOut(screen);
			File.Delete(prefs);
		}
	}
}
