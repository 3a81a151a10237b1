/*
 * Removes this whole game object when EndingAnim runs.
 */
using UnityEngine;

public class AllEffect : MonoBehaviour {

    private void EndingAnim()
    {
        Destroy(this.gameObject);
    }

}
