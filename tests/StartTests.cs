/*
 * After one frame, scene 0 goes to scene 2 in single player and to scene 1 otherwise, with
 * isserver=1 in both cases.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Theory]
    [InlineData(1, 2)]
    [InlineData(0, 1)]
    public void StartGoesToCharacterInSinglePlayerAndToLanguageInAMatch(int singleplayer, int scene)
    {
        var play = new Play("[General]\nsingleplayer=" + singleplayer + "\n[Player Info]\nisserver=1\n");
        play.Run("frames 1");
        Assert.Equal(scene, Host.ActiveScene);
    }
}
