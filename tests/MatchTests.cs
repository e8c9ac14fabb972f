using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

public class MatchTests
{
    const string Match = "[General]\nsingleplayer=0\nusehighscore=1\nusegamestatus=0\nhighscore_url=http://127.0.0.1:9/\n[Player Info]\nisserver=";

    static NetworkPlayerObjectData Player(bool local)
    {
        return Object.FindObjectsOfType<NetworkPlayerObjectData>().Single(p => p.isLocalPlayer == local);
    }

    [Fact]
    public void RoundWaitsForTheOpponentThenComparesTheScores()
    {
        var play = new Play(Match + "1\n", "game");
        play.Run("wait 2");
        Assert.True(Play.Find("WaitingBanner").activeSelf);
        Assert.False(Play.Find("Countdown_5").activeSelf);
        Assert.Equal("Player 1", Player(true).playerName);
        play.Run("join", "frames 2");
        Assert.False(Play.Find("WaitingBanner").activeSelf);
        Assert.True(Play.Find("Countdown_5").activeSelf);
        Assert.Equal("Player 2", Player(false).playerName);
        play.Run("wait 9", "hit Player", "hit goal", "opponent 3", "frames 1");
        Assert.Equal(1, Player(true).score);
        Assert.Equal("digit_1", Play.Find("MatchOnes").GetComponent<Image>().sprite.name);
        Assert.Equal("3", Play.Find("OpponentScore").GetComponent<Text>().text);
        play.Run("wait 33");
        Assert.True(Play.Find("Losing").activeSelf);
        Assert.False(Play.Find("Winning").activeSelf);
        Assert.Equal(("1", "3"), (Play.Find("YourScore").GetComponent<Text>().text, Play.Find("OpponentResult").GetComponent<Text>().text));
    }

    [Fact]
    public void ClientWithoutAHostReconnectsEveryTwoSeconds()
    {
        var play = new Play(Match + "0\n");
        play.Run("frames 2");
        Assert.Contains("OnClientDisconnect", play.Log.ToString());
        Assert.False(NetworkClient.active);
        play.Run("wait 2");
        Assert.Equal(2, play.Log.ToString().Split("connecting...").Length - 1);
    }

    [Theory]
    [InlineData(5)]
    [InlineData(-4)]
    public void ScoreCommandFromAClientIsReadBackOnTheServer(int score)
    {
        var play = new Play(Match + "1\n", "game");
        play.Run("join", "frames 1");
        var opponent = Player(false);
        // The client's copy of the opponent: the command goes out as a message.
        typeof(NetworkIdentity).GetField("isServer", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(opponent.GetComponent<NetworkIdentity>(), false);
        opponent.CallCmdChangeScore(score);
        Assert.Equal(score, opponent.score);
        Assert.Equal(1u, opponent.syncVarDirtyBits);
    }

    [Fact]
    public void SyncVarSerializesFullStateOrTheDirtyScore()
    {
        var sent = new GameObject("Sent").AddComponent<NetworkPlayerObjectData>();
        var received = new GameObject("Received").AddComponent<NetworkPlayerObjectData>();
        var writer = new NetworkWriter();
        sent.Networkscore = 300;
        Assert.True(sent.OnSerialize(writer, false));
        sent.syncVarDirtyBits = 0;
        Assert.False(sent.OnSerialize(writer, false));
        sent.Networkscore = 300;
        Assert.False(sent.OnSerialize(writer, false));
        Assert.True(sent.OnSerialize(writer, true));
        var reader = new NetworkReader(writer.ToArray());
        received.OnDeserialize(reader, false);
        Assert.Equal(300, received.score);
        received.score = 1;
        received.OnDeserialize(reader, false);
        received.OnDeserialize(reader, false);
        Assert.Equal(1, received.score);
        received.OnDeserialize(reader, true);
        Assert.Equal(300, received.score);
    }
}
