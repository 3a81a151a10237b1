using Common;
using UnityEngine;

public class DeathEffect : MonoBehaviour {

    void onEnable()
    {
        Utils.Log("thisIsOn()");
    }

    void endingEffect()
    {
        this.gameObject.SetActive(false);
    }
}
