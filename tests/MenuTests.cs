/*
 * Drives the main menu through the Play helper with click commands, then checks which panels and
 * buttons are active. Modes 0 and 1 of singleOrLocal pick single or local play. newOrLoad 0 starts
 * a new match, and each mode's scene has a different controller on its game object.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void ChooseMode_ShowsLoadOnlyForAModeWithASave()
    {
        Play p = new Play();
        p.Do("click startGame", "click singleOrLocal 0");
        Assert.True(p.On("gameStartPanel"));
        Assert.False(p.On("singleButton"));
        Assert.True(p.On("localButton") && p.On("newButton"));
        Assert.False(p.On("loadButton"));

        File.WriteAllText(Path.Combine(p.data, "savegame.dat"), "");
        p.Do("click singleOrLocal 0");
        Assert.True(p.On("loadButton"));
        p.Do("click singleOrLocal 1");
        Assert.False(p.On("loadButton"));
        Assert.True(p.On("singleButton"));

        p.Do("click closeStartGame");
        Assert.False(p.On("gameStartPanel"));
        // activeSelf is checked because the closed panel makes its children inactive in the
        // hierarchy, so On would report false regardless.
        Assert.True(p.Get("singleButton").activeSelf && p.Get("localButton").activeSelf);
        Assert.False(p.Get("newButton").activeSelf);
    }

    [Theory]
    [InlineData(0, typeof(SceneController))]
    [InlineData(1, typeof(LocalGameController))]
    public void NewMatch_LoadsTheModesScene(int mode, Type controller)
    {
        Play p = new Play();
        p.Do("click startGame", "click singleOrLocal " + mode, "click newOrLoad 0");
        Assert.NotNull(p.Get("game").GetComponent(controller));
        Assert.True(p.On("setupPanel"));
        // The default of -1 makes this fail if the key was never written.
        Assert.Equal(0, PlayerPrefs.GetInt("Load", -1));
    }

    [Fact]
    public void Quit_EndsThePlayer()
    {
        Play p = new Play();
        p.Do("click Quit");
        Assert.True(p.player.quit);
    }
}
