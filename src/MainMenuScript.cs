/*
 * Draws the shared version string near the top of the screen, 140 pixels from the right edge.
 */
using UnityEngine;

public class MainMenuScript : MonoBehaviour
{

	void Start ()
	{
	}

	void Update ()
	{
	}

	void OnGUI ()
	{ 

		GUI.Label (new Rect (Screen.width - 140, 4, 200, 20), GlobalGameSettings.SharedInstance.game_version);
	}
}
