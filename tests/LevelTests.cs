/*
 * Checks level mode: piece movement and splitting, line clears and the chains after them, the any
 * block and the arrows, and level completion, failure and pause, along with the rewards that
 * completion saves. StartLevel loads LevelMode right after Fresh, so even level 1 skips the menu's
 * tutorial, and GameButtonNext starts play. LayAndCheck lays blocks and runs the check. Settled
 * then waits for a new piece, which marks the end of clearing. Saved reads progress back from the
 * PlayerPrefs file.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Play;

public class LevelTests
{
    static GameObject Piece
    {
        get { return GameObject.Find("CurrentTriblox"); }
    }

    static void StartLevel(string saved = "")
    {
        Fresh(saved);
        SceneManager.LoadScene("LevelMode");
        Run("wait 0.1");
    }

    /// <summary>
    /// Lays a line of three of one picture along the bottom row from the column, the other pieces
    /// on the far right, until the level ends or the tries run out.
    /// </summary>
    static void PlayLine(int column)
    {
        Assert.True(WaitFor(() => Piece));
        // The line's picture is the bottom one of the first piece. Later pieces that hold it go to
        // column, column + 1 and column + 2, while the others alternate between columns 7 and 8.
        // The loop stops after three placed, after 20 pieces, or once the game pauses.
        int picture = Elements(Piece)[2];
        int placed = 0;
        for (int n = 0; n < 20 && placed < 3 && Settings.game_paused == false; n++)
        {
            Assert.True(WaitFor(() => Piece && Piece.transform.position.y < 9.9f));
            if (System.Array.IndexOf(Elements(Piece), picture) >= 0)
            {
                Place(picture, column + placed++);
            }
            else
            {
                Place(-1, 7 + n % 2);
            }
            WaitFor(() => !Piece);
        }
    }

    [Fact]
    public void The_figure_cleared_completes_the_level_and_continue_starts_the_next()
    {
        StartLevel();
        Assert.Equal("关卡 1", Text("LevelName"));
        Run("button GameButtonNext");
        PlayLine(2);
        Assert.True(WaitFor(() => Text("LevelName") == "通关完成", 5));
        Assert.Equal((2, 2), (Saved()["tblox_google_current_level"], Saved()["tblox_google_max_level"]));
        Run("button GameButtonNext", "wait 0.1");
        Assert.Equal("关卡 2", Text("LevelName"));
    }

    static GameControlScript Game
    {
        get { return Find<GameControlScript>("GameControl"); }
    }

    /// <summary>
    /// Blocks laid on the grid (column, row, picture) in place of the falling piece, then the grid
    /// checked as after its landing.
    /// </summary>
    static void LayAndCheck(params (int x, int y, int picture)[] blocks)
    {
        Object.Destroy(Piece);
        foreach (var b in blocks)
        {
            Blocks.Drop(b.x, b.y, b.picture);
        }
        Run("wait 0.3");
        Game.PrepareForCheckGrid();
    }

    static bool Settled()
    {
        // The current piece is taken before waiting. A different object in current_triblox within
        // 15 seconds counts as the end of the check and its falls.
        GameObject before = Game.current_triblox;
        return WaitFor(() => Game.current_triblox != before, 15);
    }

    [Fact]
    public void Piece_falls_moves_within_the_grid_turns_drops_and_splits_into_fruit_blocks()
    {
        StartLevel("tblox_google_current_set=2");
        Run("button GameButtonNext", "wait 0.5");
        Assert.True(Piece.transform.position.y < 10);
        Run("drag 0 0 1.2 0");
        Assert.Equal(1.2f, Piece.transform.position.x, 2);
        Run("drag 0 0 12 0");
        Assert.Equal(4.8f, Piece.transform.position.x, 2);
        int[] before = (int[])Elements(Piece).Clone();
        Run("click 0 0");
        int[] turned = Elements(Piece);
        // A tap turns the piece down by one, moving the bottom picture to the top: for example,
        // {1, 2, 3} becomes {3, 1, 2}.
        Assert.Equal(new[] { before[2], before[0], before[1] }, turned);
        Assert.StartsWith("fruit", Piece.GetComponent<TribloxBehaviour>().element1.sprite.name);
        Run("swipe", "wait 0.5");
        // Dropped in column 8 (x 4.8), the piece splits top to bottom into rows 9, 10 and 11.
        Assert.Equal((turned[0], turned[1], turned[2]), (Cell(8, 9), Cell(8, 10), Cell(8, 11)));
        Assert.StartsWith("fruit", GameObject.Find("Blox").GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void Three_alike_in_any_line_are_cleared_and_the_blocks_above_fall_for_another_check()
    {
        StartLevel("tblox_google_current_level=3 tblox_google_max_level=3");
        Run("button GameButtonNext");
        // The 4s in row 11 (columns 2 to 4), the 2s in column 8 and the diagonal of 1s from (5,
        // 11) to (7, 9) clear first. The 3 at (2, 10) then falls beside two 3s for a second clear.
        // What is left is the 6 at (7, 10) and the pair of 5s.
        LayAndCheck(Blocks.Cascade);
        Assert.True(WaitFor(() => Cell(2, 11) == 3, 3));
        Assert.True(WaitFor(() => GameObject.Find("FlyCombo(Clone)")?.GetComponent<SpriteRenderer>().sprite?.name == "combo_x0", 4));
        Assert.True(WaitFor(() => Cell(0, 11) == -1 && Cell(2, 11) == -1, 3));
        Assert.Equal(new[] { ".......6.", "......55." }, Blocks.Grid()[10..]);
        Assert.Equal(3, Saved()["tblox_google_current_level"]);
        Assert.Null(Text("LevelName"));
    }

    [Fact]
    public void The_block_that_matches_any_picture_completes_a_line_of_any_picture()
    {
        StartLevel("tblox_google_current_level=3 tblox_google_max_level=3");
        Run("button GameButtonNext");
        // The 11 between two 2s completes a line of three, so the 4 in column 6 is the only block
        // left.
        LayAndCheck((0, 11, 2), (1, 11, 11), (2, 11, 2), (6, 11, 4));
        Assert.True(Settled());
        Assert.Equal("......4..", Blocks.Grid()[11]);
    }

    [Fact]
    public void Arrows_clear_the_row_column_or_diagonal_through_them()
    {
        StartLevel("tblox_google_current_level=3 tblox_google_max_level=3");
        Run("button GameButtonNext");
        // There are no three alike here, yet the grid must end empty. So picture 7 has to take row
        // 11, and picture 9 the rest of column 4.
        LayAndCheck((0, 11, 7), (1, 11, 0), (2, 11, 1), (4, 11, 0), (4, 10, 1), (4, 9, 9), (6, 11, 5));
        Assert.True(Settled());
        Assert.All(Blocks.Grid(), row => Assert.Equal(".........", row));
        var column = Enumerable.Range(2, 10).Select(row => (x: 3, y: row, picture: row % 2)).ToList();
        column[0] = (3, 2, 10);
        // Columns 3 and 5 alternate 0 and 1 from row 3 down, topped by 10 and 8 in row 2. Only row
        // 2 must empty, so neither top arrow clears its column.
        LayAndCheck(column.Concat(column.Select(b => (x: 5, b.y, b.picture == 10 ? 8 : b.picture))).ToArray());
        Assert.True(Settled());
        Assert.Equal(Enumerable.Range(2, 10).Select(row => row == 2 ? "........." : "..." + row % 2 + "." + row % 2 + "..."), Blocks.Grid()[2..]);
    }

    [Fact]
    public void A_block_left_above_the_grid_fails_the_level_and_restart_plays_it_again()
    {
        StartLevel();
        Run("button GameButtonNext");
        for (int n = 0; n < 8 && Text("LevelName") == null; n++)
        {
            WaitFor(() => Piece && Piece.transform.position.y < 9.9f || Text("LevelName") != null);
            Run("swipe");
            WaitFor(() => !Piece || Text("LevelName") != null);
        }
        Assert.Equal("通关失败", Text("LevelName"));
        Run("button GameButtonRestart", "wait 0.1");
        Assert.Equal(("关卡 1", "开始"), (Text("LevelName"), Text("ButtonNextText")));
        Assert.All(Blocks.Grid(), row => Assert.Equal(".........", row));
    }

    [Fact]
    public void Pause_stops_the_game_resume_goes_on_and_menu_leaves()
    {
        StartLevel("tblox_google_current_level=3 tblox_google_max_level=3");
        Run("button GameButtonNext", "wait 0.5");
        foreach (int x in new[] { 0, 1, 2 })
        {
            Blocks.Drop(x, 11, 2);
        }
        // Three 2s are laid in the bottom row, then the piece is swiped and the game paused at
        // once. The grid and the piece must not change over two seconds.
        Run("wait 0.3", "swipe", "click 4.5 8.8");
        Assert.Equal("游戏暂停", Text("LevelName"));
        string grid = string.Join("\n", Blocks.Grid());
        float y = Piece.transform.position.y;
        Run("wait 2");
        Assert.Equal((grid, y), (string.Join("\n", Blocks.Grid()), Piece.transform.position.y));
        Run("button GameButtonResume", "wait 0.5");
        Assert.Null(Text("LevelName"));
        // After resume the line clears, and the swiped piece lands in column 4, where it started.
        Assert.True(WaitFor(() => Cell(0, 11) == -1 && Cell(4, 11) > -1, 3));
        Run("click 4.5 8.8", "button GameButtonMenu", "wait 0.1");
        Assert.Equal("MainMenu", SceneName);
    }

    [Fact]
    public void Completing_a_level_saves_progress_flags_ranks_shows_new_bonuses_and_the_end()
    {
        StartLevel("tblox_google_current_level=9 tblox_google_max_level=9");
        Run("button GameButtonNext");
        Game.RefreshTotalFigureTask();
        Assert.True(WaitFor(() => Text("LevelName") == "通关完成", 3));
        // Finishing level 9 flags a new rank and moves both the current and the furthest level to
        // 10.
        Assert.Equal((1, 10, 10), (Saved()["tblox_google_get_new_rank"], Saved()["tblox_google_current_level"], Saved()["tblox_google_max_level"]));
        // A current level above the saved furthest one (20 over 19) shows the new-bonus title,
        // sets the first combo bonus and leaves no rank flag.
        StartLevel("tblox_google_current_level=20 tblox_google_max_level=19");
        Run("button GameButtonNext");
        Game.RefreshTotalFigureTask();
        Assert.True(WaitFor(() => Text("BonusTitle") == "新的奖励！", 3));
        Assert.Equal((1, 0), (Settings.combo_bonuses[0], Saved()["tblox_google_get_new_rank"]));
        StartLevel("tblox_google_current_level=60 tblox_google_max_level=60");
        Run("button GameButtonNext");
        Game.RefreshTotalFigureTask();
        Assert.True(WaitFor(() => Text("LevelName") == "通关完成", 3));
        Assert.StartsWith("恭喜！", Text("LevelTask"));
        // At level 60 the task line starts with the end message, all levels are marked done, the
        // current level stays at 60, and Next returns to the menu.
        Assert.Equal((1, 60), (Saved()["tblox_google_game_levels_done"], Saved()["tblox_google_current_level"]));
        Run("button GameButtonNext", "wait 0.1");
        Assert.Equal("MainMenu", SceneName);
    }

    [Fact]
    public void A_chain_rolls_the_unlocked_bonus_and_a_tap_uses_it()
    {
        StartLevel("tblox_google_current_level=3 tblox_google_max_level=25");
        Run("button GameButtonNext");
        LayAndCheck(Blocks.Cascade);
        // The two-step Cascade chain sets a bonus. Each GetBonus call then starts that kind's
        // roll, and the tap at 3.0, 8.8 applies it to the next piece.
        Assert.True(WaitFor(() => Blocks.Combo.bonus_status == "set_fruit", 10));
        int picture = Blocks.Rolled(Blocks.Combo.c2_fruit);
        Run("click 3.0 8.8");
        int[] next = Elements(GameObject.Find("TribloxNext"));
        Assert.True(next[0] == picture && next[1] == picture && next[2] != picture);
        Blocks.Combo.GetBonus3();
        picture = Blocks.Rolled(Blocks.Combo.c3_fruit);
        Run("click 3.0 8.8");
        Assert.Equal(new[] { picture, picture, picture }, Elements(GameObject.Find("TribloxNext")));
        Blocks.Combo.GetBonus4();
        picture = Blocks.Rolled(Blocks.Combo.c4_arrow);
        Run("click 3.0 8.8");
        // The arrow bonus gives two blocks of the picture 7 below the arrow's number, with the
        // arrow at the bottom: for example, a rolled 8 gives {1, 1, 8}.
        Assert.Equal(new[] { picture - 7, picture - 7, picture }, Elements(GameObject.Find("TribloxNext")));
        LayAndCheck(Enumerable.Range(0, 5).Select(p => (p, 11, p)).ToArray());
        Assert.True(Settled());
        string before = string.Concat(Blocks.Grid());
        Blocks.Combo.GetBonus5();
        picture = Blocks.Rolled(Blocks.Combo.c5_fruit);
        Run("click 3.0 8.8");
        Game.PrepareForCheckGrid();
        Assert.True(Settled());
        string after = string.Concat(Blocks.Grid());
        // The remover keeps every block of other pictures: the count after equals the count
        // before, less the blocks of the rolled picture.
        Assert.Equal(before.Count(c => c != '.' && c != (char)('0' + picture)), after.Count(c => c != '.'));
        Assert.DoesNotContain((char)('0' + picture), after);
    }
}
