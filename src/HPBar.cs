/*
 * Shows remaining health by stretching HPBarSprite along x, starting at full width.
 */
using UnityEngine;

public class HPbar : MonoBehaviour {

    public GameObject HPBarSprite;

	// Use this for initialization
	void Start () {

        HPBarSprite.transform.localScale = Vector3.one;

    }
	
	// Update is called once per frame
	void Update () {

    }

    public void RefreshHealthBar(int HPNow, int HPPure)
    {
        Vector3 tempScale = new Vector3(1, 1, 1);

        if (HPNow < 0)
        {
            HPNow = 0;
        }

        // For example, 30 of 120 gives an x scale of 0.25; clamping negative HP to 0 shows an
        // empty bar instead of a negative scale.
        tempScale.x = (float)HPNow / HPPure;
        HPBarSprite.transform.localScale = tempScale;
    }
}
