/*
 * Drives a branching picture story: scenes are looked up by name in the scenes list, their text is
 * typed out word by word, and when typing finishes a question, a countdown bar and two choice
 * buttons appear. MakeDecision stops the countdown and follows the chosen scene's decision name,
 * or shows the end screen when that name is empty. If the countdown empties first, GameOver shows
 * the scene's failedText. A start screen with randomly swapping images comes before play, and a
 * credits toggle uses the same black screen as the end screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {
	
	/// <summary>
	/// One story step, filled in through the Inspector; decisionA and decisionB hold the name of
	/// the next scene for each button, and an empty string marks an ending.
	/// </summary>
	[System.Serializable]
	public class Scene
	{
		public string name;
		public string descriptionText;
		public string buttonAText;
		public string buttonBText;
		public string decisionA;
		public string decisionB;
		public Sprite image;
		public string failedText;
		public Sprite failedSprite;
	}
	public Button buttonA, buttonB;
	public Text buttonAText, buttonBText;
	public Text descriptionText;
	public Image backgroundImage;
	public Image timer;
	/// <summary>
	/// Set true while TimerRoutine counts down; the routine sets it false itself when the fill
	/// reaches zero.
	/// </summary>
	public bool timerRunning;
	public string textShownOnScreen;
	public Text whatText, do1Text, youText, do2Text, nowText;
	public Text gameOverText;
	public Button restartButton, startButton;
	public Image logo, subline;
	public Image upperPanel, lowerPanel;
	public Sprite finalImage;
	public string finalText;
	public Button creditsButton;
	public Text creditsText;
	public GridLayoutGroup grid;
	public Image whatImage;
	public Text endText;
	public Image blackScreen;
	public Text callToAction;
	public Button htmlLink;
	/// <summary>
	/// Records whether ShowCredits last opened the credits, so the same button toggles between
	/// showing and hiding them.
	/// </summary>
	public bool creditsScreen;
	
	public List<Sprite> allBackgrounds = new List<Sprite>();
	public List<Image> startScenes = new List<Image>();
	
	public Scene currentScene;
	public List<Scene> scenes = new List<Scene>();
  	/// <summary>
  	/// Scales typing speed: each typewriter step adds 0.05 × wordsPerSecond words, so the default
  	/// of 2 reveals one more word every ten steps.
  	/// </summary>
  	public int wordsPerSecond = 2;
	
	public void StartGame()
	{
		OpenScene("Fly on sandwich");
		HideStartScreen();
	}
	
	void Start()
	{
		ShowStartScreen();
	}
	
	/// <summary>
	/// Button 0 follows decisionA and any other value follows decisionB. The timer is stopped first
	/// so TimerRoutine cannot reach GameOver after a choice is made.
	/// </summary>
	public void MakeDecision(int button)
	{
		StopTimer();
		HideButtons();
		HideQuestion();
		
		descriptionText.gameObject.SetActive(false);
		
		if (button == 0)
		{
			if (currentScene.decisionA == string.Empty)
			{
				
				FinalScene();
			}
			else
			{
				OpenScene(currentScene.decisionA);
			}
		}
		else
		{
			if (currentScene.decisionB == string.Empty)
			{
				FinalScene();
			}
			else
			{
				OpenScene(currentScene.decisionB);
			}
		}
	}
	
	/// <summary>
	/// The name must match a Scene.name exactly, including case, because FindScene compares with
	/// ==.
	/// </summary>
	public void OpenScene(string scene)
	{
		currentScene = FindScene(scene);
		buttonAText.text = currentScene.buttonAText;
		buttonBText.text = currentScene.buttonBText;
		backgroundImage.sprite = currentScene.image;
    	// When the typing finishes, the question, the timer and the buttons appear.
    	ShowText(currentScene.descriptionText);
	}
	
	public Scene FindScene(string scene)
	{
		for (int i = 0; i < scenes.Count; i++)
		{
			if (scenes[i].name == scene)
			{
				return scenes[i];
			}
		}
		
		return null;
	}
	
	public void StartTimer()
	{
		// Started by name so that StopTimer can end it with StopCoroutine on the same string.
		StartCoroutine("TimerRoutine");
	}
	
	IEnumerator TimerRoutine()
	{
		// Delay before the countdown bar appears.
		yield return new WaitForSeconds(2);
		timer.gameObject.SetActive(true);
		
		timer.fillAmount = 1;
		// Each tick removes 1/300 of the bar, so about 300 ticks of at least 0.01 s each empty it;
		// how long a tick takes depends on the frame rate.
		float timeLoss = 1.0f/300;
		
		timerRunning = true;
		while (timerRunning)
		{
			timer.fillAmount -= timeLoss;
			if (timer.fillAmount <= 0)
			{
				timerRunning = false;
			}
			yield return new WaitForSeconds(0.01f);
		}
		
		// Reached only when the bar empties, because StopTimer ends the coroutine before this
		// point otherwise.
		GameOver();
	}
	
	public void ResetTimer()
	{
		timer.fillAmount = 1;
	}
	
	public void GameOver()
	{
		buttonA.gameObject.SetActive(false);
		buttonB.gameObject.SetActive(false);
		HideQuestion();
		descriptionText.text = currentScene.failedText;
		restartButton.gameObject.SetActive(true);
	}
	
	public void ShowText(string text)
	{
		StartCoroutine(TypewriterEffect(text));
	}
	
	public void StopTimer()
	{
		StopCoroutine("TimerRoutine");
		timer.gameObject.SetActive(false);
		
	}
	
	IEnumerator TypewriterEffect(string text)
  {
    descriptionText.gameObject.SetActive(true);
    descriptionText.text = string.Empty;
    float timeElapsed = 0;
    // The loop ends once GetWords returns the whole string; an empty text skips it and goes
    // straight to the question.
    while (descriptionText.text != text)
    {
      timeElapsed += 0.05f;
      descriptionText.text = GetWords(text, timeElapsed * wordsPerSecond);
      yield return new WaitForSeconds(0.01f);
    }
    
    AskQuestion();
    StartTimer();
    ShowButtons();
  }

  /// <summary>
  /// Same word-by-word reveal into any Text field, but nothing is shown afterwards.
  /// </summary>
  IEnumerator TypewriterEffect2(string text, Text textField)
  {
    textField.gameObject.SetActive(true);
    textField.text = string.Empty;
    float timeElapsed = 0;
    while (textField.text != text)
    {
      timeElapsed += 0.05f;
      textField.text = GetWords(text, timeElapsed * wordsPerSecond);
      yield return new WaitForSeconds(0.01f);
    }
  }

  /// <summary>
  /// Returns the prefix before the space that brings wordCount to zero or below. Example: for "a b
  /// c" with wordCount 1.2, the first space leaves 0.2 and the second leaves -0.8, so "a b" is
  /// returned; once wordCount is larger than the number of spaces, the full text comes back.
  /// </summary>
  string GetWords(string text, float wordCount)
  {
    for (int i = 0; i < text.Length; i++)
    {
      if (text[i] == ' ')
        wordCount--;
      if (wordCount <= 0)
        return text.Substring(0, i);
    }
    return text;
  }
	
	public void AskQuestion()
	{
		whatImage.gameObject.SetActive(true);
	}
	
	public void ShowButtons()
	{
		buttonA.gameObject.SetActive(true);
		buttonB.gameObject.SetActive(true);
	}
	
	public void HideButtons()
	{
		buttonA.gameObject.SetActive(false);
		buttonB.gameObject.SetActive(false);
	}
	
	public void HideQuestion()
	{
		whatText.gameObject.SetActive(false);
		do1Text.gameObject.SetActive(false);
		youText.gameObject.SetActive(false);
		do2Text.gameObject.SetActive(false);
		nowText.gameObject.SetActive(false);
		whatImage.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Returns to the first scene and hides the end and game-over overlays; the start screen is not
	/// shown again.
	/// </summary>
	public void RestartGame()
	{
		OpenScene("Fly on sandwich");
		restartButton.gameObject.SetActive(false);
		blackScreen.gameObject.SetActive(false);
		endText.gameObject.SetActive(false);
		callToAction.gameObject.SetActive(false);
		htmlLink.gameObject.SetActive(false);
	}
	
	public void ShowStartScreen()
	{
		lowerPanel.gameObject.SetActive(true);
		upperPanel.gameObject.SetActive(true);
		logo.gameObject.SetActive(true);
		lowerPanel.gameObject.SetActive(true);
		upperPanel.gameObject.SetActive(true);
		grid.gameObject.SetActive(true);
		
		// Swaps the grid images until HideStartScreen stops the routine by name.
		StartRandomImagesRoutine();
		
		
		StartCoroutine(StartScreenRoutine());
	}
	
	IEnumerator StartScreenRoutine()
	{
		// The start and credits buttons and the subline appear only after a three-second delay.
		yield return new WaitForSeconds(3);
		
		startButton.gameObject.SetActive(true);
		creditsButton.gameObject.SetActive(true);
		subline.gameObject.SetActive(true);
	}
	
	public void HideStartScreen()
	{
		logo.gameObject.SetActive(false);
		startButton.gameObject.SetActive(false);
		creditsButton.gameObject.SetActive(false);
		lowerPanel.gameObject.SetActive(false);
		upperPanel.gameObject.SetActive(false);
		subline.gameObject.SetActive(false);
		grid.gameObject.SetActive(false);
		
		
		StopRandomImageRoutine();
	}
	
	public void EndGame()
	{
		descriptionText.text = finalText;
		restartButton.gameObject.SetActive(true);
	}
	
	public void ShowCredits()
	{
		if (!creditsScreen)
		{
			string text = "Shoe cabinet monster: Art: Anna Berger, Text: Lukas Meyer " +
				"\n Selfie on Twitter: Jonas Keller " +
				"\n Dreaming Shoe Cabinet: Felix Braun " +
				"\n Global Game Jam: Paul Wagner " +
				"\n Super Heroes: Simon Richter " +
				"\n Carmack: Tobias Fischer " +
				"\n Lost Fly: Martin Vogel (BlueFox) " +
				"\n TicTacToe Man: Erik Hoffmann " +
				"\n Pee: David Koch " +
				"\n Coffee Djinn: Art: Anna Berger, Text: Lukas Meyer  " +
				"\n Impossible Tic Tac Toe: Art: Anna Berger, Text: Lukas Meyer " +
				"\n Emotional Hero: Leon Schmitt " +
				"\n Silent Shoe Cabinet: Moritz Krause " +
				"\n Art: Anna Berger, Text: Lukas Meyer " +
				"\n Alternate Reality: Karl Neumann " +
				"\n font: Digital Stripe by www.blambot.com " +
				"\n Created by Jan Lorenz(@JanLorenzDev)";
				
			creditsText.text = text;
			
			// The button's first child holds its label, which switches between the two toggle
			// states.
			creditsButton.gameObject.transform.GetChild(0).GetComponent<Text>().text = "back to menu";
			
			creditsText.gameObject.SetActive(true);
			blackScreen.gameObject.SetActive(true);
			
			
			
			creditsScreen = true;
		}
		else
		{
			creditsButton.gameObject.transform.GetChild(0).GetComponent<Text>().text = "credits";
			
			creditsText.gameObject.SetActive(false);
			blackScreen.gameObject.SetActive(false);
			
			creditsScreen = false;
		}
	}
	
	public void FinalScene()
	{
		Debug.Log("Show Final Scene");
		blackScreen.gameObject.SetActive(true);
		endText.gameObject.SetActive(true);
		restartButton.gameObject.SetActive(true);
		callToAction.gameObject.SetActive(true);
		htmlLink.gameObject.SetActive(true);
	}
	
	public void OpenWebsite()
	{
		Application.OpenURL("http://game-website.example");
	}
	
	public void SendMail()
	{
	}
	
	public void StartRandomImagesRoutine()
	{
		StartCoroutine("RandomImage");
	}
	
	public void StopRandomImageRoutine()
	{
		StopCoroutine("RandomImage");
	}
	
	/// <summary>
	/// Waits 0.25–0.5 s at first and 0.5–1.5 s after that, each time putting a random sprite from
	/// allBackgrounds into a random image from startScenes. The loop has no exit of its own and
	/// ends only when stopped by name.
	/// </summary>
	IEnumerator RandomImage()
	{
		bool startScreen = true;
		float randomTime = Random.Range(0.25f, 0.5f);
		while (startScreen)
		{
			yield return new WaitForSeconds(randomTime);
			
			// The integer Random.Range excludes its upper bound, so both indices stay within their
			// lists.
			Sprite randomSprite = allBackgrounds[Random.Range(0, allBackgrounds.Count)];
			Image randomImage = startScenes[Random.Range(0, startScenes.Count)];
			randomImage.sprite = randomSprite;
			
			randomTime = Random.Range(0.5f, 1.5f);
		}
	}
}
