/*
 * Shows what a summon produced, one monster at a time, while a light rotates behind it. SetMonster
 * stores an array of monster codes and resets the position to 0. editorPopup fills the status
 * fields for the code at that position. OkButtonListener moves on to the next non-zero code, or,
 * when none is left, hides the popup and tells SummonMonsterScreen the monsters were received.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NewSummonPopup : MonsterStatusPopup {
    public GameObject lightingObject;
    public Text successText;
    /// <summary>
    /// Codes from the latest summon; a zero entry is an empty slot and is skipped, never shown.
    /// </summary>
    int[] monstersSummoned = { 1, 2, 3, 4, 5 };
    int curMonsterShownNumber;
	public GameObject bottom;
    public AudioClip GetNewMonsterClip;

    // Update is called once per frame
    void Update () {
        AnimateLighting();
    }
	
	public void OkButtonListener() {
        if (isStillHasMonsterSummoned()) {
            editorPopup();
        } else {
            Show(false);
            SummonMonsterScreen.Instance.MonsterGot();
            SFXObject.Instance.PlaySoundButton();
        }
    }

    /// <summary>
    /// Scans from the slot after the current one and moves curMonsterShownNumber to the first
    /// non-zero code, so each call advances the display. With {4, 0, 7} at position 0 it returns
    /// true and sets position 2; a second call returns false.
    /// </summary>
    protected bool isStillHasMonsterSummoned() {
        for (int i=curMonsterShownNumber + 1; i < monstersSummoned.Length; i++) {
            if (monstersSummoned[i] != 0) {
                curMonsterShownNumber = i;
                return true;
            }
        }
        return false;
    }

    public void SetMonster(int[] arrNewMonster) {
        curMonsterShownNumber = 0;
        // save monster summoned for more than 1 using one summon
        monstersSummoned = arrNewMonster;
    }

    public override void editorPopup()
    {
        GetComponent<Animator>().SetTrigger("Popup");
        SFXObject.Instance.PlaySoundFX(GetNewMonsterClip);
        int codeMonster = monstersSummoned[curMonsterShownNumber];
        // An empty current slot reuses the Ok handler to skip ahead or close.
        if (codeMonster == 0) {
            OkButtonListener();
            return;
        }
        int levelMonster = 1;
        numberShow = codeMonster;
        string name = Dictionary.MonsterDict.MonsterName[codeMonster];
        // Builds a copy of the prefab and deactivates it, so its level-1 stats can be read without
        // it appearing in the scene.
        GameObject monsterObject = Instantiate<GameObject>(CacheObject.Instance.GetResourcesLoad("Monsters/" + name));
        monsterObject.SetActive(false);
        curMonsterObject = monsterObject.GetComponent<Monster.Monsters>();
        // UpdateStats takes a zero-based level, hence levelMonster - 1.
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
    /// A new monster always shows level 1, zero experience out of the level-1 requirement, and an
    /// empty bar.
    /// </summary>
    protected override void changeEXPMonster() {
        levelMonsster.text = "1";
        float ReqExp = Common.Utils.GetMaximumXPForLevel(1);
        xpMonsster.text = "0/" + ReqExp;
        Bar.fillAmount = 0.0f;
    }

    void AnimateLighting() {
        lightingObject.transform.Rotate(new Vector3(0,0,10*Time.deltaTime));
    }
}
