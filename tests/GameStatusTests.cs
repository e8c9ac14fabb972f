/*
 * Tests the game-status service against one shared Server: a single-player round that waits for
 * the server to start it and reports its end, a demo screen whose Ready and Finish buttons swap
 * with each status change, and requests made without a connection or in the wrong order. Each test
 * builds a Play from settings text and a scene name, drives it with command strings, and uses
 * Until for what the server answers later.
 */
using UnityEngine.UI;
using Xunit;

/// <summary>
/// xUnit creates one Server for the whole class and hands it to each test's constructor.
/// </summary>
public class GameStatusTests : IClassFixture<Server>
{
    readonly Server server;

    public GameStatusTests(Server server)
    {
        this.server = server;
    }

    [Fact]
    public void RoundWaitsForTheServerToStartAndTellsItWhenOver()
    {
        // Single player, with highscores off and game status on, pointed at the fixture's server.
        var play = new Play("[General]\nsingleplayer=1\nusehighscore=0\nusegamestatus=1\ngamestatus_url=" + server.Url, "game");
        play.Run("frames 1");
        Assert.True(Play.Find("WaitingBannerServer").activeSelf);
        Assert.False(Play.Find("Countdown_5").activeSelf);
        play.Until(() => !Play.Find("WaitingBannerServer").activeSelf, "the server starts the game");
        var service = GameStatusService.Instance;
        Assert.True(service.IsStarted());
        play.Run("frames 1");
        Assert.True(Play.Find("Countdown_5").activeSelf);
        // By the end of these 37 waited seconds, the service must already count the game as
        // finished.
        play.Run("wait 37");
        Assert.True(service.IsFinished());
        play.Until(() => play.Log.ToString().Contains("Game ended on server side."), "the server ends the game");
    }

    [Fact]
    public void DemoScreenSwapsReadyAndFinishAndHearsTheOperatorEndIt()
    {
        var play = new Play("", "gamestatus");
        // Set right after the scene is built, so the service connects to the fixture's server.
        GameStatusService.Instance.socketUrl = server.Url;
        var ready = Play.Find("Ready").GetComponent<Button>();
        var finish = Play.Find("Finish").GetComponent<Button>();
        var status = Play.Find("Status").GetComponent<Text>();
        play.Until(() => status.text == "Status: Connected", "connected");
        Assert.True(ready.interactable && !finish.interactable);
        play.Run("click Ready");
        play.Until(() => status.text == "Status: Game started on server side.", "started");
        Assert.True(!ready.interactable && finish.interactable);
        play.Run("click Finish");
        play.Until(() => status.text == "Status: Game finished on server side.", "finished");
        Assert.True(ready.interactable && !finish.interactable);
        play.Run("click Ready");
        play.Until(() => status.text == "Status: Game started on server side.", "started again");
        // Ending the game from the server side must show the unexpected-end status and leave the
        // service finished.
        server.End();
        play.Until(() => status.text == "Status: Server finished game unexpected.", "the operator ends it");
        Assert.True(GameStatusService.Instance.IsFinished());
    }

    [Fact]
    public void RequestsOutOfOrderOrWithoutAConnectionThrow()
    {
        var play = new Play("", "gamestatus");
        var service = GameStatusService.Instance;
        // The test expects no connection at this address, so both requests must throw the
        // not-connected exception.
        service.socketUrl = "http://127.0.0.1:9/";
        play.Run("frames 1");
        Assert.Throws<SocketNotConnectedException>(() => service.Ready());
        Assert.Throws<SocketNotConnectedException>(() => service.Finished());
        play = new Play("", "gamestatus");
        service = GameStatusService.Instance;
        service.socketUrl = server.Url;
        play.Until(() => service.IsConnected(), "connected");
        var e = Assert.Throws<InvalidGameStatusRequestException>(() => service.Finished());
        Assert.Contains("not started", e.Message);
        bool answered = false;
        // The second Ready throws at once, before the server answers the first, so the started
        // state counts from the request and not from the reply.
        service.Ready(() => answered = true);
        Assert.Contains("already started", Assert.Throws<InvalidGameStatusRequestException>(() => service.Ready()).Message);
        play.Until(() => answered, "the server starts the game");
        answered = false;
        service.Finished(() => answered = true);
        play.Until(() => answered, "the server ends the game");
        Assert.Contains("not started", Assert.Throws<InvalidGameStatusRequestException>(() => service.Finished()).Message);
    }
}
