/*
 * Writes a settings text with Play.Settings, which also clears IniManager's loaded flag so the new
 * text is read, then reads it back through IniManager's getters. Covers values that are present,
 * defaults for missing keys, and the client or server role chosen by isserver.
 */
using Xunit;

public class SettingsTests
{
    [Fact]
    public void ReadsEachFlagUrlAndDurationFromTheFile()
    {
        Play.Settings("[General]\nsingleplayer=1\nusehighscore=0\nusegamestatus=1\nhighscore_url=http://127.0.0.1:9/\n" +
            "[Player Info]\nisserver=1\nislocal=1\n[HighScoreScene]\nduration=7\n[Intro]\nintro_highscore_duration=2.5\n");
        Assert.True(IniManager.singleplayer());
        Assert.False(IniManager.usehighscore());
        Assert.True(IniManager.usegamestatus());
        Assert.True(IniManager.isLocal());
        Assert.Equal("http://127.0.0.1:9/", IniManager.highscoreURL());
        Assert.Equal(7f, IniManager.highscoreDuration());
        Assert.Equal(2.5, IniManager.introHighscoreDuration());
        // [Game] is absent from this text, so the supplied default "5" comes back.
        Assert.Equal("5", IniManager.getValue("Game", "winlosescreen_duration", "5"));
    }

    [Fact]
    public void MissingKeysTakeTheirDefaults()
    {
        Play.Settings("[General]\n");
        Assert.False(IniManager.singleplayer());
        Assert.False(IniManager.usehighscore());
        Assert.False(IniManager.usegamestatus());
        Assert.False(IniManager.isLocal());
        // With no URL key, the caller's default is returned as is.
        Assert.Equal("http://x/", IniManager.gamestatusURL("http://x/"));
        Assert.Equal(10f, IniManager.highscoreDuration());
        Assert.Equal(5.0, IniManager.introHighscoreDuration());
        // With no isserver key the kiosk is a client, not a server.
        Assert.False(IniManager.isServer());
        Assert.True(IniManager.isClient());
    }

    [Theory]
    [InlineData(0, false, true)]
    [InlineData(1, true, false)]
    [InlineData(2, false, false)]
    public void IsServerPicksTheRole(int value, bool server, bool client)
    {
        Play.Settings("[Player Info]\nisserver=" + value + "\n");
        Assert.Equal(server, IniManager.isServer());
        Assert.Equal(client, IniManager.isClient());
    }
}
