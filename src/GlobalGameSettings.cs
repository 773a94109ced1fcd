/*
 * Holds the game's shared settings, progress and per-round state in one lazily created instance
 * reached through SharedInstance, and stores the progress fields in PlayerPrefs as integers.
 * initVariables loads each saved value or, when its key is absent, writes the current field value
 * so the key exists from then on, and each Save* method writes one field back. Grid coordinates of
 * blocks to clear are collected with AddBlox, can be flagged through MarkBloxesForDestroy, and are
 * then destroyed and emptied by DestroyBlox. Ad requests are forwarded to the ads wrapper, which
 * is initialised once per instance.
 */
using System.Collections.Generic;
using com.brirevio.ad;
using UnityEngine;

public class GlobalGameSettings
{
	public string game_version = "1.0.7_22102019_ch";
    
	public bool gsound = true;
	public bool gmusic = true;
    /// <summary>
    /// Used as an index into the per-language text and compared with 0, 1 and 2 by the UI scripts,
    /// so with the default 2 the Chinese strings are shown.
    /// </summary>
    public int gameLanguage = 2; // 0 - eng, 1 - rus, 2 - chin

	public bool game_paused = true;
    public int game_mode = 1;
    public int current_triblox_elements = 3;
    public int current_grid_width = 1;
    public float current_triblox_speed = 0.03f;

	public int current_set = 1; // 1 - veg, 2 - fruits
    public int max_set = 2;
    public bool bonus_for_video = false;
    public string[] blocks_set_names_eng =  { "- vegetables -", "- fruits -"};
    public string[] blocks_set_names_rus =  { "- овощи -", "- фрукты -"};
    public string[] blocks_set_names_chin = { "- 蔬菜 -", "- 水果 -" };

	public int current_level = 1;
    public int max_level = 1;
    public int level_score = 0;
    public int prev_high_score = 0;
    public int high_score = 0;
    public int game_levels_done = 0;
    public int get_new_rank = 0;

    /// <summary>
    /// Each language array has seven ranks in the same order, so one rank index selects the
    /// matching name in any language.
    /// </summary>
    public string[] game_ranks_eng =  { "novice", "amateur", "master", "professional", "expert", "superb", "king of blocks" };
    public string[] game_ranks_rus =  { "новичок", "любитель", "мастер", "профессионал", "эксперт", "превосходный", "король блоков" };
    public string[] game_ranks_chin = { "新手", "简单", "大师", "专业", "专家", "超凡", "消除大王" };
    public int current_rank = 0;

    public int[] task_figure_id = { 
       2, 3, 4, 30,
       1, 31, 32,
       25, 26,
       38, 39, 41,
       58, 42,
       40, 43,
       59, 44,
       56, 50, 5,
       57, 6, 21,
       7, 23,
       8, 24,
       9, 27,
       10, 28,
       29, 17, 14,
       52, 18, 15,
       53, 37, 13,
       19, 11,
       45, 12, 20,
       16, 47,
       33, 46,
       54, 48,
       34, 49,
       35, 55,
       36, 22,
       51, 60 };

    /// <summary>
    /// Goes up by one on every DestroyBlox call, even when the list is empty, and nothing in this
    /// class resets it.
    /// </summary>
    public int combo_multiply = 0;
    public int[] combo_bonuses = new int[4];

    /// <summary>
    /// Keeps repeated initVariables calls, including the one made by ClearProgress, from
    /// initialising the ads wrapper more than once.
    /// </summary>
    private bool ads_init = false;
    public bool reward_video_ok = false;
    /// <summary>
    /// Created on first access and never replaced, so every script reads and writes the same fields
    /// for the life of the app.
    /// </summary>
    private static GlobalGameSettings instance = null;

    public static GlobalGameSettings SharedInstance
    {
        get
        {
            if (instance == null)
            {
                instance = new GlobalGameSettings();
            }

            return instance;
        }
    }

    /// <summary>
    /// Duplicates are not filtered, so a coordinate added twice is destroyed twice and counted
    /// twice.
    /// </summary>
    List<Vector2Int> blox_for_destroy = new List<Vector2Int>();

    /// <summary>
    /// Looks up each cell by the name grid_element_x_y, so (2,5) finds grid_element_2_5. It returns
    /// the number of list entries handled, not distinct cells: three added coordinates give 3.
    /// </summary>
    public int DestroyBlox()
    {
        int out_blox_count = 0;

        combo_multiply++;
        for (int i = 0; i < blox_for_destroy.Count; i++)
        {
            GameObject.Find("grid_element_" + blox_for_destroy[i].x + "_" + blox_for_destroy[i].y).GetComponent<GridElementScript>().DestroyBlox();
            out_blox_count++;
        }

        // Emptying the list here makes the next batch start fresh.
        blox_for_destroy.Clear();
        return out_blox_count;
    }

    public void AddBlox(Vector2Int blox_coor)
    {
        blox_for_destroy.Add(blox_coor);
    }

