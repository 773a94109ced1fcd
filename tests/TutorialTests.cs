/*
 * Drives the tutorial scene with the Play helpers: each test calls Fresh(), presses Play, sends
 * scripted command strings through Run, and polls with WaitFor until a tip index, on-screen text
 * or grid cell changes. The tutorial script and the falling piece are found by the scene names
 * "GameControl" and "CurrentTriblox". One test walks all four tips through to the level; the
 * others check that each tip unlocks its control, that cells track their blocks, and that the
 * top-edge warning appears.
 */
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;
using static Play;

public class TutorialTests
{
    /// <summary>
    /// Looked up on every access rather than cached, so it still resolves after a scene load.
    /// </summary>
    static GameTutorialScript Tutorial
    {
        get { return Find<GameTutorialScript>("GameControl"); }
    }

    /// <summary>
    /// Unity's bool conversion makes a missing or destroyed piece false, which the loops use
    /// through !Piece.
    /// </summary>
    static GameObject Piece
    {
        get { return GameObject.Find("CurrentTriblox"); }
    }

    [Fact]
    public void Four_tips_then_well_done_and_a_tap_goes_on_to_the_level()
    {
        Fresh();
        Run("button Play", "wait 1");
        Assert.Equal("Tutorial", SceneName);
        Assert.Equal(1, Tutorial.current_game_tip);
        Assert.Equal(4f, Piece.transform.position.y, 1);
        Run("drag 0 2 9.6 2");
        Assert.Equal(4.8f, Piece.transform.position.x, 2);
        Assert.Equal("", Text("TutorialText"));
        Assert.True(WaitFor(() => Tutorial.current_game_tip == 2));
        // A copy is kept so it can be compared after the click.
        int[] before = (int[])Elements(Piece).Clone();
        Run("click 0 0");
        // A click rotates the three elements: [a, b, c] becomes [c, a, b].
        Assert.Equal(new[] { before[2], before[0], before[1] }, Elements(Piece));
        Run("drag 0 2 7.2 2");
        Assert.True(WaitFor(() => Tutorial.current_game_tip == 3));
        Run("drag 0 2 7.2 2", "swipe");
        Assert.True(WaitFor(() => Tutorial.current_game_tip == 4));
        Assert.Contains("以任何方向组合三个或更多相同的方块", Run("show"));
        int picture = Elements(Piece)[2];
        int column = 1;
        // Runs at most 30 pieces and stops after the chosen picture has been placed in columns 1,
        // 2 and 3, or once the well-done text shows.
        for (int n = 0; n < 30 && column < 4 && Text("TutorialText") != "干得不错！"; n++)
        {
            Assert.True(WaitFor(() => Piece && Piece.transform.position.y < 9.9f || Text("TutorialText") == "干得不错！"));
            if (!Piece)
            {
                break;
            }
            if (System.Array.IndexOf(Elements(Piece), picture) >= 0)
            {
                Place(picture, column++);
            }
            else
            {
                // Pieces without the picture go alternately into column 6 or 7 (n % 2), out of the
                // way.
                Place(-1, 6 + n % 2);
            }
            WaitFor(() => !Piece);
        }
        Assert.True(WaitFor(() => Text("TutorialText") == "干得不错！"));
        Assert.NotNull(GameObject.Find("TutorialNoticeText"));
        Run("click 0 0", "wait 0.1");
        Assert.Equal("LevelMode", SceneName);
    }

    [Fact]
    public void Each_tip_unlocks_its_control()
    {
        Fresh();
        Run("button Play", "wait 1");
        int[] before = (int[])Elements(Piece).Clone();
        // Before tip 2, neither a click nor a swipe changes the piece's elements or its height.
        Run("click 0 0", "swipe");
        Assert.Equal(before, Elements(Piece));
        Assert.Equal(4f, Piece.transform.position.y, 1);
        Assert.True(WaitFor(() => Tutorial.current_game_tip == 2));
        Run("swipe");
        Assert.Equal(4f, Piece.transform.position.y, 1);
        Run("click 0 0");
        Assert.True(WaitFor(() => Tutorial.current_game_tip == 3));
        Run("swipe");
        // After tip 3, a swipe must fill cell (4, 3) within 0.5 seconds. A value of -1 means an
        // empty cell.
        Assert.True(WaitFor(() => Cell(4, 3) > -1, 0.5f));
    }

    [Fact]
    public void Cells_know_their_blocks_and_forget_them_when_they_go()
    {
        Fresh();
        Run("button Play", "wait 0.1");
        BloxBehaviour lower = Blocks.Drop(2, 11, 3);
        Blocks.Drop(2, 9, 4);
        Run("wait 1");
        // The block at row 9 has fallen onto the one at row 11, so it now sits at row 10.
        Assert.Equal((3, 4), (Cell(2, 11), Cell(2, 10)));
        Object.Destroy(lower.gameObject);
        Run("wait 1");
        // Once the lower block is gone, the upper block falls to row 11 and row 10 reads -1.
        Assert.Equal((4, -1), (Cell(2, 11), Cell(2, 10)));
    }

    [Fact]
    public void A_stack_that_reaches_the_top_shows_the_warning()
    {
        Fresh();
        Run("button Play", "wait 1", "click 0 0");
        Assert.True(WaitFor(() => Tutorial.current_game_tip == 2));
        Run("click 0 0");
        Assert.True(WaitFor(() => Tutorial.current_game_tip == 3));
        Run("swipe");
        Assert.True(WaitFor(() => Tutorial.current_game_tip == 4));
        for (int n = 0; n < 2; n++)
        {
            Run("swipe");
            Assert.True(WaitFor(() => Piece && Piece.transform.position.y < 9.9f));
        }
        Assert.True(WaitFor(() => Text("TutorialText") == "如果方块超出最上面的边线，当前关卡将会失败"));
    }
}
