/*
 * Runs the main menu headless and checks the version gate, the menu buttons and the options. The
 * version is fetched through a small HTTP proxy on the loopback interface, which serves files from
 * a folder. The module initializer starts the proxy before any test, and each request reads
 * site.root again, so a test can point it at its own folder. Settings go to a temporary prefs file
 * that a second process then reads.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The menu asks http://strategy-game.example/data/version.txt through http_proxy; this proxy answers from the files
// under root (the example's folder, whose data/version.txt reads 1.1). HttpClient reads http_proxy once per process,
// so it is set before any test runs (module initializer).
static class site
{
	/// <summary>
	/// Read by answer on every request, so a test that swaps root changes the very next fetch;
	/// proxy holds the address given to http_proxy.
	/// </summary>
	public static string root, proxy;

	[ModuleInitializer]
	internal static void start()
	{
		string d = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(d, "example", "data", "version.txt"))) d = Path.GetDirectoryName(d);
		root = Path.Combine(d, "example");
		// Port 0 lets the system pick a free port, which LocalEndpoint reports once the listener
		// has started.
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		proxy = "http://127.0.0.1:" + ((IPEndPoint)l.LocalEndpoint).Port;
		Environment.SetEnvironmentVariable("http_proxy", proxy);
		// A background thread does not keep the test process alive; each accepted client is
		// answered on the thread pool, so requests can overlap.
		new Thread(() => { while (true) { TcpClient c = l.AcceptTcpClient(); ThreadPool.QueueUserWorkItem(_ => answer(c)); } }) { IsBackground = true }.Start();
	}

	static void answer(TcpClient c)
	{
		using (c)
		try
		{
			NetworkStream s = c.GetStream();
			string head = new StreamReader(s).ReadLine() ?? "";   // GET http://host/path HTTP/1.1
			// A request line with fewer than two words, or a target that is not a valid URI,
			// throws, and the catch drops the connection without an answer.
			string[] w = head.Split(' ');
			// The target can be an absolute URI or a bare path; resolving it against a base URI
			// gives its path, e.g. /data/version.txt, and trimming the slash makes it relative to
			// root.
			string file = Path.Combine(root, new Uri(new Uri("http://x/"), w[1]).AbsolutePath.TrimStart('/'));
			byte[] body = File.Exists(file) ? File.ReadAllBytes(file) : new byte[0];
			// A missing file gets a 404 with an empty body; Content-Length and Connection: close
			// tell the client where the answer ends before the using block closes the socket.
			byte[] h = Encoding.ASCII.GetBytes("HTTP/1.1 " + (File.Exists(file) ? "200 OK" : "404 Not Found") + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
			s.Write(h, 0, h.Length);
			s.Write(body, 0, body.Length);
		}
		catch (Exception) { }
	}
}

public class menuTest
{
	// says the line in real time until the screen shows the text (the version is fetched in the background)
	static string waitShown(string text, string send)
	{
		string s = "";
		for (DateTime end = DateTime.Now.AddSeconds(15); !s.Contains(text) && DateTime.Now < end; Thread.Sleep(20))
		{
			play.input(send);
			s += play.shown();
		}
		return s;
	}

	[Theory]
	[InlineData("1.1", true)]
	[InlineData("1.0", false)]
	public void playIsUnlockedOnlyWhenTheVersionReads1_1(string version, bool unlocked)
	{
		// Each case serves its own version file from a fresh temp folder; the finally restores
		// root and ends any connection the menu opened.
		string saved = site.root, dir = Directory.CreateTempSubdirectory().FullName;
		Directory.CreateDirectory(Path.Combine(dir, "data"));
		File.WriteAllText(Path.Combine(dir, "data", "version.txt"), version + "\n");
		site.root = dir;
		try
		{
			play.menu();
			if (unlocked)
			{
				string s = waitShown("backButton in", "mainMenu findGame");
				Assert.Contains("matchButton out", s);
				Assert.DoesNotContain("notification in", s);
			}
			else
			{
				// the answer may come back while the menu loads, so the notification's state is read, not the screen
				GEAnim notification = GameObject.Find("notification").GetComponent<GEAnim>();
				for (DateTime end = DateTime.Now.AddSeconds(15); !notification.shown && DateTime.Now < end; Thread.Sleep(20)) play.frames(1);
				Assert.True(notification.shown);
				play.input("mainMenu findGame");
				play.input("mainMenu displayPrivatePanel");
				string s = play.shown();
				Assert.DoesNotContain("backButton in", s);
				Assert.DoesNotContain("privatePanel in", s);
				// A refused version leaves the client neither connecting nor connected.
				Assert.False(PhotonNetwork.connecting || PhotonNetwork.connected);
			}
		}
		finally { PhotonNetwork.Disconnect(); site.root = saved; }
	}

	[Fact]
	public void menuButtonsOpenAndCloseTheirScreens()
	{
		play.menu();
		play.input("mainMenu credits");
		string s = play.shown();
		Assert.Contains("creditBackground in", s);
		Assert.Contains("matchButton out", s);
		play.input("mainMenu back");
		s = play.shown();
		Assert.Contains("creditBackground out", s);
		Assert.Contains("matchButton in", s);
		Assert.Contains("backButton out", s);
		play.input("mainMenu options");
		s = play.shown();
		Assert.Contains("optionsPanel in", s);
		Assert.Contains("closeOptionsButton in", s);
		play.input("mainMenu closeOptions");
		s = play.shown();
		Assert.Contains("optionsPanel out", s);
		Assert.Contains("creditsButton in", s);
		play.input("mainMenu openWebsite");
		Assert.Contains("OpenURL www.strategy-game.example", play.shown());
		try
		{
			play.input("mainMenu exit");
			Assert.True(Host.quit);
		}
		finally { Host.quit = false; }
	}

	[Fact]
	public void optionsChangeTheSettingsAndTooltipsAreRemembered()
	{
		// The settings go to a throwaway prefs file, and the earlier PLAYERPREFS_FILE value is put
		// back in finally.
		string prefs = Path.GetTempFileName(), saved = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
		bool full = Screen.fullScreen, tips = true;
		int w = Screen.width, h = Screen.height;
		try
		{
			play.menu();
			tips = play.manager().GetComponent<tooltipManager>().tooltipsEnabled;
			play.input("mainMenu options");
			play.input("optionsPanel changeQuality 3");
			// The indices follow Unity's QualityLevel order, so 3 gives Good and 5 gives
			// Fantastic.
			Assert.Equal(QualityLevel.Good, QualitySettings.currentLevel);
			play.input("optionsPanel changeQuality 5");
			Assert.Equal(QualityLevel.Fantastic, QualitySettings.currentLevel);
			play.input("optionsPanel audioLevel 0.25");
			Assert.Equal(0.25f, AudioListener.volume);
			Assert.Equal(0.25f, GameObject.Find("audioSlider").GetComponent<Slider>().value);
			play.input("click windowToggle");
			Assert.Equal(!full, Screen.fullScreen);
			play.input("optionsPanel toggleResolutionPanel");
			Assert.True(GameObject.Find("optionsPanel").GetComponent<optionsObjects>().resPanel.activeSelf);
			play.input("optionsPanel setResolution 1280x720");
			Assert.Equal(1280, Screen.width);
			Assert.Equal(720, Screen.height);
			Assert.Equal("1280 x 720", GameObject.Find("resolutionLabel").GetComponent<Text>().text);
			Assert.False(GameObject.Find("optionsPanel").GetComponent<optionsObjects>().resPanel.activeSelf);

			play.input("click tipToggle");
			Assert.False(play.manager().GetComponent<tooltipManager>().tooltipsEnabled);
			Assert.Contains("toggleTips=123", File.ReadAllText(prefs));
			// a restart reads the setting back: tips start off, so a click turns them on
			using (exampleProcess p = new exampleProcess(0, prefs))
			{
				p.say("click tipToggle");
				p.quit();
				Assert.True(p.exited(60));
			}
			Assert.Contains("toggleTips=142", File.ReadAllText(prefs));
		}
		finally
		{
			// Restores the screen, toggles, volume and environment for later tests; the toggles
			// are set through plain fields, which in this stub runs no listener.
			GameObject.Find("windowToggle").GetComponent<Toggle>().isOn = full;
			GameObject.Find("tipToggle").GetComponent<Toggle>().isOn = tips;
			play.input("optionsPanel audioLevel 1");
			Screen.SetResolution(w, h, full);
			Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", saved);
			File.Delete(prefs);
		}
	}
}