    /// <summary>
    /// Only flags the blocks and keeps the list, so DestroyBlox can still be called afterwards on
    /// the same coordinates.
    /// </summary>
    public void MarkBloxesForDestroy()
    {
        for (int i = 0; i < blox_for_destroy.Count; i++)
        {
            GameObject.Find("grid_element_" + blox_for_destroy[i].x + "_" + blox_for_destroy[i].y).GetComponent<GridElementScript>().MarkBloxForDestroy();
            
        }
    }

    /// <summary>
    /// Handles eight keys the same way, reading a key when it exists and otherwise saving the
    /// field's current value, so after the first run every key is present.
    /// </summary>
    public void initVariables()
    {
        if (PlayerPrefs.HasKey("tblox_google_game_mode"))
        {
            game_mode = getParam("tblox_google_game_mode");
        }
        else
        {
            SaveParam("tblox_google_game_mode", game_mode);
        }

        if (PlayerPrefs.HasKey("tblox_google_prev_high_score"))
        {
            prev_high_score = getParam("tblox_google_prev_high_score");
        }
        else
        {
            SaveParam("tblox_google_prev_high_score", prev_high_score);
        }

        if (PlayerPrefs.HasKey("tblox_google_high_score"))
        {
            high_score = getParam("tblox_google_high_score");
        }
        else
        {
            SaveParam("tblox_google_high_score", high_score);
        }

        if (PlayerPrefs.HasKey("tblox_google_current_set"))
        {
            current_set = getParam("tblox_google_current_set");
        }
        else
        {
            SaveParam("tblox_google_current_set", current_set);
        }


        if (PlayerPrefs.HasKey("tblox_google_current_level"))
        {
            current_level = getParam("tblox_google_current_level");
        }
        else
        {
            SaveParam("tblox_google_current_level", current_level);
        }

        if (PlayerPrefs.HasKey("tblox_google_max_level"))
        {
            max_level = getParam("tblox_google_max_level");
        }
        else
        {
            SaveParam("tblox_google_max_level", max_level);
        }

        if (PlayerPrefs.HasKey("tblox_google_get_new_rank"))
        {
            get_new_rank = getParam("tblox_google_get_new_rank");
        }
        else
        {
            SaveParam("tblox_google_get_new_rank", get_new_rank);
        }

        if (PlayerPrefs.HasKey("tblox_google_game_levels_done"))
        {
            game_levels_done = getParam("tblox_google_game_levels_done");
        }
        else
        {
            SaveParam("tblox_google_game_levels_done", game_levels_done);
        }
        if (!ads_init)
        {
            BrireVioAds.getInstance().setlistener();
            BrireVioAds.getInstance().init();//开始初始化
            ads_init = true;
        }
    }

    public void RewardVideo()
    {
        BrireVioAds.getInstance().videoAds();
    }

    public void showBanner()
    {
        BrireVioAds.getInstance().BannerAds();
    }

    public void InsVideo()
    {
        BrireVioAds.getInstance().interstitialAds();
    }
    

    /// <summary>
    /// DeleteAll removes every PlayerPrefs key, not only the ones listed here. The fields are reset
    /// before initVariables, so it finds no keys and saves these defaults back instead of reading.
    /// Sound, music, language and current_rank are left as they are.
    /// </summary>
    public void ClearProgress()
    {
        PlayerPrefs.DeleteAll();
        game_mode = 1;
        prev_high_score = 0;
        high_score = 0;
        level_score = 0;
        current_set = 1;
        current_level = 1;
        max_level = 1;
        get_new_rank = 0;
        game_levels_done = 0;
        initVariables();
    }

    public void SaveGameMode()
    {
        SaveParam("tblox_google_game_mode", game_mode);
    }

    public void SaveHighScore()
    {
        SaveParam("tblox_google_high_score", high_score);
    }

    public void SavePrevHighScore()
    {
        SaveParam("tblox_google_prev_high_score", prev_high_score);
    }

    public void SaveBloxSet()
    {
        SaveParam("tblox_google_current_set", current_set);
    }

    public void SaveCurrentLevel()
    {
        SaveParam("tblox_google_current_level", current_level);
    }

    public void SaveMaxLevel()
    {
        SaveParam("tblox_google_max_level", max_level);
    }

    public void SaveGetNewRank()
    {
        SaveParam("tblox_google_get_new_rank", get_new_rank);
    }

    public void SaveLevelsDone()
    {
        SaveParam("tblox_google_game_levels_done", game_levels_done);
    }



    /// <summary>
    /// Calls Save after each SetInt, so every Save* method writes to disk right away.
    /// </summary>
    private void SaveParam(string paramName, int paramValue)
    {
        PlayerPrefs.SetInt(paramName, paramValue);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Returns 0 for a missing key. initVariables only calls it after HasKey has succeeded.
    /// </summary>
    private int getParam(string paramName)
    {
        if (PlayerPrefs.HasKey(paramName))
        {
            return PlayerPrefs.GetInt(paramName);
        }
        else
        {
            return 0;
        }
    }
}
