/*
 * Shows the level-1 status of one monster, with an Ok button that only hides the popup. SetMonster
 * stores the monster code, and editorPopup must run afterwards to fill the fields; a code of 0
 * closes the popup instead.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupMonsterStatusOnly : MonsterStatusPopup {
    public Text successText;
    /// <summary>
    /// Holds a monster code itself, not a position in a list.
    /// </summary>
    int curMonsterShownNumber;
	public GameObject bottom;
    public AudioClip GetNewMonsterClip;

    public void OkButtonListener() {
        SFXObject.Instance.PlaySoundButton();
        gameObject.SetActive(false);
    }

    public void SetMonster(int codeMonster) {
        curMonsterShownNumber = codeMonster;
    }

    public override void editorPopup()
    {
        int codeMonster = curMonsterShownNumber;
        if (codeMonster == 0)
        {
            OkButtonListener();
            return;
        }
        int levelMonster = 1;
        numberShow = codeMonster;
        string name = Dictionary.MonsterDict.MonsterName[codeMonster];
        // Reads the component straight from the loaded prefab without creating a copy, and
        // UpdateStats with zero-based level 0 is applied to that component.
        GameObject file = Resources.Load("Monsters/" + name) as GameObject;
        curMonsterObject = file.GetComponent<Monster.Monsters>();
        curMonsterObject.UpdateStats(levelMonster - 1);
        starMonster = curMonsterObject.star;
        blueSoulUsage = curMonsterObject.reqBlueSoul;
        redSoulUsage = curMonsterObject.reqRedSoul;
        greenSoulUsage = curMonsterObject.reqGreenSoul;
        yellowSoulUsage = curMonsterObject.reqYellowSoul;
        whiteSoulUsage = curMonsterObject.reqWhiteSoul;
        purpleSoulUsage = curMonsterObject.reqPurpleSoul;
        target = curMonsterObject.target;
        range = curMonsterObject.range;
        HP = curMonsterObject.HP;
        damage = curMonsterObject.damage;
        attackSpeed = curMonsterObject.attackSpeed;
        movementSpeed = curMonsterObject.movementSpeed;
        skill = curMonsterObject.desc;
        type = curMonsterObject.type;
        changeNameMonster();
        changeHeadMonster();
        changeStarMonster();
        changeMaterialNeed();
        changeDescription();
        changeEXPMonster();
    }
    
    /// <summary>
    /// Always level 1, zero experience and an empty bar.
    /// </summary>
    protected override void changeEXPMonster() {
        levelMonsster.text = "1";
        xpMonsster.text = "0/" + Common.Utils.GetMaximumXPForLevel(1);
        Bar.fillAmount = 0.0f;
    }
}
