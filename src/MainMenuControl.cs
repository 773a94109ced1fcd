/*
 * Sets up the main menu. It derives the rank from the highest level reached and unlocks combo
 * bonuses by rank. A pending new rank or high score is animated by erasing the old text one
 * character at a time and then typing the new one. Start chooses the texts and colours and starts
 * each effect by setting its status to "backspace" or "new". Update advances each effect as a
 * small state machine on its own timer. The buttons switch scenes or cycle the game mode, which is
 * saved through GlobalGameSettings.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenuControl : MonoBehaviour
{
	[HideInInspector]
	public string high_score_status = "set";
	private string rank_status = "set";
	/// <summary>
	/// Indexed by rank, so it needs an entry for each rank reached.
	/// </summary>
	public List<Color> rank_colors = new List<Color> ();
	private Text high_score_text;
	private Text GameRank;
	private Text GameModes;
	private Text GameModesText;
	public Text DebugInfo;
	private SpriteRenderer RankStar;
	private float score_speed_timer;
	private float backspace_speed_timer;
	private string new_score;
	private string old_score;
	private int digit_count;
	private float rank_speed_timer;
	private float rank_backspace_timer;
	private int rank_digit_count;
	private string old_game_rank;
	private string new_game_rank;
	public AudioClip type_text;
	public AudioClip backspace_text;
	public AudioClip new_rank_star;
	private GameObject GameModesButton;
	private GameObject Settings;
	public GameObject overlay_plate_levels_white;
	public GameObject overlay_plate_white;

	void Start ()
	{
		// Shared settings are initialised before anything below reads them.
		GlobalGameSettings.SharedInstance.initVariables ();
		high_score_text = GameObject.Find ("TotalScore").GetComponent<Text> ();
		GameRank = GameObject.Find ("GameRank").GetComponent<Text> ();
		GameModesText = GameObject.Find ("GameModesText").GetComponent<Text> ();
		GameModes = GameObject.Find ("GameModes").GetComponent<Text> ();
		GameModesButton = GameObject.Find ("GameModesButton");
		Settings = GameObject.Find ("Settings");
		RankStar = GameObject.Find ("RankStar").GetComponent<SpriteRenderer> ();

		// Rank steps every ten levels. From level 60 the rank stays 5 until all levels are done,
		// then becomes 6. Ranks 2 to 5 each turn on one combo bonus, and every rank reached keeps
		// those below it: rank 3 has the first two, ranks 5 and 6 all four.
		if (GlobalGameSettings.SharedInstance.max_level < 10) {
			GlobalGameSettings.SharedInstance.current_rank = 0;
		} else if (GlobalGameSettings.SharedInstance.max_level < 20) {
			GlobalGameSettings.SharedInstance.current_rank = 1;
		} else if (GlobalGameSettings.SharedInstance.max_level < 30) {
			GlobalGameSettings.SharedInstance.current_rank = 2;
		} else if (GlobalGameSettings.SharedInstance.max_level < 40) {
			GlobalGameSettings.SharedInstance.current_rank = 3;
		} else if (GlobalGameSettings.SharedInstance.max_level < 50) {
			GlobalGameSettings.SharedInstance.current_rank = 4;
		} else if (GlobalGameSettings.SharedInstance.max_level < 60 || GlobalGameSettings.SharedInstance.game_levels_done != 1) {
			GlobalGameSettings.SharedInstance.current_rank = 5;
		} else if (GlobalGameSettings.SharedInstance.game_levels_done == 1) {
			GlobalGameSettings.SharedInstance.current_rank = 6;
		}
		for (int i = 0; i < 4 && i < GlobalGameSettings.SharedInstance.current_rank - 1; i++) {
			GlobalGameSettings.SharedInstance.combo_bonuses [i] = 1;
		}

		// Rank 0 has no predecessor, so the old and new texts are the same entry.
		if (GlobalGameSettings.SharedInstance.current_rank > 0) {
			if (GlobalGameSettings.SharedInstance.gameLanguage == 0) {
				old_game_rank = GlobalGameSettings.SharedInstance.game_ranks_eng [GlobalGameSettings.SharedInstance.current_rank - 1];
				new_game_rank = GlobalGameSettings.SharedInstance.game_ranks_eng [GlobalGameSettings.SharedInstance.current_rank];
			}
			if (GlobalGameSettings.SharedInstance.gameLanguage == 1) {
				old_game_rank = GlobalGameSettings.SharedInstance.game_ranks_rus [GlobalGameSettings.SharedInstance.current_rank - 1];
				new_game_rank = GlobalGameSettings.SharedInstance.game_ranks_rus [GlobalGameSettings.SharedInstance.current_rank];
			}
			if (GlobalGameSettings.SharedInstance.gameLanguage == 2) {
				old_game_rank = GlobalGameSettings.SharedInstance.game_ranks_chin [GlobalGameSettings.SharedInstance.current_rank - 1];
				new_game_rank = GlobalGameSettings.SharedInstance.game_ranks_chin [GlobalGameSettings.SharedInstance.current_rank];
			}
		} else {
			if (GlobalGameSettings.SharedInstance.gameLanguage == 0) {
				old_game_rank = GlobalGameSettings.SharedInstance.game_ranks_eng [GlobalGameSettings.SharedInstance.current_rank];
				new_game_rank = GlobalGameSettings.SharedInstance.game_ranks_eng [GlobalGameSettings.SharedInstance.current_rank];
			}
			if (GlobalGameSettings.SharedInstance.gameLanguage == 1) {
				old_game_rank = GlobalGameSettings.SharedInstance.game_ranks_rus [GlobalGameSettings.SharedInstance.current_rank];
				new_game_rank = GlobalGameSettings.SharedInstance.game_ranks_rus [GlobalGameSettings.SharedInstance.current_rank];
			}
			if (GlobalGameSettings.SharedInstance.gameLanguage == 2) {
				old_game_rank = GlobalGameSettings.SharedInstance.game_ranks_chin [GlobalGameSettings.SharedInstance.current_rank];
				new_game_rank = GlobalGameSettings.SharedInstance.game_ranks_chin [GlobalGameSettings.SharedInstance.current_rank];
			}
		}

		// A pending new rank shows the old name in the old colour. It is then erased in 0.1 s
		// steps.
		if (GlobalGameSettings.SharedInstance.get_new_rank == 1) {
			rank_speed_timer = 0.4f;
			rank_backspace_timer = 0.1f;
			rank_status = "backspace";
			GameRank.text = this.old_game_rank;
			this.rank_digit_count = old_game_rank.Length;
			GameRank.color = new Color (rank_colors [GlobalGameSettings.SharedInstance.current_rank - 1].r, rank_colors [GlobalGameSettings.SharedInstance.current_rank - 1].g, rank_colors [GlobalGameSettings.SharedInstance.current_rank - 1].b);
			RankStar.color = GameRank.color;
		} else {
			GameRank.text = this.new_game_rank;
			GameRank.color = new Color (rank_colors [GlobalGameSettings.SharedInstance.current_rank].r, rank_colors [GlobalGameSettings.SharedInstance.current_rank].g, rank_colors [GlobalGameSettings.SharedInstance.current_rank].b);
			RankStar.color = GameRank.color;
		}

		// The new best is saved at once, while the animation only replays it. Example: an old best
		// of 950 and a new one of 1200 show "950", "95", "9" and "" while erasing, then "1", "12",
		// "120" and "1 200" while typing. An old best of "0" skips erasing.
		if (GlobalGameSettings.SharedInstance.level_score > GlobalGameSettings.SharedInstance.prev_high_score) {
			old_score = GlobalGameSettings.SharedInstance.prev_high_score.ToString ();
			GlobalGameSettings.SharedInstance.prev_high_score = GlobalGameSettings.SharedInstance.level_score;
			new_score = GlobalGameSettings.SharedInstance.prev_high_score.ToString ();
			GlobalGameSettings.SharedInstance.SavePrevHighScore ();
			score_speed_timer = 0.5f;
			backspace_speed_timer = 0.1f;
			if (old_score == "0") {
				high_score_status = "new";
				digit_count = 1;
			} else {
				high_score_status = "backspace";
				digit_count = old_score.Length;
			}
		} else {
			high_score_text.text = GlobalGameSettings.SharedInstance.prev_high_score.ToString ();
		}

		RefreshGameModeButton ();
		GameObject.Find ("next_level").GetComponent<LevelButtonScript> ().RefreshButton ();
		Time.timeScale = 1f;
		AudioListener.volume = 1f;

		// A first-time player at level 1 gets no mode button, and Settings is moved to (0,-30) in
		// its place.
		if (GlobalGameSettings.SharedInstance.current_level == 1 && GlobalGameSettings.SharedInstance.max_level == 1) {
			GameModes.text = "";
			GameModesButton.SetActive (false);
			Settings.transform.localPosition = new Vector3 (0, -30, 0);
		} else {
			if (GlobalGameSettings.SharedInstance.gameLanguage == 0) {
				GameModes.text = "Game mode";
			}
			if (GlobalGameSettings.SharedInstance.gameLanguage == 1) {
				GameModes.text = "Режим игры";
			}
			if (GlobalGameSettings.SharedInstance.gameLanguage == 2) {
				GameModes.text = "游戏模式";
			}
		}
		GlobalGameSettings.SharedInstance.showBanner ();
	}

	void Update ()
	{
		// Rank and score effects each keep their own digit count and timers, so both can run at
		// the same time.
		if (this.rank_status == "backspace") {
			rank_backspace_timer -= Time.deltaTime;
			if (rank_backspace_timer <= 0) {
				this.rank_backspace_timer = 0.1f;
				GetComponent<AudioSource> ().PlayOneShot (this.backspace_text);

				// Shows rank_digit_count characters, then shrinks; it reaches an empty string
				// before switching to typing the new rank.
				this.GameRank.text = this.old_game_rank.Substring (0, this.rank_digit_count);
				this.rank_digit_count--;
				// Erasing ends one tick after the text is empty; typing then starts from one
				// character after 0.5 s.
				if (this.rank_digit_count < 0) {
					this.rank_status = "new";
					this.rank_digit_count = 1;
					this.rank_speed_timer = 0.5f;
					this.GameRank.color = new Color (rank_colors [GlobalGameSettings.SharedInstance.current_rank].r, rank_colors [GlobalGameSettings.SharedInstance.current_rank].g, rank_colors [GlobalGameSettings.SharedInstance.current_rank].b);
				}
			}
		}
		// Each 0.4 s tick shows one more character, so a five-letter name ends when the count
		// reaches 6. Clearing and saving get_new_rank there makes the effect play only once.
		if (this.rank_status == "new") {
			rank_speed_timer -= Time.deltaTime;
			if (rank_speed_timer <= 0) {
				rank_speed_timer = 0.4f;
				GetComponent<AudioSource> ().PlayOneShot (type_text);

				this.GameRank.text = new_game_rank.Substring (0, rank_digit_count);
				this.rank_digit_count++;
				if (this.rank_digit_count > new_game_rank.Length) {
					this.rank_status = "rank_set";
					GlobalGameSettings.SharedInstance.get_new_rank = 0;
					GlobalGameSettings.SharedInstance.SaveGetNewRank ();
					GetComponent<AudioSource> ().PlayOneShot (new_rank_star);
					RankStar.color = GameRank.color;
				}
			}
		}

		if (this.high_score_status == "backspace") {
			backspace_speed_timer -= Time.deltaTime;
			if (backspace_speed_timer <= 0) {
				this.backspace_speed_timer = 0.1f;
				GetComponent<AudioSource> ().PlayOneShot (this.backspace_text);

				this.high_score_text.text = old_score.Substring (0, this.digit_count);
				this.digit_count--;
				if (this.digit_count < 0) {
					this.high_score_status = "new";
					this.digit_count = 1;
					this.score_speed_timer = 0.5f;
				}
			}
		}

		// Each prefix is parsed and grouped, so "1234" shows as "1 234".
		if (this.high_score_status == "new") {
			score_speed_timer -= Time.deltaTime;
			if (score_speed_timer <= 0) {
				score_speed_timer = 0.5f;
				GetComponent<AudioSource> ().PlayOneShot (type_text);

				this.high_score_text.text = GetSeparateNumber (int.Parse (new_score.Substring (0, digit_count)));
				this.digit_count++;
				if (this.digit_count > new_score.Length) {
					this.high_score_status = "score_set";
				}
			}
		}
	}

	public void PlayButtonPress ()
	{
		// Mode 1 opens the tutorial only at level 1, mode 2 opens the endless mode, and any other
		// mode does nothing.
		if (GlobalGameSettings.SharedInstance.game_mode == 1) {
			if (GlobalGameSettings.SharedInstance.current_level == 1) {
				SceneManager.LoadScene ("Tutorial");
			} else {
				SceneManager.LoadScene ("LevelMode");
			}
		}
		if (GlobalGameSettings.SharedInstance.game_mode == 2) {
			SceneManager.LoadScene ("InfinityMode");
		}
	}

	public void GameModeButtonPress ()
	{
		// Cycles the mode 1 → 2 → 1, and any value above 2 returns to 1.
		GlobalGameSettings.SharedInstance.game_mode++;
		if (GlobalGameSettings.SharedInstance.game_mode > 2) {
			GlobalGameSettings.SharedInstance.game_mode = 1;
		}
		GlobalGameSettings.SharedInstance.SaveGameMode ();
		RefreshGameModeButton ();
	}

	public void SettingsButtonPress ()
	{
		SceneManager.LoadScene ("Settings");
	}

	/// <summary>
	/// Inserts a space between thousands groups: 987 stays "987", 12345 becomes "12 345" and
	/// 1234567 becomes "1 234 567".
	/// </summary>
	private string GetSeparateNumber (int number)
	{
		string tempScore = "";
		string resultScore = number.ToString ();
		if (number < 1000) {
			tempScore = resultScore;
		} else if (number < 1000000) {
			tempScore = resultScore.Substring (0, resultScore.Length - 3) + " " + resultScore.Substring (resultScore.Length - 3, 3);
		} else {
			tempScore = resultScore.Substring (0, resultScore.Length - 6) + " " + resultScore.Substring (resultScore.Length - 6, 3) + " " + resultScore.Substring (resultScore.Length - 3, 3);
		}
		return tempScore;
	}

	/// <summary>
	/// For modes 1 and 2, shows the mode name and activates exactly one of the two overlays.
	/// </summary>
	private void RefreshGameModeButton ()
	{
		if (GlobalGameSettings.SharedInstance.game_mode == 1) {
			if (GlobalGameSettings.SharedInstance.gameLanguage == 0) {
				GameModesText.text = "levels";
			}
			if (GlobalGameSettings.SharedInstance.gameLanguage == 1) {
				GameModesText.text = "уровни";
			}
			if (GlobalGameSettings.SharedInstance.gameLanguage == 2) {
				GameModesText.text = "关卡模式";
			}
			overlay_plate_levels_white.SetActive (true);
			overlay_plate_white.SetActive (false);
		}
		if (GlobalGameSettings.SharedInstance.game_mode == 2) {
			if (GlobalGameSettings.SharedInstance.gameLanguage == 0) {
				GameModesText.text = "infinite";
			}
			if (GlobalGameSettings.SharedInstance.gameLanguage == 1) {
				GameModesText.text = "бесконечный";
			}
			if (GlobalGameSettings.SharedInstance.gameLanguage == 2) {
				GameModesText.text = "无尽模式";
			}
			overlay_plate_levels_white.SetActive (false);
			overlay_plate_white.SetActive (true);
		}
	}
}
