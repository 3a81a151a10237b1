/*
 * Drives the game from the SplashScreen scene through the title, login, tutorial choice and
 * loading screen to the main screen, advancing time in frames of 0.05 seconds. The constructor
 * registers the scenes, resets the engine and PlayerPrefs, and routes engine log lines into logs.
 * Run can then fail a test when any logged line mentions an exception. Title, SignUp, Text and
 * Shown are the shared steps and finders. SignUp builds on Title, which must reach the title
 * screen first.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The start: the first scenes from SplashScreen, through the scene table and the engine stand-in, in offline mode.
public class StartTests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so the list starts empty every time.
	/// </summary>
	List<string> logs = new List<string>();

	public StartTests()
	{
		Scenes.Register();
		Engine.Reset();
		Engine.log = line => logs.Add(line);
		PlayerPrefs.DeleteAll();
		App.GetInstance().isOffline = false;
	}

	void Run(float seconds)
	{
		// Three seconds makes about sixty frames; the float sum may add one more.
		for (float t = 0; t < seconds; t += 0.05f)
			Engine.Frame(0.05f);
		Assert.DoesNotContain(logs, l => l.Contains("Exception"));
	}

	static string Text(string name)
	{
		// First throws when no Text object has that name, so a missing label fails the test.
		return Object.FindObjectsOfType<Text>().First(t => t.gameObject.name == name).text;
	}

	static bool Shown<T>() where T : MonoBehaviour
	{
		T window = Object.FindObjectOfType<T>();
		// A window counts as shown only when it exists and its object is active in the hierarchy.
		return window != null && window.gameObject.activeInHierarchy;
	}

	TitleScreen Title()
	{
		SceneManager.LoadScene("SplashScreen");
		Run(3f);
		Assert.Equal("TitleScreen", SceneManager.GetActiveScene().name);
		TitleScreen title = TitleScreen.Instance;
		// The constructor set isOffline to false, so this button switches to offline mode.
		title.ButtonOnlineOfflineListener();
		return title;
	}

	// a new player signs up as Alice and skips the tutorial: the loading scene follows
	void SignUp()
	{
		Title().TapButtonListener();
		Run(0.2f);
		LoginPopup login = Object.FindObjectOfType<LoginPopup>();
		login.nameText.text = "Alice";
		login.OkButtonListener();
		Run(0.5f);
		Object.FindObjectOfType<TutorialConfirmationPopup>().skipButtonListener();
		// One more frame lets the skip take effect before callers check the active scene.
		Engine.Frame(0.05f);
	}

	[Fact]
	public void SplashLeadsToTheTitleWithVersionAndMode()
	{
		Title();
		Assert.Equal("v.1.3.5", Text("versionText"));
		Assert.Equal("offline mode", Text("onlineOfflineTxt"));
	}

	[Fact]
	public void AnEmptyNameIsRefusedThenANewPlayerIsOfferedTheTutorial()
	{
		Title().TapButtonListener();
		Run(0.2f);
		Assert.True(Shown<LoginPopup>());
		// With the name still empty, the popup stays up and only its comment text changes.
		Object.FindObjectOfType<LoginPopup>().OkButtonListener();
		Assert.Equal("Username can not be empty. Please enter it again.", Text("commentText"));
		Object.FindObjectOfType<LoginPopup>().nameText.text = "Alice";
		Object.FindObjectOfType<LoginPopup>().OkButtonListener();
		Run(0.5f);
		Assert.True(Shown<TutorialConfirmationPopup>());
		Assert.Equal("Alice", PlayerData.username);
	}

	[Fact]
	public void TheLoadingScreenShowsATipAPreviewMonsterAndItsProgress()
	{
		SignUp();
		Assert.Equal("SaveCacheObjects", SceneManager.GetActiveScene().name);
		Assert.NotEqual("", Text("statusText"));
		Assert.True(Shown<PopupMonsterStatusOnly>());
		Assert.NotEqual("", Text("nameMonster"));
		// A fill strictly between the bounds means loading has started but not finished.
		float fill = Object.FindObjectOfType<LoadCacheResourcesScreen>().fillBar.fillAmount;
		Assert.InRange(fill, 0.01f, 0.99f);
	}

	[Fact]
	public void TheOpeningMovieLeadsToTheMainScreenWithThePlayersStats()
	{
		SignUp();
		Run(3f);
		Assert.Contains(logs, l => l.Contains("opening.mp4"));
		Assert.Equal("MainScreen", SceneManager.GetActiveScene().name);
		Assert.Equal("1", Text("levelText"));
		Assert.Equal("0 / 100", Text("xpText"));
		Assert.Equal("1,000", Text("moneyText"));
		Assert.Equal("5", Text("gemText"));
		// All five life icons are active for a new player.
		Assert.Equal(5, MainScreen.Instance.lifes.Count(l => l.activeSelf));
	}

	[Fact]
	public void EscapeOpensTheQuitPopupNoClosesItYesQuits()
	{
		Title();
		Assert.False(Shown<MessageQuitPopup>());
		Input.PressKey(KeyCode.Escape);
		Engine.Frame(0.05f);
		Assert.True(Shown<MessageQuitPopup>());
		Object.FindObjectOfType<MessageQuitPopup>().NoButtonListener();
		Assert.False(Shown<MessageQuitPopup>());
		Assert.False(Engine.quitRequested);
		Input.PressKey(KeyCode.Escape);
		Engine.Frame(0.05f);
		Object.FindObjectOfType<MessageQuitPopup>().YesButtonListener();
		Assert.True(Engine.quitRequested);
	}

	[Fact]
	public void StartingAgainTheTitleLoadsTheSavedPlayer()
	{
		SignUp();
		Run(3f);
		// Both resets clear the scene and the player held in memory but leave PlayerPrefs from the
		// sign-up. The title then loads the saved player and no login popup appears.
		Engine.Reset();
		PlayerData.Reset();
		PlayerData.username = string.Empty;
		Title().TapButtonListener();
		Run(0.5f);
		Assert.False(Shown<LoginPopup>());
		Assert.Equal("Alice", PlayerData.username);
	}

	[Fact]
	public void ATransferCodeInOfflineModeIsAnsweredWithTheGamesMessage()
	{
		Title().ButtonImportListener();
		ImportTransferCodePopup import = Object.FindObjectOfType<ImportTransferCodePopup>();
		import.codeText.text = "ABC123";
		import.OkButtonListener();
		Run(0.1f);
		Assert.True(Shown<MessagePopup>());
		Assert.Equal("You must be in online mode to check the special offer.", Text("commentText"));
	}
}
