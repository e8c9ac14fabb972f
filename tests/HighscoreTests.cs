/*
 * Tests the highscore service against one shared Server: a round that stores name, score and
 * character; the demo screen adding, loading and clearing entries; an instance asked for before
 * its Awake; and requests made without a connection. Load fetches the stored list and waits until
 * it arrives.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HighscoreTests : IClassFixture<Server>
{
    readonly Server server;
    HighscoreEntry[] list;

    public HighscoreTests(Server server)
    {
        this.server = server;
    }

    void Load(Play play)
    {
        // Reset first, so that the wait below ends only on the answer to this Get and not on an
        // earlier list.
        list = null;
        HighscoreService.Instance.Get(entries => list = entries);
        play.Until(() => list != null, "the list comes");
    }

    [Fact]
    public void RoundSendsNameScoreAndCharacterToTheServer()
    {
        var play = new Play("[General]\nsingleplayer=1\nusehighscore=1\nusegamestatus=0\nhighscore_url=" + server.Url, "game");
        play.Until(() => HighscoreService.Instance.IsConnected(), "connected");
        // Empties any list the shared server still holds, so that the round's entry is the only
        // one.
        HighscoreService.Instance.Clear(null);
        GameManagerScript.name = "Anna";
        GameManagerScript.character = 2;
        // One goal hit is expected to give score 1, so with name Anna and character 2 set above,
        // the stored entry reads (Anna, 1, 2, 1).
        play.Run("wait 9", "hit Player", "hit goal", "wait 28");
        // Reloads on every check, since the entry may reach the server some time after the round
        // ends.
        play.Until(() => { Load(play); return list.Length == 1; }, "the round's entry is stored");
        Assert.Equal(("Anna", 1, 2, 1), (list[0].name, list[0].score, list[0].player, list[0].position));
    }

    [Fact]
    public void DemoScreenAddsLoadsAndClearsTheList()
    {
        var play = new Play("", "highscore");
        HighscoreService.Instance.socketUrl = server.Url;
        var text = Play.Find("List").GetComponent<Text>();
        play.Until(() => HighscoreService.Instance.IsConnected(), "connected");
        int updates = 0;
        // Counts the update events, so the check below needs exactly one for the Clear.
        HighscoreService.Instance.UpdateAvailable += n => updates++;
        play.Run("click Clear");
        play.Until(() => text.text == "Highscore" && updates == 1, "cleared");
        play.Run("click Add", "click Load");
        play.Until(() => text.text.StartsWith("Highscore\n1. "), "an entry is listed");
        play.Run("click Add");
        // No Load is clicked here, so the second entry must arrive through the update.
        play.Until(() => text.text.Contains("\n2. "), "the update brings the second entry");
        Load(play);
        Assert.True(list[0].score >= list[1].score);
        play.Run("click Clear");
        play.Until(() => text.text == "Highscore", "cleared again");
    }

    // A script on a child of the service's object that asks for it in its own Awake, before the service's Awake.
    class AsksForTheService : MonoBehaviour
    {
        void Awake() { HighscoreService.Instance.socketUrl = "http://127.0.0.1:9/"; }
    }

    [Fact]
    public void ServiceAskedForBeforeItsAwakeStays()
    {
        var play = new Play("", "gamestatus");
        var prefab = Host.Prefab("Service");
        prefab.AddComponent<HighscoreService>();
        Host.Prefab("Asker").AddComponent<AsksForTheService>().transform.parent = prefab.transform;
        var service = Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);
        play.Run("frames 1");
        Assert.True(service);
        // After a frame the object must still exist, and its component must be the one Instance
        // returns.
        Assert.Same(service.GetComponent<HighscoreService>(), HighscoreService.Instance);
    }

    [Fact]
    public void RequestsWithoutAConnectionThrow()
    {
        var play = new Play("", "highscore");
        HighscoreService.Instance.socketUrl = "http://127.0.0.1:9/";
        play.Run("frames 1");
        var service = HighscoreService.Instance;
        Assert.Throws<SocketNotConnectedException>(() => service.Get(_ => { }));
        Assert.Throws<SocketNotConnectedException>(() => service.Add(new HighscoreEntry()));
        Assert.Throws<SocketNotConnectedException>(() => service.Clear(null));
        play.Run("click Add");
        // The demo screen's Add must catch the exception and log the reason along with the
        // address.
        Assert.Contains("Entry not added. Reason: Cannot add the Entry. Not connected to http://127.0.0.1:9/", play.Log.ToString());
    }
}
