using Xunit;
using static Play;

public class MenuTests
{
    [Fact]
    public void Progress_is_there_again_after_a_fresh_start()
    {
        Fresh();
        Assert.Equal(1, Saved()["tblox_google_max_level"]);
        Settings.current_level = 7;
        Settings.max_level = 9;
        Settings.high_score = 1234;
        Settings.current_set = 2;
        Settings.SaveCurrentLevel();
        Settings.SaveMaxLevel();
        Settings.SaveHighScore();
        Settings.SaveBloxSet();
        Restart();
        Assert.Equal((7, 9, 1234, 2), (Settings.current_level, Settings.max_level, Settings.high_score, Settings.current_set));
        Assert.Contains("关卡  7", Run("show"));
    }
}
