/*
 * Shows the current level, a rank label and the high score with grouped digits. Star sprites are
 * picked by level, with level 1 using element 0, so the list needs an entry for every level
 * reached. The Space key advances the level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class RankStarsScript : MonoBehaviour
{

	public List<Sprite> stars_1_100 = new List<Sprite> ();
	private Text CurrentLevelText;
	private Text CurrentRankText;
	private Text CurrentHighScoreText;
	private int current_level_number;
	private int high_score;

	void Start ()
	{
		high_score = GlobalGameSettings.SharedInstance.high_score;
		current_level_number = GlobalGameSettings.SharedInstance.current_level;
		CurrentLevelText = GameObject.Find ("CurrentLevelText").GetComponent<Text> ();
		CurrentRankText = GameObject.Find ("CurrentRankText").GetComponent<Text> ();
		CurrentHighScoreText = GameObject.Find ("CurrentHighScore").GetComponent<Text> ();
		GetComponent<SpriteRenderer> ().sprite = stars_1_100 [current_level_number - 1];
		CurrentLevelText.text = "current level \n[ " + current_level_number + " ]";
		// Labels exist only below level 40; at 40 and above, the text keeps whatever it already
		// held.
		if (current_level_number < 10) {
			CurrentRankText.text = "current rank \n- novice level 1 -";
		} else if (current_level_number < 20) {
			CurrentRankText.text = "current rank \n- novice level 2 -";
		} else if (current_level_number < 30) {
			CurrentRankText.text = "current rank \n- novice level 3 -";
		} else if (current_level_number < 40) {
			CurrentRankText.text = "current rank \n- amateur level 1 -";
		}
		// Grouped from 1000 and from 1000000 on, as the menu's GetSeparateNumber does: exactly
		// 1000 shows "1 000".
		if (high_score >= 1000000) {
			// Middle and last groups are padded by "000": 1005 shows "1 005", and 1234567 shows "1
			// 234 567".
			CurrentHighScoreText.text = "high score \n- " + (high_score / 1000000).ToString () + " " + (high_score / 1000 - (high_score / 1000000) * 1000).ToString ("000") + " " + (high_score - (high_score / 1000) * 1000).ToString ("000") + " -";
		} else if (high_score >= 1000) {
			CurrentHighScoreText.text = "high score \n- " + (high_score / 1000).ToString () + " " + (high_score - (high_score / 1000) * 1000).ToString ("000") + " -";
		} else {
			CurrentHighScoreText.text = "high score \n- " + high_score.ToString () + " -";
		}
	}

	void Update ()
	{
		// Space moves to the next level, capped at 30, and returns to the main menu; the level is
		// saved, since the menu reads it back from PlayerPrefs.
		if (Input.GetKeyDown (KeyCode.Space)) {
			if (GlobalGameSettings.SharedInstance.current_level < 30) {
				GlobalGameSettings.SharedInstance.current_level++;
				GlobalGameSettings.SharedInstance.SaveCurrentLevel ();
			}
			SceneManager.LoadScene ("MainMenu");
		}
	}
}
