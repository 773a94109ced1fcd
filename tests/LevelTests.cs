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
    /// Blocks laid on the grid (column, row, picture), then the grid checked as after a landing.
    /// </summary>
    static void LayAndCheck(params (int x, int y, int picture)[] blocks)
    {
        foreach (var b in blocks)
        {
            Blocks.Drop(b.x, b.y, b.picture);
        }
        Run("wait 0.3");
        Game.PrepareForCheckGrid();
    }

    static bool Settled()
    {
        GameObject before = Game.current_triblox;
        return WaitFor(() => Game.current_triblox != before, 15);
    }

    [Fact]
    public void Piece_falls_moves_within_the_grid_turns_drops_and_splits_into_fruit_blocks()
    {
        StartLevel("tblox_google_current_set=2");
        Run("button GameButtonNext", "wait 0.5");
        Assert.True(Piece.transform.position.y < 10);
        Run("drag 0 0 12 0");
        Assert.Equal(4.8f, Piece.transform.position.x, 2);
        int[] before = (int[])Elements(Piece).Clone();
        Run("click 0 0");
        int[] turned = Elements(Piece);
        Assert.Equal(new[] { before[2], before[0], before[1] }, turned);
        Assert.StartsWith("fruit", Piece.GetComponent<TribloxBehaviour>().element1.sprite.name);
        Run("swipe", "wait 0.5");
        Assert.Equal((turned[0], turned[1], turned[2]), (Cell(8, 9), Cell(8, 10), Cell(8, 11)));
        Assert.StartsWith("fruit", GameObject.Find("Blox").GetComponent<SpriteRenderer>().sprite.name);
    }

    static void LayCascade()
    {
        LayAndCheck((8, 11, 2), (8, 10, 2), (8, 9, 2),
            (0, 11, 3), (1, 11, 3), (2, 11, 4), (3, 11, 4), (4, 11, 4), (2, 10, 3),
            (5, 11, 1), (6, 11, 5), (6, 10, 1), (7, 11, 5), (7, 10, 6), (7, 9, 1));
    }

    [Fact]
    public void Three_alike_in_any_line_are_cleared_and_the_blocks_above_fall_for_another_check()
    {
        StartLevel("tblox_google_current_level=3 tblox_google_max_level=3");
        LayCascade();
        Assert.True(WaitFor(() => Cell(2, 11) == 3, 3));
        Assert.True(WaitFor(() => GameObject.Find("FlyCombo(Clone)")?.GetComponent<SpriteRenderer>().sprite?.name == "combo_x0", 4));
        Assert.True(WaitFor(() => Cell(0, 11) == -1 && Cell(2, 11) == -1, 3));
        Assert.Equal(new[] { ".......6.", "......55." }, Blocks.Grid()[10..]);
        Assert.Equal(3, Saved()["tblox_google_current_level"]);
        Assert.Equal("关卡 3", Text("LevelName"));
    }

    [Fact]
    public void The_block_that_matches_any_picture_completes_a_line_of_any_picture()
    {
        StartLevel("tblox_google_current_level=3 tblox_google_max_level=3");
        LayAndCheck((0, 11, 2), (1, 11, 11), (2, 11, 2), (6, 11, 4));
        Assert.True(Settled());
        Assert.Equal("......4..", Blocks.Grid()[11]);
    }

    [Fact]
    public void Arrows_clear_the_row_column_or_diagonal_through_them()
    {
        StartLevel("tblox_google_current_level=3 tblox_google_max_level=3");
        LayAndCheck((0, 11, 7), (1, 11, 0), (2, 11, 1), (4, 11, 0), (4, 10, 1), (4, 9, 9), (6, 11, 5));
        Assert.True(Settled());
        Assert.All(Blocks.Grid(), row => Assert.Equal(".........", row));
        var column = Enumerable.Range(2, 10).Select(row => (x: 3, y: row, picture: row % 2)).ToList();
        column[0] = (3, 2, 10);
        LayAndCheck(column.Concat(column.Select(b => (x: 5, b.y, b.picture == 10 ? 8 : b.picture))).ToArray());
        Assert.True(Settled());
        Assert.Equal(Enumerable.Range(2, 10).Select(row => row == 2 ? "........." : "..." + row % 2 + "." + row % 2 + "..."), Blocks.Grid()[2..]);
    }
}
