/*
 * Lists other players' game hosts from a master server so the player can challenge one, and
 * handles the accept or refuse reply. Show starts a timed loading overlay and connects. The first
 * server registration requests the host list, and the list callback rebuilds the challenge panels
 * from a pool. UpdateFunction advances the loading timer and reports an error after LONG_TO_WAIT.
 * A challenge joins the chosen host, and IsAcceptedToBattle either loads the GameArea2 scene or
 * cancels.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class PVPBattleScreen : MenuScreen {


	private static PVPBattleScreen instance = null;
	public static PVPBattleScreen Instance{
		get { return instance; }
	}
	/// <summary>
	/// Keeps one live instance, and a later duplicate destroys its own GameObject.
	/// </summary>
	private void Awake()
	{
		if( instance != null && instance != this )
		{
			Destroy(this.gameObject);
			return;
		}
		instance = this;
	}
	
	private const float LEFTMOST_DISPLAY = 9.5f;
	/// <summary>
	/// Row y position is -60 + row*(-105).
	/// </summary>
	private const float UPMOST_DISPLAY = -60f;
	private const float DISTANCEY_DISPLAY = -105f;
	
	/// <summary>
	/// Content bottom is 680 + (rows)*(-107), clamped to 0. For example, 6 rows gives 680 - 749 =
	/// -69, while 3 rows clamps to 0.
	/// </summary>
	private const float TOP_VALUE = 680f;
	private const float HEIGHT_VALUE = -107f;

	/// <summary>
	/// Sent through SendAccept and compared in IsAcceptedToBattle.
	/// </summary>
	protected const int ACCEPT = 1;
	protected const int REFUSE = 0;

	public GameObject panelObject;
	public Transform parentDisplay;
	private GameObject[] listDisplayPanel = new GameObject[0];
	private ArrayList unusedDisplays = new ArrayList();

	protected bool isChallenging = false;
	/// <summary>
	/// Panels receive their index in this array, which is how ChallengeFriend finds its host.
	/// </summary>
	protected HostData[] datas;
	/// <summary>
	/// A value of -1 means no timer is running. A value of 0 or more is the number of seconds since
	/// ShowLoading.
	/// </summary>
	protected float timerLoading = -1;
	
	public override void Show(bool isShow){
		base.Show(isShow);
		
		if (isShow ){
			ShowLoading();
			ConnectMasterServer();
		}
	}

	/// <summary>
	/// Removing handlers before adding them keeps repeated Show calls from stacking duplicates.
	/// </summary>
	protected void ConnectMasterServer(){
		Common.Utils.Log("Connect Master Server ");
		ConnectMaster.Instance.InitServer();
		ConnectMaster.Instance.LaunchServer();
		ConnectMaster.Instance.serverRegistered -= ServerRegistered;
		ConnectMaster.Instance.serverReceived -= ServerListReceived;
		ConnectMaster.Instance.serverRegistered += ServerRegistered;
		ConnectMaster.Instance.serverReceived += ServerListReceived;
	}
	
	protected void DisConnectMasterServer(){
		Common.Utils.Log("Disconnect Master Server ");
		ConnectMaster.Instance.serverRegistered -= ServerRegistered;
		ConnectMaster.Instance.serverReceived -= ServerListReceived;

		ConnectMaster.Instance.CloseServer();
		ConnectMaster.Instance.StopConnection();
	}
	

	/// <summary>
	/// number is the host index given to the panel in CreateDisplay.
	/// </summary>
	public void ChallengeFriend(int number){
		HostData temp = datas[number];
		PvPStageData.chosenServer = temp.guid;
		ConnectMaster.Instance.JoinServer(temp.guid);
		MainScreen.Instance.ShowConnecting();
		isChallenging = true;
	}

	/// <summary>
	/// Relaunches the server so this player can be listed and challenged again.
	/// </summary>
	public void CancelChallenge(){
		isChallenging = false;
		MainScreen.Instance.CloseConnecting();
		PvPStageData.chosenServer = null;
		ConnectMaster.Instance.LaunchServer();
	}

	/**
	 * Battle
	 */
	public void battleButtonListener(int num){
		MainScreen.Instance.GoToPVPFriend();
	}
	
	protected override void UpdateFunction(){
		CheckLongLoading();
	}

	/// <summary>
	/// Runs every frame through UpdateFunction while the timer is running.
	/// </summary>
	protected void CheckLongLoading(){
		if ( timerLoading >= 0){
			timerLoading += Time.deltaTime;
			if ( timerLoading >= Common.Utils.LONG_TO_WAIT ){
				CloseLoading();
				MainScreen.Instance.ShowMessage(MainScreen.ERROR_TYPE.CONNECT_PVP);
			}
		}
	}
	
	protected void ShowLoading(){
		MainScreen.Instance.ShowLoading();
		timerLoading = 0f;
	}
	protected void CloseLoading(){
		MainScreen.Instance.CloseLoading();
		timerLoading = -1f;
	}
	
	
	public void RefreshButtonListener(){
		ShowLoading();
		ConnectMaster.Instance.GetAllServers();
	}
	
	/// <summary>
	/// Unsubscribes itself, so only the first registration triggers a list fetch.
	/// </summary>
	public void ServerRegistered(){
		ConnectMaster.Instance.serverRegistered -= ServerRegistered;
		RefreshButtonListener();
	}
	
	public void ServerListReceived(){
		datas = ConnectMaster.Instance.GetHostDatas();
		CreateDisplay(datas);
	}
	
	private void ClearDisplay(int size){
		for (int i=0;i<listDisplayPanel.Length;i++){
			if ( listDisplayPanel[i] != null ){
				listDisplayPanel[i].SetActive(false);
				unusedDisplays.Add( listDisplayPanel[i]	);
			}
		}
		listDisplayPanel = new GameObject[ size	];
	}
	/// <summary>
	/// Skips this player's own host, matched as username_level. Arrays stay indexed by host index,
	/// but posY counts only the panels shown.
	/// </summary>
	private void CreateDisplay(HostData[] data){
		ClearDisplay(data.Length);

		int posY = 0;
		
		float width = panelObject.GetComponent<RectTransform>().sizeDelta.x;
		for (int i = 0; i < data.Length;i++){
			Common.Utils.Log("Data login "+ data[i].gameName + " " + data[i].ip[0]	);

			// tidak tampilkan diri sendiri
			if ( data[i].gameName == PlayerData.username+"_"+PlayerData.stat_level ){
				continue;
			}

			GameObject objDisplay;
			if ( unusedDisplays.Count > 0 ){
				objDisplay = (GameObject)unusedDisplays[0];
				unusedDisplays.RemoveAt(0);
			}else{
				objDisplay = (GameObject)(GameObject.Instantiate(panelObject));
			}
			
			objDisplay.name = "Display_"+i;
			objDisplay.transform.SetParent( parentDisplay.transform );
			objDisplay.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
			
			// Panel width is the template width minus 19, with a fixed height of 98.1.
			objDisplay.GetComponent<RectTransform>().sizeDelta = new Vector2(width - 19, 98.1f);
			
			Vector2 posDisplay = new Vector2(0f, (UPMOST_DISPLAY + posY*DISTANCEY_DISPLAY )	);
			objDisplay.GetComponent<RectTransform>().anchoredPosition = posDisplay;
			
			ChalangePanel actPanel = objDisplay.GetComponent<ChalangePanel>();
			actPanel.InitPanel( data[i].gameName, i );
			
			// tampilkan
			objDisplay.SetActive(true);
			
			listDisplayPanel[i] = objDisplay;
			posY++;
		}
		
		parentDisplay.GetComponent<RectTransform>().offsetMax = new Vector2(0f,0f);
		float min = TOP_VALUE + (posY+1)*		HEIGHT_VALUE;
		if (min > 0) min = 0;
		parentDisplay.GetComponent<RectTransform>().offsetMin = new Vector2(0f,min);
		
		CloseLoading();
	}


	/// <summary>
	/// Only an accept moves this side into battle.
	/// </summary>
	public void SendAcceptResult(bool acc){
		GameNetwork.Instance.SendAccept( StageData.pvpID,  (acc ? ACCEPT : REFUSE)		);
		
		// kalo terima masuk ke Battle Screen
		if ( acc ) GoToBattleScreen();
	}


	/// <summary>
	/// Removes handlers before the scene load so the server callbacks stop reaching this screen.
	/// </summary>
	public void GoToBattleScreen(){
		MainScreen.Instance.ShowLoading();
		ConnectMaster.Instance.serverRegistered -= ServerRegistered;
		ConnectMaster.Instance.serverReceived -= ServerListReceived;
		SceneManager.LoadScene("GameArea2");
	}

	// result dari temen
	public void IsAcceptedToBattle(int accept){
		MainScreen.Instance.CloseConnecting();
		if (accept == ACCEPT){
			GoToBattleScreen();
		}else{
			ConnectMaster.Instance.StopConnection();
			CancelChallenge();
		}
	}

	/// <summary>
	/// A failure during a challenge resets it. Otherwise the loading overlay closes and the error
	/// is shown.
	/// </summary>
	public void FailedToConnect(){
		if ( isChallenging ){
			CancelChallenge();
		}else{
			CloseLoading();
			MainScreen.Instance.ShowMessage(MainScreen.ERROR_TYPE.CONNECT_PVP);
		}

	}

}
