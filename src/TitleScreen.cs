/*
 * Runs the title screen. Pressing tap loads the local save, signs the player in or up through
 * ShamanServiceConnector, loads or creates their server save, then leaves for the tutorial prompt
 * or the main screen. Service callbacks mostly just set GAMESTATE, and Update's switch performs
 * the matching UI step on the next frame; each handler resets GAMESTATE first so it runs once.
 * Each request adds a one-shot handler that removes itself when called, and
 * UnInitWebServiceConnection removes them all before a scene change or reconnect. A timer running
 * during loading turns a stalled request into the disconnect state.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Common;
using RenleLia;
using UnityEngine.SceneManagement;

public class TitleScreen : MonoBehaviour {
	


	#region state
	protected const int STATE_RUNNING = 0;
	protected const int STATE_LOADING = 1;
	protected const int STATE_DISCONNECT = 2;
	protected const int STATE_SIGNUP_FAIL = 3;
	protected const int STATE_LOGGED_IN = 4;
	protected const int STATE_TRY_SIGN_UP = 5;

	protected const int STATE_CODE_IS_USED = 6;
	protected const int STATE_CODE_NOT_FOUND = 7;

	protected const int STATE_TRY_SIGN_IN = 8;
	#endregion

	public GameObject loadingPopup;
	public GameObject messagePopup;
	public GameObject tutorialConfirmPopup;
	public GameObject loginPopup;
	public GameObject messageQuitPopup;

	public GameObject tapButton;
	public GameObject tapTextObject;

	public GameObject fbButton;
	public GameObject guestButton;

	public Text versionText;

	protected bool isLoggedIn;

	protected bool firstCheck = true;
	/// <summary>
	/// Negative means the load timeout is off; ShowLoading sets it to 0, and each step of the
	/// server chain resets it to 0.
	/// </summary>
	protected float timer = -1f;

	/// <summary>
	/// Holds one of the STATE_ constants; 0 is STATE_RUNNING, which has no case in Update.
	/// </summary>
	protected int GAMESTATE = 0;


	public Text onlineOfflineTxt;

	public GameObject popupImportSaveData;

	/// <summary>
	/// Set by a successful transfer code lookup so the next loaded server save replaces local data
	/// even if it is older.
	/// </summary>
	protected bool overwriteLocalSave = false;

	private static TitleScreen instance = null;
	public static TitleScreen Instance {
		get { return instance; }
	}

	void Awake () {
		// A second TitleScreen destroys its own GameObject and returns, leaving the first as
		// Instance.
		if (instance != null && instance != this)
		{
			Destroy (this.gameObject);
			return;
		}
		else
		{
			instance = this;
		}
	}

	void Start () 
	{

		Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");

		SaveSetting.LoadPref();

		BGMMusic.Instance.LoopMain();
		
		isLoggedIn = false;

		tutorialConfirmPopup.GetComponent<PopupScreen>().Show(false);
		messagePopup.GetComponent<PopupScreen>().Show(false);
		loginPopup.GetComponent<PopupScreen>().Show(false);
		messageQuitPopup.GetComponent<PopupScreen>().Show(false);
		popupImportSaveData.GetComponent<PopupScreen>().Show(false);

		fbButton.SetActive(false);
		guestButton.SetActive(false);

		versionText.text = "v.1.3.5";

		RefreshButtonOnlineOffline();

		// Only the disconnect handler is subscribed here; the others are added per request.
		InitWebServiceConnection();

		App.GetInstance().isHalloween = Utils.isHalloweenEventTime();

	}

	private static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive)
	{
	}

	void Update () 
	{
		CheckDeviceButton();

		switch(GAMESTATE)
		{
		case STATE_LOADING:
			CheckLongLoading();
			break;
		case STATE_DISCONNECT:
			DisconnectedState();
			break;
		case STATE_SIGNUP_FAIL:
			FailCreateUser();
			break;
		case STATE_LOGGED_IN:
			SaveDataLoaded();
			break;
		case STATE_TRY_SIGN_UP:
			// Reached when a sign-in finds the username free, so the flow falls through to
			// creating the account.
			SignUpUser();
			break;
		case STATE_CODE_NOT_FOUND:
			ShowMessageCodeNotFoundScreen();
			break;
		case STATE_CODE_IS_USED:
			ShowMessageCodeIsUsedScreen();
			break;

		}
	}

	protected void CheckLongLoading()
	{
		// Example: after ShowLoading sets 0, if no callback resets it before it reaches
		// Utils.LONG_TO_WAIT seconds, the state becomes STATE_DISCONNECT and the timer is switched
		// off.
		if(timer>=0f)
		{
			timer+=Time.deltaTime;
			if(timer>=Utils.LONG_TO_WAIT)
			{
				timer = -1f;
				GAMESTATE = STATE_DISCONNECT;
			}
		}
	}

	protected void DisconnectedState()
	{
		// Set first so this runs once. Dropping and re-adding the subscriptions discards any
		// pending request handlers while keeping disconnect detection.
		GAMESTATE = STATE_RUNNING;
		UnInitWebServiceConnection();
		InitWebServiceConnection();

		messagePopup.GetComponent<MessagePopup>().SetComment(Utils.MESSAGE_NO_CONN);

		ResetTitleScreenLooks();

		isLoggedIn = false;
	}

	protected void FailCreateUser()
	{
		GAMESTATE = STATE_RUNNING;

		HideLoading();

		messagePopup.GetComponent<MessagePopup>().SetComment(Utils.MESSAGE_USERNAME_USED);

		// The name was taken, so the login popup is shown again for another one.
		loginPopup.GetComponent<LoginPopup>().Show(true);

		isLoggedIn = false;
	}

	public void SaveDataLoaded()
	{
		GAMESTATE = STATE_RUNNING;

		loginPopup.GetComponent<PopupScreen>().Show(false);
		tapButton.SetActive(false);
		tapTextObject.SetActive(false);
		fbButton.SetActive(false);
		guestButton.SetActive(false);

		// Preferences and the local save are written before CheckEnterGame may leave the scene.
		SaveSetting.SavePref();

		SaveLocal.Save();

		CheckEnterGame();
	}


	private void CheckDeviceButton(){
		if(Input.GetKeyDown (KeyCode.Escape))
		{
			messageQuitPopup.GetComponent<MessageQuitPopup>().Show(true);
			return;
		}
	}


	protected void ResetTitleScreenLooks()
	{
		HideLoading();
		tapButton.SetActive(true);
		tapTextObject.SetActive(true);
		guestButton.SetActive(false);
		fbButton.SetActive(false);

		loginPopup.GetComponent<LoginPopup>().Show(false);

	}

	protected void ShowLoading()
	{
		GAMESTATE = STATE_LOADING;
		timer = 0f;

		loadingPopup.SetActive(true);
	}

	protected void HideLoading()
	{
		GAMESTATE = STATE_RUNNING;
		timer = -1f;

		loadingPopup.SetActive(false);
	}

	public void TapButtonListener()
	{
		SFXObject.Instance.PlaySoundButton();

		Utils.Log("Ok choose local?" + App.GetInstance().useLocal + " or cloud?" + App.GetInstance().useCloud + " " + App.GetInstance().hasSaved);
		// Both branches show loading and only continue if SaveLocal.Load returns true, with
		// hasSaved choosing sign-in over sign-up. If neither flag is set or loading fails, loading
		// is hidden and the guest flow asks for new details.
		if (App.GetInstance().useLocal )
		{
			ShowLoading();


			if(SaveLocal.Load())
			{
				if(App.GetInstance().hasSaved)
				{
					SignInUser();
				}
				else
				{
					SignUpUser();
				}
				return;
			}


		}else if(App.GetInstance().useCloud ){

			ShowLoading();

			if(SaveLocal.Load())
			{
				if(App.GetInstance().hasSaved)
				{
					//sign in
					SignInUser();
				}
				else
				{
					//sign up, register
					SignUpUser();
				}
				return;
			}
		}

		HideLoading();
		GuestButtonListener();
	}

	public void FacebookButtonListener()
	{
		SFXObject.Instance.PlaySoundButton();

		ShowLoading();

		fbButton.SetActive(false);
		guestButton.SetActive(false);
	}

	public void GuestButtonListener()
	{
		SFXObject.Instance.PlaySoundButton();

		// Player data is cleared before the login popup collects the new account details.
		PlayerData.Reset();

		loginPopup.GetComponent<LoginPopup>().Show(true);
	}

	public void SignUpUser()
	{
		// Offline play skips the server and goes straight to the logged-in step on the next frame.
		if(App.GetInstance().isOffline)
		{
			isLoggedIn = true;
			GAMESTATE = TitleScreen.STATE_LOGGED_IN;
		}else
		{
			ShowLoading();
			timer = 0f;
			ShamanServiceConnector.Instance.CheckUserNameUsed(PlayerData.username);
			// The handler removes itself inside CheckUserNameUsedForSignUpCallback, so it fires
			// once per request.
			ShamanServiceConnector.Instance.dCheckUserNameUsed += CheckUserNameUsedForSignUpCallback;
		}
	}

	public void SignInUser()
	{
		if(App.GetInstance().isOffline)
		{
			isLoggedIn = true;
			GAMESTATE = TitleScreen.STATE_LOGGED_IN;
		}else
		{
			ShowLoading();
			timer = 0f;
			ShamanServiceConnector.Instance.CheckUserNameUsed(PlayerData.username);
			ShamanServiceConnector.Instance.dCheckUserNameUsed += CheckUserNameUsedForSignInCallback;
		}
	}

	protected void CheckEnterGame()
	{
		// When hasTutorial is true the player is asked first; otherwise the main screen loads
		// after 0.3 s.
		if(PlayerData.hasTutorial)
		{
			HideLoading();
			ShowTutorialConfirmation();
		}else
		{
			PlayerData.hasTutorial = false;
			// Invoke finds the method by name, so this string must match goToNextScreen exactly.
			Invoke("goToNextScreen", .3f);
		}
	}

	protected void ShowTutorialConfirmation()
	{
		tutorialConfirmPopup.GetComponent<PopupScreen>().Show(true);
	}


	public void GoToTutorial()
	{
		ShowLoading();

		Utils.SendAnalyticView("tutorial");

		Invoke("ChangeScreenTutorial", .3f);
	}


	protected void ChangeScreenTutorial()
	{
		BGMMusic.Instance.StopMusic();

		// Handlers are removed first so service callbacks stop reaching this screen once it is
		// left.
		UnInitWebServiceConnection();

		//change screen
		App.GetInstance().nextSceneAfterLoading = "GameAreaTutorial";
		// Every scene change goes through SaveCacheObjects, which is told the real destination
		// through nextSceneAfterLoading.
		SceneManager.LoadScene("SaveCacheObjects");
	}

	public void GoToMainScreen()
	{
		ShowLoading();

		Invoke("goToNextScreen", .3f);
	}

	public void GoToVideoScreen()
	{
		UnInitWebServiceConnection();
		//change screen
		App.GetInstance().nextSceneAfterLoading = "OpeningScene";
		SceneManager.LoadScene("SaveCacheObjects");
	}
	

	public void goToNextScreen()
	{
		UnInitWebServiceConnection();
		//change screen
		App.GetInstance().nextSceneAfterLoading = "MainScreen";
		SceneManager.LoadScene("SaveCacheObjects");
	}


	public void ButtonOnlineOfflineListener()
	{
		SFXObject.Instance.PlaySoundButton();

		// SignUpUser, SignInUser and transfer code lookups all check this flag.
		App.GetInstance().isOffline = !App.GetInstance().isOffline;

		RefreshButtonOnlineOffline();
	}


	protected void RefreshButtonOnlineOffline()
	{
		if(App.GetInstance().isOffline)
		{
			onlineOfflineTxt.text = "offline mode";
		}else
		{
			onlineOfflineTxt.text = "online mode";
		}
	}
	#region import save

	public void ButtonImportListener()
	{
		SFXObject.Instance.PlaySoundButton();

		ShowImportPopup();
	}

	public void ShowImportPopup()
	{
		popupImportSaveData.GetComponent<ImportTransferCodePopup>().Show(true);
	}

	public void ShowMessageUserEmptyScreen()
	{
		messagePopup.GetComponent<MessagePopup>().SetComment(Utils.MESSAGE_USERNAME_EMPTY);
	}

	public void ShowMessageCodeIsUsedScreen()
	{
		HideLoading();
		messagePopup.GetComponent<MessagePopup>().SetComment(Utils.MESSAGE_CODE_IS_USED);
	}

	public void ShowMessageCodeNotFoundScreen()
	{
		HideLoading();
		messagePopup.GetComponent<MessagePopup>().SetComment(Utils.MESSAGE_CODE_NOT_FOUND);
	}

	#endregion

	#region WebService connection

	protected void InitWebServiceConnection()
	{
		ShamanServiceConnector.Instance.dDisconnected += Disconnected;
	}

	protected void UnInitWebServiceConnection()
	{
		ShamanServiceConnector.Instance.dDisconnected -= Disconnected;
		ShamanServiceConnector.Instance.dCheckUserNameUsed -= CheckUserNameUsedForSignUpCallback;
		ShamanServiceConnector.Instance.dCheckUserNameUsed -= CheckUserNameUsedForSignInCallback;
		ShamanServiceConnector.Instance.dSignInUser -= SignInUserCallback;
		ShamanServiceConnector.Instance.dSignUpNewUser -= SignUpUserCallback;
		ShamanServiceConnector.Instance.dCheckSaveDataExist -= CheckSaveDataCallback;
		ShamanServiceConnector.Instance.dCreateSaveData -= CreateSaveDataCallback;
		ShamanServiceConnector.Instance.dGetSaveDataUser -= LoadSaveDataCallback;
	}

	public void Disconnected()
	{
		GAMESTATE= STATE_DISCONNECT;
	}

	/** 
	 * Sign In
	 */  
	public void CheckUserNameUsedForSignInCallback(bool isExist) 
	{
		ShamanServiceConnector.Instance.dCheckUserNameUsed -= CheckUserNameUsedForSignInCallback;

		// A known username goes on to sign-in with empty password and auth data; an unknown one
		// becomes a sign-up through STATE_TRY_SIGN_UP.
		if(isExist)
		{
			timer = 0f;
			ShamanServiceConnector.Instance.dSignInUser += SignInUserCallback;

			UserDataInput iUser = new UserDataInput();
			iUser.username = PlayerData.username;
			iUser.password = String.Empty;
			iUser.authdata = String.Empty;
			iUser.email = PlayerData.usermail;
			iUser.emailVerified = false;
			iUser.createdAt = System.DateTime.UtcNow;
			iUser.updatedAt = System.DateTime.UtcNow;
			
			ShamanServiceConnector.Instance.SignInUser(iUser );
		}else
		{
			GAMESTATE = STATE_TRY_SIGN_UP;
		}
		
	}
	
	/** 
	 * Sign up
	 */  
	public void CheckUserNameUsedForSignUpCallback(bool isExist) 
	{
		Utils.Log("CheckUserNameUsedForSignUpCallback Callback ");


		ShamanServiceConnector.Instance.dCheckUserNameUsed -= CheckUserNameUsedForSignUpCallback;
		
		// A taken name fails the sign-up; a free one creates the account with the same fields that
		// sign-in sends.
		if(isExist)
		{
			GAMESTATE = TitleScreen.STATE_SIGNUP_FAIL;
		}else
		{
			timer = 0f;
			ShamanServiceConnector.Instance.dSignUpNewUser += SignUpUserCallback;
			
			UserDataInput iUser = new UserDataInput();
			iUser.username = PlayerData.username;
			iUser.password = String.Empty;
			iUser.authdata = String.Empty;
			iUser.email = PlayerData.usermail;
			iUser.emailVerified = false;
			iUser.createdAt = System.DateTime.UtcNow;
			iUser.updatedAt = System.DateTime.UtcNow;
			
			ShamanServiceConnector.Instance.SignUpNewUser(iUser );
		}
		
	}
	
	public void SignInUserCallback(UserDataInput iUser) 
	{
		ShamanServiceConnector.Instance.dSignInUser -= SignInUserCallback;
		
		// A null user from the service is handled as a lost connection.
		if(iUser!=null)
		{
			App.GetInstance().curUser = iUser;
			timer = 0f;
			ShamanServiceConnector.Instance.CheckSaveDataExist(App.GetInstance().curUser);
			ShamanServiceConnector.Instance.dCheckSaveDataExist += CheckSaveDataCallback;
		}else
		{
			GAMESTATE = STATE_DISCONNECT;
		}
	}
	
	public void SignUpUserCallback(UserDataInput iUser) 
	{
		Utils.Log("Sign Up Callback ");
		
		ShamanServiceConnector.Instance.dSignUpNewUser -= SignUpUserCallback;

		if(iUser !=null)
		{
			App.GetInstance().curUser = iUser;
			// Marked as saved, so a later tap signs in instead of signing up again.
			App.GetInstance().hasSaved = true;
			timer = 0f;
			ShamanServiceConnector.Instance.CheckSaveDataExist(App.GetInstance().curUser);
			ShamanServiceConnector.Instance.dCheckSaveDataExist += CheckSaveDataCallback;
		}else
		{
			//cannot sign up , connection lost
			GAMESTATE = STATE_DISCONNECT;
		}
	}

	public void UpdateUserCallback(bool success){}
	
	/**
	 * SAVE
	 */  
	public void CheckSaveDataCallback(bool isExist)
	{
		Utils.Log ("Check Save Data Callback "+ isExist);
		ShamanServiceConnector.Instance.dCheckSaveDataExist -= CheckSaveDataCallback;

		// An existing server save is fetched. Otherwise a fresh one built from the current user
		// becomes curSave and is uploaded.
		if(isExist)
		{
			timer = 0f;
			ShamanServiceConnector.Instance.GetSaveDataUser(App.GetInstance().curUser);
			ShamanServiceConnector.Instance.dGetSaveDataUser += LoadSaveDataCallback;
		}else
		{
			timer = 0f;
			SaveDataInput save = Utils.NewSaveDataInput(App.GetInstance().curUser);
			App.GetInstance().curSave = save;
			ShamanServiceConnector.Instance.CreateSaveData(save);
			ShamanServiceConnector.Instance.dCreateSaveData += CreateSaveDataCallback;
		}
	}

	public void CreateSaveDataCallback(bool isSuccess)
	{
		ShamanServiceConnector.Instance.dCreateSaveData -= CreateSaveDataCallback;
		
		if(isSuccess)
		{
			isLoggedIn = true;
			GAMESTATE = TitleScreen.STATE_LOGGED_IN;
		}else
		{
			GAMESTATE =  TitleScreen.STATE_DISCONNECT;
		}
	}
	
	public void LoadSaveDataCallback(SaveDataInput rSave)
	{
		Utils.Log ("Load Save Data Callback ");


		ShamanServiceConnector.Instance.dGetSaveDataUser -= LoadSaveDataCallback;
		
		if(rSave!=null)
		{
			Utils.Log("Save data last saved " + App.GetInstance().saveDataLastSaved);
			Utils.Log("Server save data last saved " + rSave.updatedAt);

			// The server copy is applied only when it is newer than the local save or a transfer
			// code forced it. Example: local saved at 10:00 and server at 11:00 gives Compare < 0,
			// so the server data is loaded; curSave takes the server copy either way.
			if(DateTime.Compare(App.GetInstance().saveDataLastSaved, rSave.updatedAt) < 0 || overwriteLocalSave)
			{
				Utils.Log("Server save data is newer than in the server so load it.");

				overwriteLocalSave = false;

				Utils.ProcessSaveDataFromServer(rSave);
			}

			App.GetInstance().curSave = rSave;

			isLoggedIn = true;
			GAMESTATE = TitleScreen.STATE_LOGGED_IN;
		}else
		{
			GAMESTATE = TitleScreen.STATE_DISCONNECT;
		}
	}

	//get transfer code
	public void GetUserFromTransferCode(string transferCode)
	{	
		Utils.Log("Get User By Transfer Code " + transferCode);

		// Transfer codes need the service and online mode; otherwise only a message is shown.
		if(ShamanServiceConnector.Instance == null || App.GetInstance().isOffline)
		{
			messagePopup.GetComponent<MessagePopup>().SetComment(Utils.MESSAGE_MUST_BE_ONLINE);
		}else
		{
			ShowLoading();

			ShamanServiceConnector.Instance.GetUserFromTransferCode(transferCode);
			ShamanServiceConnector.Instance.dGetUserFromTransferCode += GetUserFromTransferCodeCallback;
		}
	}

	public void GetUserFromTransferCodeCallback(string result)
	{	
		ShamanServiceConnector.Instance.dGetUserFromTransferCode -= GetUserFromTransferCodeCallback;

		// The reply holds fields joined by '~'. A first field of "0" is a failure whose reason is
		// the second field; for example "0~noUser" gives STATE_CODE_NOT_FOUND, and any other
		// reason leaves loading running until the timeout ends it. Any other first field treats
		// the second field as the username and signs in.
		string[] results = result.Split('~');
		if(results[0] == "0")
		{
			if(results[1] == "noUser")
			{
				GAMESTATE = STATE_CODE_NOT_FOUND;
			}else if(results[1] == "codeUsed")
			{
				GAMESTATE = STATE_CODE_IS_USED;
			}
		}else
		{
			PlayerData.username = results[1];
			PlayerData.usermail = PlayerData.username + "@player-mail.example";
			// Forces the loaded server save to replace local data and marks the account as
			// cloud-saved before signing in.
			overwriteLocalSave = true;
			App.GetInstance().useCloud = true;
			App.GetInstance().hasSaved = true;
			SignInUser();
		}
	}
	#endregion

}
