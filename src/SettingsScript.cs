/*
 * Settings screen that shows the version, returns to the menu and puts a confirmation step before
 * erasing progress. EraseProgress swaps the normal buttons and block display for Yes/No. Yes
 * clears progress and reloads this scene so every panel resets to its default, and No swaps the
 * panels back.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SettingsScript : MonoBehaviour
{

	public GameObject BlocksSet;
	public GameObject SettingsButtons;
	public GameObject ConfirmButtons;
	private Text GameVersionText;

	private void Start ()
	{
		GameVersionText = GameObject.Find ("GameVersionText").GetComponent<Text> ();
		this.GameVersionText.text = GlobalGameSettings.SharedInstance.game_version;
	}

	private void Update ()
	{

	}
		
	public void BackButtonPress ()
	{
		SceneManager.LoadScene ("MainMenu");
	}

	public void EraseProgress ()
	{
		SettingsButtons.SetActive (false);
		BlocksSet.SetActive (false);
		ConfirmButtons.SetActive (true);
	}

	public void YesButton ()
	{
		GlobalGameSettings.SharedInstance.ClearProgress ();
		SceneManager.LoadScene ("Settings");
	}

	public void NoButton ()
	{
		SettingsButtons.SetActive (true);
		BlocksSet.SetActive (true);
		ConfirmButtons.SetActive (false);
	}

}
