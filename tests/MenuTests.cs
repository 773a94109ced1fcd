/*
 * Checks the main menu and settings scenes: the rank and best score typed or counted in, the
 * animations, the mode and level choices, where Play leads, the rank panel, block sets, erasing,
 * and progress that outlives a restart. Restart reads the same PlayerPrefs file again, and Saved
 * reads what the game wrote there.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;
using static Play;

public class MenuTests
{
    [Fact]
    public void Menu_types_on_a_new_rank_and_a_better_score_and_shows_the_version_and_banner()
    {
        string banner = Output(() => Fresh("tblox_google_max_level=12 tblox_google_current_level=12 tblox_google_get_new_rank=1"));
        Assert.Contains("[ads] banner shown", banner);
        Assert.Equal((1, "新手"), (Settings.current_rank, Text("GameRank")));
        Assert.Contains("label: 1.0.7_22102019_ch", Run("show"));
        Assert.Contains("text PlayText: 开始", Run("show"));
        // With the new-rank flag set, the menu shows the old rank, blanks it, then types in the
        // new one and clears the flag.
        Assert.True(WaitFor(() => Text("GameRank") == "", 1));
        Assert.True(WaitFor(() => Text("GameRank") == "简单", 3));
        Assert.Equal(0, Saved()["tblox_google_get_new_rank"]);
        // The Settings and Back round trip reloads the menu after the level score is set. The
        // score then counts from the previous best of 7 up through 12 to 1 234, grouped by
        // thousands, and 1234 is saved as the new previous best.
        Fresh("tblox_google_max_level=12 tblox_google_current_level=12 tblox_google_get_new_rank=1 tblox_google_prev_high_score=7");
        Settings.level_score = 1234;
        Run("button Settings", "button Back", "wait 0.02");
        Assert.True(WaitFor(() => Text("TotalScore") == "7", 1));
        Assert.True(WaitFor(() => Text("TotalScore") == "12", 3));
        Assert.True(WaitFor(() => Text("TotalScore") == "1 234", 3));
        Assert.Equal(1234, Saved()["tblox_google_prev_high_score"]);
        Assert.True(WaitFor(() => Text("GameRank") == "简单", 3));
    }

    [Fact]
    public void Rank_follows_the_furthest_level_and_stays_superb_at_60_until_all_levels_are_done()
    {
        Fresh("tblox_google_max_level=35");
        // A furthest level of 35 gives the first two combo bonuses. Level 60 gives rank 5, and
        // with all levels done the top rank text and all four bonuses follow.
        Assert.Equal(new[] { 1, 1, 0, 0 }, Settings.combo_bonuses);
        Fresh("tblox_google_max_level=60");
        Assert.Equal(5, Settings.current_rank);
        Settings.game_levels_done = 1;
        Settings.SaveLevelsDone();
        Restart();
        Assert.Equal("消除大王", Text("GameRank"));
        Assert.Equal(new[] { 1, 1, 1, 1 }, Settings.combo_bonuses);
        Fresh("tblox_google_max_level=9");
        Assert.Equal("新手", Text("GameRank"));
    }

    [Fact]
    public void Moving_things_pulse_hop_and_burst()
    {
        Fresh();
        Transform glow = GameObject.Find("PlayGlow").transform;
        Transform idle = GameObject.Find("IdleBlox").transform;
        float rest = idle.position.y;
        float left = GameObject.Find("BloxCrack1").transform.position.x;
        float right = GameObject.Find("BloxCrack2").transform.position.x;
        Run("wait 0.2");
        // Within 0.2 seconds the glow grows past 0.75 and each crack moves more than 0.1 outward.
        // The idle block then hops at least 0.3 up and settles back with no vertical speed.
        Assert.True(glow.localScale.x > 0.75f);
        Assert.True(GameObject.Find("BloxCrack1").transform.position.x < left - 0.1f);
        Assert.True(GameObject.Find("BloxCrack2").transform.position.x > right + 0.1f);
        Assert.True(WaitFor(() => idle.position.y > rest + 0.3f, 7));
        Assert.True(WaitFor(() => Math.Abs(idle.position.y - rest) < 0.01f && idle.GetComponent<Rigidbody2D>().velocity.y == 0, 3));
    }

    [Fact]
    public void Game_mode_is_hidden_on_a_first_launch_and_cycles_and_is_saved_later()
    {
        Fresh();
        // A first launch hides the mode button and puts Settings at y -30. Once level 3 is saved,
        // the button shows, and each tap swaps between modes 1 and 2 and saves the choice.
        Assert.Null(GameObject.Find("GameModesButton"));
        Assert.Equal(-30, GameObject.Find("Settings").transform.localPosition.y);
        Fresh("tblox_google_max_level=3");
        Assert.Equal("关卡模式", Text("GameModesText"));
        Run("button GameModesButton");
        Assert.Equal(("无尽模式", 2), (Text("GameModesText"), Saved()["tblox_google_game_mode"]));
        Assert.True(GameObject.Find("overlay_plate_white") && !GameObject.Find("overlay_plate_levels_white"));
        Run("button GameModesButton");
        Assert.Equal(("关卡模式", 1), (Text("GameModesText"), Saved()["tblox_google_game_mode"]));
    }

    [Fact]
    public void Level_arrows_move_within_one_and_the_furthest_level()
    {
        Fresh("tblox_google_max_level=3 tblox_google_current_level=2");
        SpriteRenderer next = Find<SpriteRenderer>("next_level");
        SpriteRenderer prev = Find<SpriteRenderer>("prev_level");
        // The arrows at x 2.4 and -2.4 step the level. Two steps up from 2 stop at the furthest
        // level, 3, and dim the next arrow to 0.2; three steps down stop at 1.
        Run("click 2.4 -2", "click 2.4 -2");
        Assert.Equal(("关卡 \n3", 3, 0.2f), (Text("GameLevel"), Saved()["tblox_google_current_level"], next.color.a));
        Run("click -2.4 -2", "click -2.4 -2", "click -2.4 -2");
        Assert.Equal(("关卡 \n1", 1, 0.2f, 1f), (Text("GameLevel"), Saved()["tblox_google_current_level"], prev.color.a, next.color.a));
    }

    [Fact]
    public void Play_goes_to_the_tutorial_at_level_1_else_to_the_chosen_mode()
    {
        Fresh();
        Run("button Play");
        Assert.Equal("Tutorial", SceneName);
        Fresh("tblox_google_max_level=4 tblox_google_current_level=4");
        Run("button Play");
        Assert.Equal("LevelMode", SceneName);
        Fresh("tblox_google_max_level=4 tblox_google_game_mode=2");
        Run("button Play");
        Assert.Equal("InfinityMode", SceneName);
    }

    [Fact]
    public void Rank_panel_shows_level_rank_and_best_score_and_space_goes_to_the_next_level()
    {
        Fresh("tblox_google_current_level=29 tblox_google_max_level=29 tblox_google_high_score=1000");
        Assert.Equal(("current level \n[ 29 ]", "current rank \n- novice level 3 -", "high score \n- 1 000 -"), (Text("CurrentLevelText"), Text("CurrentRankText"), Text("CurrentHighScore")));
        // Space moves the current level from 29 to 30, past the saved 29, but a second press
        // leaves it at 30.
        Run("key space", "wait 0.1");
        Assert.Equal("current level \n[ 30 ]", Text("CurrentLevelText"));
        Run("key space", "wait 0.1");
        Assert.Equal("current level \n[ 30 ]", Text("CurrentLevelText"));
        // Scores are grouped by three digits with spaces, so 999 gets none.
        Fresh("tblox_google_high_score=1000000");
        Assert.Equal("high score \n- 1 000 000 -", Text("CurrentHighScore"));
        Fresh("tblox_google_high_score=999");
        Assert.Equal("high score \n- 999 -", Text("CurrentHighScore"));
    }

    [Fact]
    public void Settings_show_the_version_and_choose_the_block_set()
    {
        Fresh();
        Run("button Settings", "wait 0.1");
        Assert.Equal(("Settings", "1.0.7_22102019_ch"), (SceneName, Text("GameVersionText")));
        // The right arrow at 3.6, 2 picks set 2 and slides the list to x -12. Right and then left
        // returns to set 1 at x 0.
        Run("click 3.6 2", "wait 1");
        Assert.Equal(("方块图案 \n- 水果 -", 2, -12f), (Text("BlocksSet"), Saved()["tblox_google_current_set"], GameObject.Find("blocks_list").transform.position.x));
        Run("click 3.6 2", "click -3.6 2", "wait 1");
        Assert.Equal(("方块图案 \n- 蔬菜 -", 1, 0f), (Text("BlocksSet"), Saved()["tblox_google_current_set"], GameObject.Find("blocks_list").transform.position.x));
        Run("button Back", "wait 0.1");
        Assert.Equal("MainMenu", SceneName);
    }

    [Fact]
    public void Erase_asks_first_and_clears_progress_on_yes()
    {
        Fresh("tblox_google_max_level=8 tblox_google_current_level=5 tblox_google_current_set=2");
        Settings.level_score = 30;
        Run("button Settings", "button Erase");
        // Erase first shows a Yes/No dialog; No leaves the settings screen as it was.
        Assert.Contains("buttons: Yes No\n", Run("show"));
        Run("button No");
        Assert.NotNull(GameObject.Find("BlocksSet"));
        Run("button Erase", "button Yes", "wait 0.1");
        Assert.Equal(("Settings", "方块图案 \n- 蔬菜 -"), (SceneName, Text("BlocksSet")));
        // Yes resets the furthest level, the current level and the block set to 1 without leaving
        // Settings. Back in the menu, the score and the previous best are both 0.
        Assert.Equal((1, 1, 1), (Saved()["tblox_google_max_level"], Saved()["tblox_google_current_level"], Saved()["tblox_google_current_set"]));
        Run("button Back", "wait 2");
        Assert.Equal(("0", 0), (Text("TotalScore"), Saved()["tblox_google_prev_high_score"]));
    }

    [Fact]
    public void Progress_is_there_again_after_a_fresh_start()
    {
        Fresh("tblox_google_max_level=3");
        Assert.Equal((1, 0), (Saved()["tblox_google_current_level"], Saved()["tblox_google_high_score"]));
        Settings.current_level = 7;
        Settings.max_level = 9;
        Settings.high_score = 1234;
        Settings.current_set = 2;
        Settings.game_mode = 2;
        // The values are set in memory and written by the Save calls. Restart drops the settings
        // instance and reads the file anew, so what was saved comes back.
        Settings.SaveCurrentLevel();
        Settings.SaveMaxLevel();
        Settings.SaveHighScore();
        Settings.SaveBloxSet();
        Settings.SaveGameMode();
        Restart();
        Assert.Equal((7, 9, 1234, 2, 2), (Settings.current_level, Settings.max_level, Settings.high_score, Settings.current_set, Settings.game_mode));
        Assert.Contains("关卡  7", Run("show"));
    }
}
