/*
 * Buttons switch between the character, gem and monster shop screens through MainScreen.
 */
using UnityEngine;

public class ShopCharacterScreen : MenuScreen {

	public void characterButtonListener(){
		MainScreen.Instance.GoToShopCharacter();
	}

	public void gemButtonListener(){
		MainScreen.Instance.GoToShopGem();
	}
	
	public void monsterButtonListener(){
		MainScreen.Instance.GoToShopMonster();
	}
	
}
