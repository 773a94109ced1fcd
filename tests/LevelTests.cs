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
}
