/*
 * Drives the game only through Program's Load, Handle and Screen, and checks the text screens they
 * return. Each test starts from its own Load, sends command lines through Play and compares whole
 * screens or their starts, ends and parts. Screen lists parts in the order Load made them, so
 * several checks join neighbouring lines with \n. The scene, the manager and the engine clock are
 * static and shared, which is why tests run one at a time.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the game through the example's scene and commands, and reads what is on screen.
public class GameTests
{
	/// <summary>
	/// xUnit builds a new instance for every test, so each one starts from a freshly loaded scene
	/// that has run one frame.
	/// </summary>
	public GameTests() => Program.Load();

	/// <summary>
	/// Handles every line in order, since ToArray forces them all, and returns only the screen
	/// after the last one.
	/// </summary>
	static string Play(params string[] lines) => lines.Select(Program.Handle).ToArray()[^1];

	/// <summary>
	/// "a" in the first scene leads to Angry fly, whose "a" target is empty, so this sequence ends
	/// on the final screen.
	/// </summary>
	static readonly string[] finalScreen = { "wait 3", "start", "wait 4", "a", "wait 3", "a" };

	[Fact]
	public void TitleScreen()
	{
		string screen = Program.Screen();
		// Read after the single frame that Load runs.
		Assert.Contains("logo scale 0.11", screen);
		Assert.Contains("upperPanel\nlowerPanel", screen);
		Assert.Contains("grid: blank", screen);
		screen = Play("wait 1.9");
		Assert.Contains("logo scale 0.77", screen);
		Assert.DoesNotContain("subline", screen);
		Assert.DoesNotContain("Button", screen);
		screen = Play("wait 1.2");
		Assert.Contains("subline", screen);
		Assert.Contains("startButton [start]\ncreditsButton [credits]", screen);
		screen = Play("wait 5");
		Assert.Contains("logo scale 0.80", screen);
		// [6..] strips "grid: ", leaving one sprite name or "blank" per tile.
		string[] tiles = screen.Split('\n').Single(line => line.StartsWith("grid: "))[6..].Split(", ");
		Assert.Contains(tiles, tile => tile != "blank");
		Assert.All(tiles, tile => Assert.Contains(tile, Program.game.allBackgrounds.Select(sprite => sprite.name).Append("blank")));
	}

	[Fact]
	public void StartTypesTheFirstSceneThenAsksAndRunsTheTimer()
	{
		// Waits within one test add up: the game is not reloaded between Play calls, so each
		// expected screen follows on from the earlier ones.
		string screen = Play("wait 3", "start");
		Assert.Equal("background sprite Fly on sandwich\ndescriptionText: A", screen);
		screen = Play("wait 0.5");
		Assert.EndsWith("descriptionText: A fly lands on", screen);
		screen = Play("wait 1.5");
		Assert.Contains("descriptionText: A fly lands on your sandwich and looks at you.\nwhatImage\nbuttonA [Shoo it away]\nbuttonB [Eat anyway]", screen);
		Assert.DoesNotContain("timer", Play("wait 1"));
		Assert.Contains("timer fill 0.90", Play("wait 1"));
		Assert.Contains("timer fill 0.70", Play("wait 1"));
	}

	[Fact]
	public void ChoicesOpenTheirScenesAndStopTheTimer()
	{
		string screen = Play("wait 3", "start", "wait 4", "a");
		Assert.Equal("background sprite Angry fly\ndescriptionText: The", screen);
		screen = Play("wait 6");
		Assert.Contains("buttonB [Make a new sandwich]", screen);
		Assert.DoesNotContain("restartButton", screen);
		Assert.StartsWith("background sprite Fly on sandwich", Play("b"));
	}

	[Fact]
	public void EmptyDecisionShowsTheFinalScreen()
	{
		Assert.Equal("background sprite Angry fly\nblackScreen\nendText: The fly is gone, and so is the sandwich.\n" +
			"callToAction: Play more of our games on our website!\nhtmlLink [website]\nrestartButton [restart]", Play(finalScreen));
	}

	[Fact]
	public void TimeoutShowsTheFailedText()
	{
		// Nine seconds pass after start with no choice made.
		string screen = Play("wait 3", "start", "wait 9");
		Assert.Contains("descriptionText: The fly ate your lunch while you waited.", screen);
		Assert.DoesNotContain("buttonA", screen);
		Assert.DoesNotContain("buttonB", screen);
		Assert.Contains("restartButton [restart]", screen);
	}

	[Fact]
	public void RestartOpensTheFirstSceneAgain()
	{
		Play(finalScreen);
		Assert.Equal("background sprite Fly on sandwich\ndescriptionText: A", Play("restart"));
	}

	[Fact]
	public void CreditsOpenAndClose()
	{
		string screen = Play("wait 3", "credits");
		Assert.Contains("creditsButton [back to menu]\ncreditsText: Shoe cabinet monster", screen);
		Assert.EndsWith("Created by Jan Lorenz(@JanLorenzDev)\nblackScreen", screen);
		screen = Play("credits");
		Assert.EndsWith("creditsButton [credits]", screen);
	}

	[Fact]
	public void WebsiteOpensTheGamesAddress()
	{
		// OpenURL only writes to the console, so the test swaps in a writer to read the address,
		// then puts the console back before asserting.
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		Play(finalScreen.Append("website").ToArray());
		Console.SetOut(console);
		Assert.Contains("open http://game-website.example", output.ToString());
	}

	[Fact]
	public void EndShowsTheFinalText()
	{
		// end is typed three seconds after start, while the first scene's buttons are still shown;
		// the final text replaces the description, and the restart button follows the buttons.
		Assert.EndsWith("descriptionText: You made it through lunch.\nwhatImage\nbuttonA [Shoo it away]\nbuttonB [Eat anyway]\nrestartButton [restart]",
			Play("wait 3", "start", "wait 3", "end"));
	}
}
