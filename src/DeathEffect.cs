/*
 * Logs each time it is enabled and hides itself when endingEffect runs.
 */
using Common;
using UnityEngine;

public class DeathEffect : MonoBehaviour {

    void OnEnable()
    {
        Utils.Log("thisIsOn()");
    }

    void endingEffect()
    {
        this.gameObject.SetActive(false);
    }
}
