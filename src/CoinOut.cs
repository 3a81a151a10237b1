/*
 * Moves a coin along a simple arc and removes it after three seconds. Start turns the launch angle
 * in degrees into a velocity of 3 units per second. Each frame then pulls that velocity down by 6
 * units per second squared and keeps the coin from falling below endingY.
 */
using UnityEngine;

public class CoinOut : MonoBehaviour {

    private float veloX, veloY, TimeLife = 3f;
    public float rot, endingY;
    
	void Start () {
        rot = rot * Mathf.Deg2Rad;
        veloX = Mathf.Cos(rot) * 3f;
        veloY = Mathf.Sin(rot) * 3f;
	}
	
	void Update () {
        Vector3 temp = transform.position;
        float tempVelY = veloY - 6f * Time.deltaTime;
        temp.y = temp.y + (veloY * Time.deltaTime);
        // Below endingY the coin rests on that line and no longer drifts sideways, though veloY
        // keeps falling until the three seconds run out.
        if (temp.y < endingY)
        {
            temp.y = endingY;
        }
        else
        {
            temp.x = temp.x + (veloX * Time.deltaTime);
        }

        veloY = tempVelY;
        TimeLife = TimeLife - Time.deltaTime;

        if (TimeLife <= 0f)
        {
            Destroy(this.gameObject);
        }

        transform.position = temp;
	}

}
