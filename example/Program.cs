// Does Unity's part for the game: lays out the scene and fills its data in code, as the editor would,
// runs the frames, takes clicks as typed commands and prints what is on screen.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// The manager built by the latest Load; Handle and Describe read its buttons and fields, and a
	/// second Load replaces it.
	/// </summary>
	public static GameManager game;
	/// <summary>
	/// Components made through Make, in the order Load made them; Screen lists only these, so
	/// moving a Make call in Load moves its line on screen, and tests check neighbours such as
	/// upperPanel right before lowerPanel.
	/// </summary>
	static readonly List<Component> laidOut = new List<Component>();

	public static void Main()
	{
		Load();
		Console.WriteLine(Screen());
		// Answers each line until input ends, when ReadLine gives null.
		for (string line; (line = Console.ReadLine()) != null;)
			Console.WriteLine(Handle(line));
	}

	// Starts the scene from an empty world and runs its first frame.
	public static void Load()
	{
		Engine.NewScene();
		// Cleared along with the world so that a repeated Load, as each test does, does not list
		// the previous scene's parts.
		laidOut.Clear();
		// Left active, unlike the parts from Make, so the engine's frames reach it and run its
		// Start and Update.
		game = new GameObject("GameManager").AddComponent<GameManager>();
		game.backgroundImage = Make<Image>("background");
		game.backgroundImage.gameObject.SetActive(true);
		game.upperPanel = Make<Image>("upperPanel");
		game.lowerPanel = Make<Image>("lowerPanel");
		game.logo = Make<Image>("logo");
		// The grow script sits on the logo's own hidden object, so it gets frames only once
		// something shows the logo.
		game.logo.gameObject.AddComponent<GrowLogo>().minSize = 0.1f;
		game.subline = Make<Image>("subline");
		game.grid = Make<GridLayoutGroup>("grid");
		// Tiles are active and kept out of laidOut; they appear only inside the grid's line, as
		// their sprite names.
		for (int i = 0; i < 4; i++)
			game.startScenes.Add(new GameObject("tile").AddComponent<Image>());
		game.startButton = MakeButton("startButton", "start");
		game.creditsButton = MakeButton("creditsButton", "credits");
		game.creditsText = Make<Text>("creditsText");
		game.descriptionText = Make<Text>("descriptionText");
		game.whatImage = Make<Image>("whatImage");
		game.whatText = Make<Text>("whatText");
		game.do1Text = Make<Text>("do1Text");
		game.youText = Make<Text>("youText");
		game.do2Text = Make<Text>("do2Text");
		game.nowText = Make<Text>("nowText");
		game.gameOverText = Make<Text>("gameOverText");
		// Null labels: the game fills these texts later through buttonAText and buttonBText, which
		// are the label children MakeButton attached first.
		game.buttonA = MakeButton("buttonA", null);
		game.buttonAText = game.buttonA.transform.GetChild(0).GetComponent<Text>();
		game.buttonB = MakeButton("buttonB", null);
		game.buttonBText = game.buttonB.transform.GetChild(0).GetComponent<Text>();
		game.timer = Make<Image>("timer");
		game.blackScreen = Make<Image>("blackScreen");
		game.endText = Make<Text>("endText");
		game.endText.text = "The fly is gone, and so is the sandwich.";
		game.callToAction = Make<Text>("callToAction");
		game.callToAction.text = "Play more of our games on our website!";
		game.htmlLink = MakeButton("htmlLink", "website");
		game.restartButton = MakeButton("restartButton", "restart");
		game.finalText = "You made it through lunch.";
		// The arguments after the two labels name the scenes each choice leads to, and an empty
		// name marks a choice that ends the game; the scene name doubles as its sprite name, so
		// the screen shows "background sprite Fly on sandwich".
		game.scenes.Add(Story("Fly on sandwich", "A fly lands on your sandwich and looks at you.", "Shoo it away", "Eat anyway", "Angry fly", "Stomach ache", "The fly ate your lunch while you waited."));
		game.scenes.Add(Story("Angry fly", "The fly comes back with all its friends.", "Run away", "Make a new sandwich", "", "Fly on sandwich", "The flies carried you off."));
		game.scenes.Add(Story("Stomach ache", "Your stomach starts to hurt right away.", "Lie down", "Call a doctor", "", "Angry fly", "You fell asleep on the floor."));
		// Three sprites, one per scene, in scene order.
		game.allBackgrounds.AddRange(game.scenes.Select(scene => scene.image));
		// 1/60 s rounds to exactly one frame, so Start and a first Update have run before Main
		// prints the first screen.
		Engine.Run(1 / 60f);
	}

	static T Make<T>(string name) where T : Component, new()
	{
		GameObject hidden = new GameObject(name);
		hidden.SetActive(false);
		T component = hidden.AddComponent<T>();
		laidOut.Add(component);
		return component;
	}

	/// <summary>
	/// The label sits on its own active object outside laidOut, so it prints only inside its
	/// button's brackets; Describe reads it as child 0, so it must be the first child added.
	/// </summary>
	static Button MakeButton(string name, string label)
	{
		Button button = Make<Button>(name);
		Text text = new GameObject(name + "Label").AddComponent<Text>();
		text.text = label;
		text.transform.SetParent(button.transform);
		return button;
	}

	static GameManager.Scene Story(string name, string text, string a, string b, string toA, string toB, string failed)
	{
		return new GameManager.Scene { name = name, descriptionText = text, buttonAText = a, buttonBText = b, decisionA = toA, decisionB = toB, image = new Sprite(name), failedText = failed };
	}

	// Runs one command line and answers with what is on screen after it.
	public static string Handle(string line)
	{
		// Runs of spaces count as one; an empty line gives no words, FirstOrDefault gives null and
		// the help text is returned.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (words.FirstOrDefault())
		{
			// Needs exactly one number after wait; frames are seconds times 60, rounded, so "wait
			// 0.5" runs 30 frames and "wait 0.001" runs none.
			case "wait" when words.Length == 2 && float.TryParse(words[1], out float seconds):
				Engine.Run(seconds);
				return Screen();
			case "start": return Click(game.startButton, game.StartGame);
			case "credits": return Click(game.creditsButton, game.ShowCredits);
			case "a": return Click(game.buttonA, () => game.MakeDecision(0));
			case "b": return Click(game.buttonB, () => game.MakeDecision(1));
			case "restart": return Click(game.restartButton, game.RestartGame);
			case "website": return Click(game.htmlLink, game.OpenWebsite);
			// Calls EndGame directly, with no button to check, so it works from any screen.
			case "end":
				game.EndGame();
				return Screen();
			default: return "commands: wait SECONDS, start, credits, a, b, restart, website, end";
		}
	}

	// Unity sends clicks only to shown buttons.
	static string Click(Button button, Action onClick)
	{
		// Only the button's own flag counts; for a hidden button its name is reported instead of a
		// screen.
		if (!button.gameObject.activeSelf)
			return button.gameObject.name + " is hidden: nothing happens";
		onClick();
		return Screen();
	}

	public static string Screen()
	{
		return string.Join("\n", laidOut.Where(shown => shown.gameObject.activeSelf).Select(Describe));
	}

	static string Describe(Component shown)
	{
		string name = shown.gameObject.name;
		switch (shown)
		{
			case Text text: return $"{name}: {text.text}";
			case Button button: return $"{name} [{button.transform.GetChild(0).GetComponent<Text>().text}]";
			// A tile with no sprite shows as "blank", so four empty tiles print "grid: blank,
			// blank, blank, blank".
			case GridLayoutGroup: return $"{name}: " + string.Join(", ", game.startScenes.Select(tile => tile.sprite?.name ?? "blank"));
		}
		// Every Make call in Load is for Text, Button, GridLayoutGroup or Image, so the cast
		// holds; a part of any other type would throw here.
		Image image = (Image)shown;
		string sprite = image.sprite == null ? "" : $" sprite {image.sprite.name}";
		if (image == game.timer)
			return $"{name}{sprite} fill {image.fillAmount:0.00}";
		return image == game.logo ? $"{name}{sprite} scale {image.transform.localScale.x:0.00}" : name + sprite;
	}
}
