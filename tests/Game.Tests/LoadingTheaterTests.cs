/*
 * Checks the loading screen's video downloads, fallback pictures, tips and update prompt, and the
 * theater's list and playback. VideoConfig names one video and its still on loopback. Serve starts
 * a small HTTP server for them, and Answer sends each body in two halves so a test can hold or cut
 * a download. LoadServed boots with that configuration and stops the server once loading ends.
 * Requests collects the paths the server was asked for and is shared by all tests, so tests that
 * read it clear it first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using UI;
using Xunit;

public class LoadingTheaterTests
{
	/// <summary>A PNG header of a 4x3 picture: enough for a texture to take its size.</summary>
	static readonly byte[] Still = { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, 4, 0, 0, 0, 3, 8, 6, 0, 0 };
	static readonly byte[] Movie = Encoding.ASCII.GetBytes("movie");
	static readonly List<string> Requests = new List<string>();

	/// <summary>The remote configuration naming one downloadable video and its still on loopback.</summary>
	static Dictionary<string, string> VideoConfig()
	{
		// Copies the tutorial-free configuration instead of editing it, so the shared dictionary
		// stays as other tests expect; the added entry points both addresses at 127.0.0.1.
		Dictionary<string, string> config = new Dictionary<string, string>(GameStart.NoTutorials);
		config["Video_Short3"] = "{url=\"http://127.0.0.1/short3.mp4\", image=\"http://127.0.0.1/short3.png\", description=\"VIDEO_3\"}";
		return config;
	}

	/// <summary>
	/// A plain HTTP server on 127.0.0.1:80 (the port Downloader asks) for the two files; a body
	/// waits for the gate after its first half when one is given, or ends there when cut.
	/// </summary>
	static TcpListener Serve(ManualResetEventSlim gate = null, bool cut = false)
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 80);
		// ReuseAddress lets a new server bind port 80 right after the previous test stopped its
		// listener.
		listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
		listener.Start();
		new Thread(() =>
		{
			try
			{
				// Accepts until listener.Stop makes AcceptTcpClient throw; catching the
				// SocketException ends the loop and the thread.
				while (true)
				{
					TcpClient client = listener.AcceptTcpClient();
					// Each connection gets its own background thread, so a request held at the
					// gate does not block the next one.
					new Thread(() => Answer(client, gate, cut)) { IsBackground = true }.Start();
				}
			}
			catch (SocketException)
			{
			}
		}) { IsBackground = true }.Start();
		return listener;
	}

	static void Answer(TcpClient client, ManualResetEventSlim gate, bool cut)
	{
		using (client)
		{
			NetworkStream stream = client.GetStream();
			StreamReader reader = new StreamReader(stream, Encoding.ASCII);
			// A request line reads like GET /short3.mp4 HTTP/1.1, and its second space-separated
			// field is the path, query included.
			string path = reader.ReadLine().Split(' ')[1];
			lock (Requests)
			{
				Requests.Add(path);
			}
			// Reads up to the blank line that ends the headers before answering.
			while (reader.ReadLine() != string.Empty)
			{
			}
			byte[] body = path.EndsWith(".png") ? Still : Movie;
			// Content-Length always gives the full body, so a client that receives only the first
			// half sees a short download; of Movie's 5 bytes, 2 go out first and 3 after the gate.
			byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
			stream.Write(head, 0, head.Length);
			stream.Write(body, 0, body.Length / 2);
			if (cut)
			{
				return;
			}
			if (gate != null)
			{
				// Waits at most 30 seconds, so a gate that is never set still lets the thread
				// finish.
				gate.Wait(30000);
			}
			stream.Write(body, body.Length / 2, body.Length - body.Length / 2);
		}
	}

	/// <summary>Starts the game on the folder until the loading screen has finished, then stops the server.</summary>
	static void LoadServed(string folder, TcpListener server)
	{
		try
		{
			GameStart.Boot(folder, VideoConfig());
			// The InAppWarningPrompt appearing is taken as the sign that the loading screen has
			// finished.
			GameStart.WaitFor<InAppWarningPrompt>(15f);
		}
		finally
		{
			// Stopping in finally frees port 80 even when the wait fails.
			server.Stop();
		}
	}

	[Fact]
	public void LoadingSavesTheServedFilesAndTexturesComeFromThem()
	{
		string folder = GameStart.NewFolder();
		Requests.Clear();
		LoadServed(folder, Serve());

		// Order matters: the video is asked for before its still.
		Assert.Equal(new[] { "/short3.mp4", "/short3.png" }, Requests);
		// The files are saved under Videos as MMShort3.mp4 and MMShort3.png, not under the served
		// names.
		Assert.Equal(Movie, File.ReadAllBytes(Path.Combine(folder, "Videos", "MMShort3.mp4")));
		Assert.Equal(Still, File.ReadAllBytes(Path.Combine(folder, "Videos", "MMShort3.png")));
		// A width of 4 shows the texture was built from the saved header.
		Assert.Equal(4, Manager<TextureManager>.Instance.GetVideoImage(3).width);
		Assert.Contains(Manager<VideoManager>.Instance.GetVideoList(), v => v.videoId == 3 && v.videoDescription == "Episode 3");
	}

	[Fact]
	public void LoadingWaitsForASlowDownload()
	{
		ManualResetEventSlim gate = new ManualResetEventSlim();
		TcpListener server = Serve(gate);
		try
		{
			GameStart.Boot(GameStart.NewFolder(), VideoConfig());
			// Ten seconds with every body held halfway must not end the loading.
			EngineHost.Advance(10f);
			Assert.Null(UIManager.GetInstance<InAppWarningPrompt>());

			// Setting the gate lets every held connection send its second half.
			gate.Set();
			GameStart.WaitFor<InAppWarningPrompt>(15f);
		}
		finally
		{
			server.Stop();
		}
	}

	/// <summary>A download the server cuts short ends the loading, and the next start fetches it again.</summary>
	[Fact]
	public void ADownloadCutShortIsFetchedAgainAtTheNextStart()
	{
		string folder = GameStart.NewFolder();
		// On the first boot each body stops halfway and the connection closes, yet loading still
		// ends.
		LoadServed(folder, Serve(cut: true));
		// Cleared only after the first boot, so the assertion below counts only the second start's
		// requests.
		Requests.Clear();
		LoadServed(folder, Serve());
		Assert.Equal(new[] { "/short3.mp4", "/short3.png" }, Requests);
	}

	/// <summary>
	/// With nothing downloaded, the theater's stills, the value pack's pictures and the heroes'
	/// portraits are the game's own blank pictures.
	/// </summary>
	[Fact]
	public void WithTheServerDownLoadingCompletesAndTheFallbackIsServed()
	{
		// No server is started here, so every download fails.
		GameStart.Boot(GameStart.NewFolder(), VideoConfig());
		GameStart.WaitFor<InAppWarningPrompt>(15f);

		TextureManager textures = Manager<TextureManager>.Instance;
		Assert.All(Manager<VideoManager>.Instance.GetVideoList(), v => Assert.NotNull(textures.GetVideoImage(v.videoId)));
		StoreProduct pack = Resources.Load<StoreProduct>("Products/ValuePack_Hero7");
		Assert.NotNull(textures.GetValuePackSmallImage(pack));
		Assert.NotNull(textures.GetValuePackMediumImage(pack));
		Assert.NotNull(textures.GetValuePackLargeImage(pack));
		Assert.NotNull(textures.GetHeroPortrait(7));
	}

	[Fact]
	public void AVideosAddressesKeepTheirQuery()
	{
		Dictionary<string, string> config = VideoConfig();
		config["Video_Short3"] = "{url=\"http://127.0.0.1/short3.mp4?v=2\", image=\"http://127.0.0.1/short3.png?v=2\", description=\"VIDEO_3\"}";
		GameStart.Boot(GameStart.NewFolder(), config);

		Assert.Equal(new[] { "http://127.0.0.1/short3.mp4?v=2" }, Manager<VideoManager>.Instance.GetVideosURLs());
		Assert.Equal(new[] { "http://127.0.0.1/short3.png?v=2" }, Manager<VideoManager>.Instance.GetVideoImageURLs());
	}

	/// <summary>Each loading screen shows a tip under its number, never the tip of the screen before.</summary>
	[Fact]
	public void TwoLoadingScreensInARowShowTwoDifferentTips()
	{
		GameStart.ToMenu();
		LoadingScreen screen = UIManager.GetInstance<LoadingScreen>();
		string previous = Manager<TipManager>.Instance.CurrentTipText;
		for (int i = 0; i < 6; i++)
		{
			// Showing the view again replaces the instance; Until waits for the new one and Step
			// lets it fill its texts.
			UIManager.ShowView<LoadingScreen>(ViewLayers.Main);
			LoadingScreen before = screen;
			CombatTests.Until(() => (screen = UIManager.GetInstance<LoadingScreen>()) != before, 1f);
			EngineHost.Step();
			string tip = CombatTests.Get<TMPro.TextMeshProUGUI>(screen, "textTip").text;
			// A text still holding tip_ would be an untranslated key.
			Assert.DoesNotContain("tip_", tip);
			Assert.NotEqual(previous, tip);
			// The title must carry the index TipManager reports now, as Tip #N.
			Assert.Equal("Tip #" + Manager<TipManager>.Instance.GetCurrentTipIndex(), CombatTests.Get<TMPro.TextMeshProUGUI>(screen, "titleTip").text);
			previous = tip;
		}
	}

	[Fact]
	public void ANewerVersionOnlineAsksToUpdateWithItsTitle()
	{
		Dictionary<string, string> config = new Dictionary<string, string>(GameStart.NoTutorials) { { "VersionNumber", "2.0" } };
		GameStart.Boot(GameStart.NewFolder(), config);
		// Reachability is set only after the boot, so the update prompt appears once the network
		// reports itself reachable.
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		GenericTextPrompt prompt = GameStart.WaitFor<GenericTextPrompt>(15f);
		EngineHost.Step();

		Assert.Equal("New version", prompt.transform.Find("Default/Title").GetComponent<TMPro.TextMeshProUGUI>().text);
	}

	/// <summary>
	/// The update prompt's Close completes loading once, however often the configuration arrives
	/// while it is shown; once the screen is closed, a new configuration completes nothing.
	/// </summary>
	[Fact]
	public void ANewerVersionCompletesLoadingOnceWhateverTheConfigurationUpdates()
	{
		Dictionary<string, string> config = new Dictionary<string, string>(GameStart.NoTutorials) { { "VersionNumber", "2.0" } };
		GameStart.Boot(GameStart.NewFolder(), config);
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		GameStart.WaitFor<GenericTextPrompt>(15f);
		LoadingScreen screen = UIManager.GetInstance<LoadingScreen>();
		int completions = 0;
		screen.OnLoadingScreenComplete += (sender, args) => completions++;
		// Delivers the configuration again while the prompt is open; Close must still complete
		// loading only once.
		FuseSDK.SetGameConfiguration(config);
		EngineHost.Advance(1f);
		UIManager.GetInstance<GenericTextPrompt>().PressedClose();
		Assert.Equal(1, completions);

		// Once the screen is closed, a fresh configuration must leave the count at one.
		UIManager.CloseView(screen);
		EngineHost.Advance(1f);
		FuseSDK.SetGameConfiguration(GameStart.NoTutorials);
		Assert.Equal(1, completions);
	}

	[Fact]
	public void TheTheaterListsTheVideosAndPlaysOne()
	{
		GameStart.ToMenu();
		UIManager.ShowView<MenuPrompt>(ViewLayers.Prompt);
		GameStart.Tap(GameStart.WaitFor<MenuPrompt>(3f), "theaterButton");
		TheaterPrompt theater = GameStart.WaitFor<TheaterPrompt>(3f);
		EngineHost.Step();

		VideoThumbnail[] thumbnails = theater.GetComponentsInChildren<VideoThumbnail>();
		// Two thumbnails, listed from episode 2 down to episode 1.
		Assert.Equal(new[] { "Episode 2", "Episode 1" }, thumbnails.Select(t => (string)t.Description));
		Assert.Null(UIManager.GetInstance<MenuPrompt>());

		// thumbnails[1] is Episode 1, so the movie played is MMShort1.mp4.
		GameStart.Tap(thumbnails[1], "VideoThumbnail(Clone)");
		EngineHost.Advance(1f);
		Assert.Equal("MMShort1.mp4", EngineHost.LastMovie);
		// An analytics event naming that file with a value containing end shows the playback was
		// reported as finished.
		Assert.Contains(ELVOFEN.Analytics.Events, e => e.Data.ContainsValue("MMShort1.mp4") && e.Data.Values.Any(v => v.Contains("end")));

		// With this flag set, closing the theater must bring the menu back.
		theater.OpenSettingsOnClose = true;
		theater.Close();
		Assert.NotNull(GameStart.WaitFor<MenuPrompt>(3f));
	}
}
