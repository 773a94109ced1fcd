/*
 * Checks that play reaches the ad SDK, whose calls show up as "[ads] ..." lines on standard
 * output, captured with Output. Covered are a rewarded video after a failed level that grants a
 * bonus piece, an interstitial after a completed level, app pause and resume from any scene, and a
 * single SDK object. Level 2 is saved so that Play leads to LevelMode instead of the tutorial.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class AdsTests
{
    [Fact]
    public void A_failed_level_offers_the_video_whose_reward_is_a_piece_with_the_any_block()
    {
        Fresh("tblox_google_max_level=2 tblox_google_current_level=2");
        Assert.True(Settings.reward_video_ok);
        Run("button Play", "wait 0.1", "button GameButtonNext");
        // Every piece is swiped straight down as soon as it is inside the grid, so the pieces
        // stack until a heading appears, for at most eight pieces.
        for (int n = 0; n < 8 && Text("LevelName") == null; n++)
        {
            WaitFor(() => GameObject.Find("CurrentTriblox")?.transform.position.y < 9.9f || Text("LevelName") != null);
            Run("swipe");
            WaitFor(() => !GameObject.Find("CurrentTriblox") || Text("LevelName") != null);
        }
        Assert.Contains("[ads] rewarded video shown", Output(() => Run("button GameButtonAds", "wait 0.1")));
        Assert.Equal(("LevelMode", true), (SceneName, Settings.bonus_for_video));
        Assert.Null(GameObject.Find("AdsBonusButton"));
        Run("button GameButtonNext");
        Assert.Equal("奖励", Text("AdsBonusText"));
        // The point 1.5, 8.8 is the bonus button. The next piece it gives has the any block, 11,
        // in the middle, and a second tap must leave that piece unchanged.
        Run("click 1.5 8.8");
        int[] bonus = (int[])Elements(GameObject.Find("TribloxNext")).Clone();
        Assert.Equal(11, bonus[1]);
        Run("click 1.5 8.8");
        Assert.Equal(bonus, Elements(GameObject.Find("TribloxNext")));
        Assert.True(WaitFor(() => !GameObject.Find("AdsBonusButton"), 1));
        Assert.False(Settings.bonus_for_video);
    }

    [Fact]
    public void A_completed_level_asks_for_an_interstitial()
    {
        Fresh("tblox_google_max_level=2 tblox_google_current_level=2");
        Run("button Play", "wait 0.1", "button GameButtonNext");
        Find<GameControlScript>("GameControl").RefreshTotalFigureTask();
        Assert.Contains("[ads] interstitial shown", Output(() => Run("wait 2")));
    }

    [Fact]
    public void App_pause_and_resume_reach_the_sdk_from_any_scene()
    {
        Fresh();
        // Carriage returns are dropped so that the two expected lines compare equal whatever
        // newline style the output uses.
        Assert.Equal("[ads] paused\n[ads] resumed\n", Output(() => Run("app pause", "app resume")).Replace("\r", ""));
        Run("button Play", "wait 0.1");
        Assert.Contains("[ads] paused", Output(() => Run("app pause")));
    }

    [Fact]
    public void The_sdk_is_set_up_once()
    {
        Fresh();
        Settings.reward_video_ok = false;
        Run("button Settings", "button Back", "wait 0.1");
        Assert.Equal("MainMenu", SceneName);
        Assert.False(Settings.reward_video_ok);
        Assert.Single(Engine.objects, o => o.name == "SuperADSDK");
    }
}
