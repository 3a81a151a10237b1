/*
 * Plays its assigned hit clip through SFXObject and hides itself when hitEnding runs.
 */
using UnityEngine;

public class hitEffect : MonoBehaviour
{

    public AudioClip hitSound;

    public void playSound()
    {
        SFXObject.Instance.PlaySoundFX(hitSound);
    }

    void hitEnding()
    {
        this.gameObject.SetActive(false);
    }

}
