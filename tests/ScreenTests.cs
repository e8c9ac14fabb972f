/*
 * Checks two scripts outside the round: UITextGradient recolouring a four-vertex glyph, and
 * GameControl keeping a single instance, drawing its labels and saving a file.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenTests
{
    [Theory]
    [InlineData(true, 1f, 0f)]
    [InlineData(false, 1f, 1f)]
    public void TextGradientTintsEachGlyphFromTopToBottom(bool enabled, float top, float bottom)
    {
        // Scene "1" holds the Title_EN text that carries the gradient.
        new Play("[General]\nsingleplayer=1\n", "1");
        var gradient = Play.Find("Title_EN").GetComponent<UITextGradient>();
        gradient.m_angle = 90;
        gradient.m_color1 = new Color(1, 0, 0);
        gradient.m_color2 = new Color(0, 0, 1);
        gradient.enabled = enabled;
        var white = new UIVertex { color = Color.white };
        var glyph = new List<UIVertex> { white, white, white, white };
        gradient.ModifyMesh(new VertexHelper(glyph));
        // At 90 degrees the two top vertices get red 1 and the two bottom ones red 0; when
        // disabled all four stay white.
        Assert.Equal(new[] { top, top, bottom, bottom }, glyph.ConvertAll(v => (float)System.Math.Round(v.color.r, 3)));
    }

    [Fact]
    public void GameControlKeepsOneObjectAndShowsHealthAndExperience()
    {
        var play = new Play("[General]\nsingleplayer=1\n");
        GameControl.control.health = 3;
        // Within two frames the extra GameControl is removed and the first one keeps the health of
        // 3.
        new GameObject("Copy").AddComponent<GameControl>();
        play.Run("frames 2");
        Assert.Null(Play.Find("Copy"));
        Assert.Equal(new[] { "Health3", "Experience0" }, GUI.labels);
        var saved = Application.persistentDataPath + "/playerinfo.dat";
        System.IO.File.Delete(saved);
        GameControl.control.Save();
        Assert.True(System.IO.File.Exists(saved));
    }
}
