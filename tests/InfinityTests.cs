/*
 * Checks endless mode: the narrow starting grid, a score counted up at 10 points per cleared
 * block, speed steps and chains, growth every 1000 points, pause and game over, and the remover
 * and arrow blocks. Pieces are played through Place and Spread, or blocks are laid with Lay, which
 * removes the falling piece and runs the grid check. Expected scores are often taken from the grid
 * itself: blocks placed minus digits left, times 10.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using static Play;

public class InfinityTests
{
    static GameControlInfinityScript Game
    {
        get { return Find<GameControlInfinityScript>("GameControl"); }
    }

    static void StartEndless()
    {
        // Max level 3 skips the tutorial, and game mode 2 makes Play open InfinityMode.
        Fresh("tblox_google_max_level=3 tblox_google_game_mode=2");
        Run("button Play", "wait 0.5");
        Assert.Equal("InfinityMode", SceneName);
    }

    /// <summary>
    /// Blocks laid on the grid in place of the falling piece, then the grid checked as after its
    /// landing.
    /// </summary>
    static void Lay(params (int x, int y, int picture)[] blocks)
    {
        Object.Destroy(GameObject.Find("CurrentTriblox"));
        foreach (var b in blocks)
        {
            Blocks.Drop(b.x, b.y, b.picture);
        }
        Run("wait 0.3");
        Game.PrepareForCheckGrid();
    }

    [Fact]
    public void Play_starts_in_the_middle_columns_and_lines_count_up_the_score()
    {
        StartEndless();
        // At the start only columns 3 to 5 are open; spaces stand for cells outside the grid.
        Assert.All(Blocks.Grid(), row => Assert.Equal("   ...   ", row));
        Assert.True(WaitFor(() => GameObject.Find("CurrentTriblox")));
        // A 12-unit drag is stopped at x 1.2, which is column 5, the rightmost open column.
        Run("drag 0 0 12 0");
        Assert.Equal(1.2f, GameObject.Find("CurrentTriblox").transform.position.x, 2);
        int picture = Elements(GameObject.Find("CurrentTriblox"))[2];
        // The bottom picture is placed at columns 5, 4 and 3 to aim for a line across the bottom
        // row. For example, 3 cleared out of 9 placed leaves 6 digits and a score of 30.
        for (int column = 5; column >= 3; column--)
        {
            Assert.True(WaitFor(() => GameObject.Find("CurrentTriblox")?.transform.position.y < 9.9f));
            Place(picture, column);
            WaitFor(() => !GameObject.Find("CurrentTriblox"));
        }
        Assert.True(WaitFor(() => Text("TotalScore") == "10", 5));
        Run("wait 5");
        int cleared = 9 - string.Concat(Blocks.Grid()).Count(char.IsDigit);
        Assert.Equal((cleared * 10).ToString(), Text("TotalScore"));
    }

    [Fact]
    public void A_piece_dropped_while_the_score_counts_up_adds_only_the_points_it_clears()
    {
        StartEndless();
        // Columns 3 to 5 and rows 4 to 11 are laid with one picture per row, cycling 0, 1, 2.
        // Every row is a line across, while no column or diagonal holds three alike, so 24 blocks
        // clear.
        Lay(Enumerable.Range(3, 3).SelectMany(x => Enumerable.Range(4, 8).Select(y => (x, y, y % 3))).ToArray());
        Assert.True(WaitFor(() => Text("TotalScore") != "0", 3));
        Assert.True(WaitFor(() => GameObject.Find("CurrentTriblox")?.transform.position.y < 9.9f, 1));
        Run("swipe", "wait 5");
        // The count of 27 is the 24 laid blocks plus the swiped piece's three. Spaces are stripped
        // because the score is grouped by thousands.
        int cleared = 27 - string.Concat(Blocks.Grid()).Count(char.IsDigit);
        Assert.Equal((cleared * 10).ToString(), Text("TotalScore").Replace(" ", ""));
    }

    /// <summary>
    /// Keeps the game going: each new piece is moved a column to the left or right in turn, until
    /// the condition holds.
    /// </summary>
    static bool Spread(System.Func<bool> condition)
    {
        for (int n = 0; n < 200 && !condition(); n++)
        {
            GameObject piece = GameObject.Find("CurrentTriblox");
            // Only a piece still in the centre column (x 0) and inside the grid is moved. It goes
            // left on even tries and right on odd ones, so the pieces do not pile up in one
            // column.
            if (piece && piece.transform.position.x == 0 && piece.transform.position.y < 9.9f)
            {
                Run(n % 2 == 0 ? "drag 0 0 -1.2 0" : "drag 0 0 1.2 0");
            }
            WaitFor(condition, 0.2f);
        }
        return condition();
    }

    [Fact]
    public void Speed_rises_every_25_seconds_and_a_chain_slows_it_and_multiplies()
    {
        StartEndless();
        Assert.True(Spread(() => Find<Image>("ProgressBar").fillAmount >= 0.5f));
        Assert.Equal("x1", Text("SpeedRateText"));
        Assert.True(Spread(() => Text("SpeedRateText") == "x2"));
        Run("wait 0.1");
        Assert.Equal(0.04f, Settings.current_triblox_speed, 3);
        Assert.True(Find<Image>("ProgressBar").fillAmount < 0.1f);
        string score = Text("TotalScore");
        // The three 3s in column 0, rows 9 to 11, clear first. The 4 above them then falls to row
        // 11 beside the two 4s for a second clear, which counts double: score + 30 + 60.
        Lay((0, 11, 3), (0, 10, 3), (0, 9, 3), (0, 8, 4), (1, 11, 4), (2, 11, 4));
        Assert.True(WaitFor(() => Text("SpeedRateText") == "x1", 10));
        Assert.Equal(0.03f, Settings.current_triblox_speed, 3);
        Assert.True(WaitFor(() => Text("TotalScore") == (int.Parse(score) + 3 * 10 + 3 * 10 * 2).ToString(), 15));
    }

    [Fact]
    public void Every_1000_points_brings_more_pictures_or_a_wider_grid_revealed_row_by_row()
    {
        StartEndless();
        for (int round = 1; round <= 4; round++)
        {
            // Nine columns by rows 6 to 11 are laid with rows alternating between pictures 0 and
            // 1. Each row clears across and nothing clears down or diagonally, so each round
            // clears 54 blocks.
            Lay(Enumerable.Range(0, 9).SelectMany(x => Enumerable.Range(6, 6).Select(y => (x, y, y % 2))).ToArray());
            Assert.True(WaitFor(() => Blocks.Grid()[11][0] == '.' || Blocks.Grid()[11][0] == ' ', 5));
            Run("wait 3");
            if (round == 2)
            {
                Assert.Equal(4, Settings.current_triblox_elements);
            }
        }
        Assert.Matches(@"^\d \d\d\d$", Text("TotalScore"));
        Assert.True(WaitFor(() => Settings.current_grid_width == 2, 10));
        Run("wait 1");
        // Just after widening, only the bottom row shows five open columns; three seconds later
        // the top row shows them too.
        Assert.Equal("  .....  ", Blocks.Grid()[11]);
        Assert.Equal("   ...   ", Blocks.Grid()[0]);
        Run("wait 3");
        Assert.Equal("  .....  ", Blocks.Grid()[0]);
    }

    [Fact]
    public void Pause_end_restart_and_the_best_score_shown_in_the_menu()
    {
        StartEndless();
        Run("click 4.5 8.8");
        Assert.Equal("游戏暂停", Text("LevelName"));
        Run("button GameButtonResume");
        Assert.Equal("", Text("LevelName"));
        for (int n = 0; n < 8 && Text("LevelName") != "总分"; n++)
        {
            WaitFor(() => GameObject.Find("CurrentTriblox")?.transform.position.y < 9.9f || Text("LevelName") == "总分");
            Run("swipe");
            WaitFor(() => !GameObject.Find("CurrentTriblox") || Text("LevelName") == "总分");
        }
        Assert.Equal(("总分", "0"), (Text("LevelName"), Text("LevelTask")));
        Run("button RestartButton", "wait 0.5");
        Assert.Equal(("", "0"), (Text("LevelName"), Text("TotalScore")));
        Lay((0, 11, 1), (1, 11, 1), (2, 11, 1));
        Assert.True(WaitFor(() => Text("TotalScore") == "30", 5));
        Run("click 4.5 8.8", "button GameButtonMenu", "wait 0.1");
        Assert.Equal(("MainMenu", 30), (SceneName, Saved()["tblox_google_high_score"]));
        Assert.True(WaitFor(() => Text("TotalScore") == "30", 3));
        Assert.Equal("high score \n- 30 -", Text("CurrentHighScore"));
    }

    [Fact]
    public void The_remover_takes_away_every_block_of_its_picture()
    {
        StartEndless();
        Lay((0, 11, 0), (1, 11, 1), (2, 11, 2));
        Blocks.Combo.GetBonus5();
        // Column x holds picture x, so the rolled picture also names the column that must empty,
        // while the other two blocks stay.
        int picture = Blocks.Rolled(Blocks.Combo.c5_fruit);
        Run("click 3.0 8.8");
        Game.PrepareForCheckGrid();
        Assert.True(WaitFor(() => Cell(picture, 11) == -1, 3));
        Assert.Equal(2, Enumerable.Range(0, 3).Count(x => Cell(x, 11) > -1));
    }

    [Fact]
    public void A_diagonal_arrow_near_the_top_clears_its_own_diagonal()
    {
        StartEndless();
        // Column 3, rows 3 to 11, alternates pictures 3 and 4 with no three alike, and arrow 10
        // sits on top in row 2. Once the arrow is gone, all nine blocks below must remain, so it
        // cleared its diagonal and not its column.
        Lay(Enumerable.Range(2, 10).Select(row => (x: 3, y: row, picture: row == 2 ? 10 : row % 2 + 3)).ToArray());
        Assert.True(WaitFor(() => Cell(3, 2) == -1, 3));
        Run("wait 1");
        Assert.Equal(9, Enumerable.Range(3, 9).Count(row => Cell(3, row) == row % 2 + 3));
    }
}
