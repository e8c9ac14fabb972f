/*
 * Tests the menu scenes, which are passed to Play by number: language (1), character (2), name
 * entry (3) and the wheel (4), which leads to the round in scene 5. Host.ActiveScene gives the
 * current scene, and each move happens only after a short wait.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    const string Offline = "[General]\nsingleplayer=1\nusehighscore=0\nusegamestatus=0\n";

    [Fact]
    public void LanguageButtonSetsTheLanguageAndGoesOn()
    {
        var play = new Play(Offline, "1");
        play.Run("frames 1", "click Deutsch", "frames 1");
        Assert.Equal("de", GameManagerScript.language);
        // Right after the click the scene is still 1, and the change comes within the next half
        // second.
        Assert.Equal(1, Host.ActiveScene);
        play.Run("wait 0.5");
        Assert.Equal(2, Host.ActiveScene);
        play.Run("frames 1");
        Assert.True(Play.Find("Title_DE").activeSelf);
        Assert.False(Play.Find("Title_EN").activeSelf);
    }

    [Theory]
    [InlineData("en", "Title_EN", "Title_DE")]
    [InlineData("de", "Title_DE", "Title_EN")]
    public void OnlyTheTitleOfTheChosenLanguageStays(string language, string kept, string hidden)
    {
        // The language is set before the scene starts, and only the matching title must stay
        // active.
        GameManagerScript.language = language;
        var play = new Play(Offline, "1");
        play.Run("frames 1");
        Assert.True(Play.Find(kept).activeSelf);
        Assert.False(Play.Find(hidden).activeSelf);
    }

    [Theory]
    [InlineData(1, 3)]
    [InlineData(0, 4)]
    public void CharacterButtonSetsTheCharacterAndSkipsTheNameWithoutHighscores(int usehighscore, int next)
    {
        // With highscores on, the next scene is 3, the name entry; with them off it is 4, which
        // skips it.
        var play = new Play("[General]\nsingleplayer=1\nusegamestatus=0\nhighscore_url=http://127.0.0.1:9/\nusehighscore=" + usehighscore, "2");
        play.Run("frames 1", "click Char_2", "wait 0.5");
        Assert.Equal(2, GameManagerScript.character);
        Assert.Equal(next, Host.ActiveScene);
    }

    [Fact]
    public void ButtonNameWithoutANumberIsRefused()
    {
        var play = new Play(Offline, "2");
        GameManagerScript.character = 1;
        // This button is named Char with no number, so its click must log an IndexOutOfRange error
        // and leave the character and the scene unchanged.
        var button = new GameObject("Char").AddComponent<Button>();
        button.onClick.AddListener(UnityEngine.Object.FindObjectOfType<PlayerSelectionScript>().buttonClicked);
        play.Run("frames 1", "click Char", "wait 1");
        Assert.Contains("IndexOutOfRange", play.Log.ToString());
        Assert.Equal(1, GameManagerScript.character);
        Assert.Equal(2, Host.ActiveScene);
    }

    [Fact]
    public void NameIsCapitalisedAndNeedsThreeCharacters()
    {
        var play = new Play(Offline, "3");
        play.Run("type an");
        var field = Play.Find("NameField").GetComponent<InputField>();
        // Typing "an" gives "An", with the first letter capitalised.
        Assert.Equal("An", field.text);
        // Run's result must report that OK cannot be clicked with only two letters.
        Assert.Contains("OK cannot be clicked", play.Run("click OK", "wait 1"));
        Assert.Equal(3, Host.ActiveScene);
        // Adding "na" makes the name four letters long, so it is stored as Anna and leads to scene
        // 4.
        play.Run("type na", "click OK", "wait 0.5");
        Assert.Equal("Anna", GameManagerScript.name);
        Assert.Equal(4, Host.ActiveScene);
    }

    [Fact]
    public void NameScreenFocusesTheFieldAndHidesKeys()
    {
        var play = new Play(Offline, "3");
        play.Run("frames 1");
        var field = Play.Find("NameField").GetComponent<InputField>();
        Assert.True(field.isFocused);
        Assert.Same(field, Play.Find("OnScreenKeyboard").GetComponent<OnScreenKeyboard>().focus);
        Assert.False(Play.Find("Key_Ä").activeSelf);
        var blank = Play.Find("Key_Blank_0");
        Assert.True(blank.activeSelf);
        // The blank key stays active, but its image, its button and its first child are off.
        Assert.False(blank.GetComponent<Image>().enabled);
        Assert.False(blank.GetComponent<Button>().enabled);
        Assert.False(blank.transform.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void WheelStopsOnAShapeAndGoLoadsTheRound()
    {
        var play = new Play(Offline, "4");
        var shapes = Enumerable.Range(0, 4).Select(i => Play.Find("Shape_" + i)).ToArray();
        play.Run("frames 1", "wait 0.2");
        Assert.False(Play.Find("Footer").activeSelf);
        play.Run("wait 4");
        Assert.True(Play.Find("Footer").activeSelf);
        // Only the shape at dangerIndex may stay visible when the wheel stops.
        Assert.Equal(new[] { GameManagerScript.dangerIndex }, Enumerable.Range(0, 4).Where(i => shapes[i].activeSelf));
        // The ticker sound must have stopped, and the sounds played must be ticker, then success.
        Assert.False(Play.Find("Ticker").GetComponent<AudioSource>().isPlaying);
        Assert.Equal(new[] { "ticker", "success" }, AudioSource.played);
        play.Run("click Again", "frames 1");
        Assert.False(Play.Find("Footer").activeSelf);
        play.Run("wait 4", "click Go");
        // Go shows the wait footer first, and scene 5 loads half a second later.
        Assert.True(Play.Find("FooterPleaseWait").activeSelf);
        play.Run("wait 0.5");
        Assert.Equal(5, Host.ActiveScene);
    }
}
