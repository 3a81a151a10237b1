/*
 * Runs the fusion screen, where the monster in PlayerData.indexMonsterInFusion[0] is upgraded by
 * picking other inventory monsters as material. Show reads that monster's star rank from its
 * prefab. After 0.1 seconds, RefreshDisplay updates the four fusion panels, rebuilds the grid of
 * pickable monsters and recalculates the price. Clicking a grid button or a panel toggles a
 * material in PlayerData and then refreshes the panels, the fusion camera view, that one button
 * and the price. Grid objects are pooled in unusedDisplays and reused on each rebuild. ConfirmFuse
 * only sets a flag, and the next grid rebuild plays the fusion animation.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;


public class MonsterUpgradeScreen : MenuScreen {

	// position
	private const float LEFTMOST_DISPLAY = 70f;
	/// <summary>
	/// Grid cell position: x = 70 + column*134 and y = -75 + row*(-145), in anchored units, with
	/// four columns per row.
	/// </summary>
	private const float UPMOST_DISPLAY = -75f;
	private const float DISTANCEX_DISPLAY = 134f;
	private const float DISTANCEY_DISPLAY = -145f;

	/// <summary>
	/// Scroll content bottom is 507 + (rows)*(-146.5), clamped to at most 0. With posY 3 this gives
	/// 507 - 4*146.5 = -79.
	/// </summary>
	private const float TOP_VALUE = 507f;
	private const float HEIGHT_VALUE = -146.5f;

	public Camera fusionCamera;
	public GameObject displayCreator;
	public GameObject parentDisplay;

	/// <summary>
	/// Index-matched with PlayerData.indexMonsterInFusion. Slot 0 holds the monster being upgraded,
	/// and the other slots hold materials.
	/// </summary>
	public GameObject[] PanelAllMonster = new GameObject[4];
	public Button[] ButtonAllMonster = new Button[4];

	public Text priceText;
	public Button fusionButton;
	public Button cancelButton;
	public GameObject UpgradeBar;

	/// <summary>
	/// Indexed by inventory position, not by grid position, so entries for skipped monsters stay
	/// null.
	/// </summary>
	private GameObject[] allMonsterDisplay = new GameObject[0];
	/// <summary>
	/// Pool of deactivated grid objects, reused before any new one is instantiated.
	/// </summary>
	private ArrayList unusedDisplays = new ArrayList();
	
	public int[] allJenisMonster  = new int[4];
	/// <summary>
	/// Vertical scroll position, saved on each material click and restored after each rebuild. It
	/// starts at 1, which is the top.
	/// </summary>
	protected float lastPositionScroll = 1f;

	/// <summary>
	/// Set by ConfirmFuse and cleared by CreateMonsterDisplay once the animation starts.
	/// </summary>
	private bool isFusioning;

	private static MonsterUpgradeScreen instance = null;
	public static MonsterUpgradeScreen Instance{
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

	/// <summary>
	/// The star rank is read before the deferred refresh because CountPrice depends on it.
	/// </summary>
	public override void Show(bool isShow){
		base.Show(isShow);
		fusionCamera.GetComponent<FusionShow>().Show(isShow);
		if (isShow){
			GetCurrentMonsterBeingFused();
			MainScreen.Instance.ShowLoading();
			Invoke("RefreshDisplay",0.1f);
		}
	}
	/// <summary>
	/// Rebuilds the screen without reading the star rank again.
	/// </summary>
	public void ReloadScreen(){
		MainScreen.Instance.ShowLoading();
		Invoke("RefreshDisplay",0.1f);
	}

	// untuk mendapatkan data monster yg sedang di Fusion
	private int currentMonsterFusedType;
	/// <summary>
	/// Star rank 1 to 6 selects the price row in CountPrice, and any other value gives a price of
	/// 0.
	/// </summary>
	private int currentMonsterFusedStar;
	/// <summary>
	/// Resolves slot 0 to an inventory type, then a name, then the prefab at
	/// "Monsters/&lt;name&gt;", and reads its star from the Monsters component.
	/// </summary>
	private void GetCurrentMonsterBeingFused(){
		int pos = PlayerData.indexMonsterInFusion[0];
		currentMonsterFusedType = PlayerData.inventory[pos];
		string nameMonster = Dictionary.MonsterDict.MonsterName[	currentMonsterFusedType ];
		GameObject obj = CacheObject.Instance.GetResourcesLoad("Monsters/"+nameMonster);
		currentMonsterFusedStar = obj.GetComponent<Monster.Monsters>().star;
	}

	/// <summary>
	/// Also closes the input blocker that DoAnimateFusioning opens.
	/// </summary>
	public void RefreshDisplay(){
		UpgradeBar.SetActive(true);
		MainScreen.Instance.CloseBlockup();
		fusionCamera.GetComponent<FusionShow>().RefreshTeamMonster();
		EditNLSPanel();
		CreateMonsterDisplay();
		RefreshPrice();
	}

	/// <summary>
	/// Navigation waits for the save: OnFinishSave is subscribed before SavePlayData and runs on
	/// success.
	/// </summary>
	public void ButtonBackListener(){
		SFXObject.Instance.PlaySoundButton();
		PlayerData.ClearFusionMaterial();
		MainScreen.Instance.dSuccessServiceContinue += OnFinishSave;
		MainScreen.Instance.SavePlayData();
	}

	/// <summary>
	/// Unsubscribes first so that a later save elsewhere does not trigger navigation again.
	/// </summary>
	public override void OnFinishSave(){
		MainScreen.Instance.dSuccessServiceContinue -= OnFinishSave;
		MainScreen.Instance.GoToEditTeam();
	}

	/// <summary>
	/// Leaves without saving, unlike ButtonBackListener.
	/// </summary>
	public void teamButtonListener(){
		SFXObject.Instance.PlaySoundButton();
		PlayerData.ClearFusionMaterial();
		MainScreen.Instance.GoToEditTeam();
	}
	public void BookButtonListener(){
		SFXObject.Instance.PlaySoundButton();
		PlayerData.ClearFusionMaterial();
		MainScreen.Instance.GoToMonsterBook();
	}

	/// <summary>
	/// A slot holding -1 is empty, so its panel is hidden and its button disabled.
	/// </summary>
	private void EditNLSPanel(){
		for(int i=0;i< PanelAllMonster.Length;i++){
			GameObject obj = PanelAllMonster[i];
			if ( PlayerData.indexMonsterInFusion[i] == -1 ){
				obj.SetActive(false);
				ButtonAllMonster[i].interactable = false;
			}
			else {
				PanelAllMonster[i].SetActive(true);
				PanelAllMonster[i].GetComponent<PanelMonster>().EditNLForFusion(i);
				ButtonAllMonster[i].interactable = true;
			}
		}
	}

	/// <summary>
	/// Fuse and cancel can be pressed only when at least one material is chosen.
	/// </summary>
	private void RefreshPrice(){
		int mat = PlayerData.TotalMonsterInFusionMaterial();
		int price = CountPrice();
		priceText.text = Common.Utils.MoneyString(price);
		fusionButton.interactable = mat > 0;
		cancelButton.interactable = mat > 0;

	}

	/// <summary>
	/// Price depends on star rank and material count. For example, star 3 with 2 materials gives
	/// 260. Counts outside 1 to 3 give 0.
	/// </summary>
	private int CountPrice(){
		int mat = PlayerData.TotalMonsterInFusionMaterial();
		int price = 0;

		switch (currentMonsterFusedStar)
		{
			case 1:
				price = mat == 1 ? 50 : mat == 2 ? 80 : mat == 3 ? 110 : 0;
				break;
			case 2:
				price = mat == 1 ? 100 : mat == 2 ? 170 : mat == 3 ? 240 : 0;
				break;
			case 3:
				price = mat == 1 ? 150 : mat == 2 ? 260 : mat == 3 ? 370 : 0;
				break;
			case 4:
				price = mat == 1 ? 200 : mat == 2 ? 350 : mat == 3 ? 500 : 0;
				break;
			case 5:
				price = mat == 1 ? 250 : mat == 2 ? 440 : mat == 3 ? 630 : 0;
				break;
			case 6:
				price = mat == 1 ? 300 : mat == 2 ? 530 : mat == 3 ? 760 : 0;
				break;
		}

		return price;
	}

	/// <summary>
	/// matMons is an inventory index, and entries of 0 or less are ignored.
	/// </summary>
	public void ClickMaterial(int matMons){ 
		SFXObject.Instance.PlaySoundButton();

		// skip, jika poin 0 (ada yang kosong. misal monster distroy)
		if ( PlayerData.inventory[matMons] <= 0) return;

		// A result above 0 means matMons already sits in a material slot, so it is removed.
		// Otherwise it is added.
		int pos = PlayerData.isInFusion(matMons);
		// Monster sudah dipilih
		if ( pos > 0 ){
			PlayerData.RemoveFusionMaterial(pos);
			// Monster belum dipilih
		}else{
			PlayerData.PutAsFusionMaterial(matMons);
		}

		EditNLSPanel();
		fusionCamera.GetComponent<FusionShow>().RefreshTeamMonster();
		// Looked up by inventory index, so matMons must have a grid object from the last rebuild.
		allMonsterDisplay[matMons].GetComponent<ButtonPickupMonster>().RefreshAll();
		RefreshPrice();
		// Saved here and reapplied at the end of CreateMonsterDisplay.
		lastPositionScroll = GetComponentInChildren<ScrollRect>().normalizedPosition.y;
	}

	/// <summary>
	/// Returns the active displays to the pool and resizes the array to the inventory length.
	/// </summary>
	private void ClearMonsterDisplay(){
		for (int i=0;i<allMonsterDisplay.Length;i++){
			if ( allMonsterDisplay[i] != null ){
				allMonsterDisplay[i].SetActive(false);
				unusedDisplays.Add( allMonsterDisplay[i]	);
			}
		}
		allMonsterDisplay = new GameObject[ PlayerData.inventory.Length	];
	}

	/// <summary>
	/// Skips monsters in the team and the currently chosen one, then lays out the rest four per
	/// row.
	/// </summary>
	private void CreateMonsterDisplay(){
		ClearMonsterDisplay();

		int posX = 0;
		int posY = 0;
		for (int i = 0; i < PlayerData.inventory.Length;i++){
			// Hanya tampilkan yang tidak ada di dalam team player
			bool inTeam = PlayerData.CheckPlayerHasMonsterInTeam(i);
			if (inTeam){
				continue;
			}

			// hanya tampilkan bukan 1 monster yg sedang pilih
			if ( i == PlayerData.curChosenMonsterIndex ){
				continue;
			}

			GameObject objDisplay;
			if ( unusedDisplays.Count > 0 ){
				objDisplay = (GameObject)unusedDisplays[0];
				unusedDisplays.RemoveAt(0);
			}else{
				objDisplay = (GameObject)(GameObject.Instantiate(displayCreator));
			}

			// Uses the level of the monster being upgraded, so at MAXIMUM_LEVEL every grid button
			// is disabled.
			int pos = PlayerData.indexMonsterInFusion[0];
			int lv = PlayerData.lv_inventory[pos];
			
			objDisplay.name = "Display_"+i;
			objDisplay.transform.SetParent( parentDisplay.transform );
			objDisplay.GetComponent<ButtonPickupMonster>().numberIndexMonster = i;
			objDisplay.GetComponent<ButtonPickupMonster>().functionNumber = 1;
			objDisplay.GetComponent<ButtonPickupMonster>().isEnabled = lv < Common.Utils.MAXIMUM_LEVEL;
			objDisplay.GetComponent<ButtonPickupMonster>().RefreshAll();
			objDisplay.GetComponent<Button>().interactable = lv < Common.Utils.MAXIMUM_LEVEL;
			objDisplay.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
			Vector2 posDisplay = new Vector2( (LEFTMOST_DISPLAY + posX*DISTANCEX_DISPLAY),  (UPMOST_DISPLAY + posY*DISTANCEY_DISPLAY)	);
			objDisplay.GetComponent<RectTransform>().anchoredPosition = posDisplay;
			objDisplay.SetActive(true);

			allMonsterDisplay[i] = objDisplay;
			posX++;
			// Wraps after four columns. For example, the fifth shown monster lands at column 0 of
			// row 1. The index check avoids starting a row after the last inventory entry.
			if ( posX > 3 && i < PlayerData.inventory.Length-1){
				posX = 0;
				posY ++;
			}
		}

		parentDisplay.GetComponent<RectTransform>().offsetMax = new Vector2(0f,0f);		
		// posY+1 is the number of rows, and the result is clamped so the content never shrinks
		// above the viewport.
		float min = TOP_VALUE + (posY+1)*HEIGHT_VALUE;
		if (min > 0) min = 0;
		parentDisplay.GetComponent<RectTransform>().offsetMin = new Vector2(0f,min);

		MainScreen.Instance.CloseLoading();
		// Plays only after the grid and panels have been rebuilt.
		if ( isFusioning ){
			DoAnimateFusioning();
			isFusioning = false;
		}
		// Restores the position saved by ClickMaterial.
		GetComponentInChildren<ScrollRect>().verticalNormalizedPosition = lastPositionScroll;
	}

	/// <summary>
	/// Hides the bar, blocks input and hides all panels before the camera animation starts.
	/// RefreshDisplay undoes these steps.
	/// </summary>
	public void DoAnimateFusioning(){
		UpgradeBar.SetActive(false);
		MainScreen.Instance.ShowBlockup();
		
		for(int i=0;i< PanelAllMonster.Length;i++){
			PanelAllMonster[i].SetActive(false);
			ButtonAllMonster[i].interactable = false;
		}
		fusionCamera.GetComponent<FusionShow>().AnimateFusion();
	}

	/// <summary>
	/// Clears slots 1 and up but keeps slot 0, the monster being upgraded, then refreshes after 1
	/// second.
	/// </summary>
	public void DropAllMaterial(){
		SFXObject.Instance.PlaySoundButton();

		for(int i=1;i< PlayerData.indexMonsterInFusion.Length;i++){
			PlayerData.indexMonsterInFusion[i] = -1;
		}
		
		MainScreen.Instance.ShowLoading();
		Invoke("RefreshDisplay",1f);
	}

	/// <summary>
	/// Stores the price where the confirm screen can read it.
	/// </summary>
	public void NotifFuse(){
		SFXObject.Instance.PlaySoundButton();
		PlayerData.curPriceForFuseOrSell = CountPrice();
		MainScreen.Instance.GoToConfirmFuse();
	}

	/* NOT USED */
	private void RefreshMonsterDisplay(){
		int s= 0;
		for (int i = 0; i < PlayerData.inventory.Length;i++){
			// Hanya tampilkan yang tidak ada di dalam team player
			bool inTeam = PlayerData.CheckPlayerHasMonsterInTeam(i);
			if (inTeam){
				continue;
			}

			GameObject objDisplay = allMonsterDisplay[s];
			
			if ( objDisplay != null ){
				objDisplay.GetComponent<ButtonPickupMonster>().numberIndexMonster = i;
				objDisplay.GetComponent<ButtonPickupMonster>().RefreshAll();
				objDisplay.SetActive( true );
			}else{
				GameObject newObjDisplay = (GameObject)(GameObject.Instantiate(displayCreator,new Vector3(0,0,0),Quaternion.identity));
				newObjDisplay.transform.SetParent( parentDisplay.transform );
				newObjDisplay.GetComponent<ButtonPickupMonster>().functionNumber = 1;
				newObjDisplay.GetComponent<ButtonPickupMonster>().numberIndexMonster = i;


				int posX = s%4;
				int posY = s/4;

				newObjDisplay.transform.position = new Vector3(147 + (posX*110),400-(posY*120),0);
				allMonsterDisplay[s] = newObjDisplay;
			}
			s++;
		}
		
		for (int i=s;i<allMonsterDisplay.Length;i++){
			GameObject obj = allMonsterDisplay[i];
			if ( obj != null ){
				obj.SetActive(false);
			}else{
				break;
			}
		}
	}

	/// <summary>
	/// num is a panel index from 0 to 3. Empty panels and non-positive inventory entries return
	/// before the button sound plays. Otherwise the material is toggled as in ClickMaterial.
	/// </summary>
	public void ButtonPanelMonsterButtonListener(int num){
		int pos = PlayerData.indexMonsterInFusion[num];
		if ( PlayerData.indexMonsterInFusion[num] == -1) return;
		if ( PlayerData.inventory[pos] <=0 ) return;

		SFXObject.Instance.PlaySoundButton();

		int pos2 = PlayerData.isInFusion(pos);

		// Monster sudah dipilih
		if ( pos2 > 0 ){
			PlayerData.RemoveFusionMaterial(pos2);
			// Monster belum dipilih
		}else{
			PlayerData.PutAsFusionMaterial(pos);
		}

		EditNLSPanel();
		fusionCamera.GetComponent<FusionShow>().RefreshTeamMonster();
		allMonsterDisplay[pos].GetComponent<ButtonPickupMonster>().RefreshAll();
		RefreshPrice();

	}

	/// <summary>
	/// Sets the flag consumed by the next CreateMonsterDisplay.
	/// </summary>
	public void ConfirmFuse(){
		isFusioning = true;
	}
}
