/*
 * Holds two scene object references and a counter; ButtonCreateListener has an empty body.
 */
using UnityEngine;
using Common;
using UnityEngine.UI;
using Monster;



public class TestScene : MonoBehaviour 
{
	public GameObject displayScene, displayHolder;

	protected int number = 0;

	public void ButtonCreateListener()
	{
	}
}
