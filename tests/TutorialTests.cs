/*
 * Runs scene 3 through Play commands: the tutorial's step buttons, a dragged pitch that hits, and
 * a four-card hit that gives a double. It then checks the player info in playerInfo.dat, written
 * and read back as JSON.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Scene 3, the game tutorial, and the player info that stays across scenes.
public class TutorialTests
{
    [Fact]
    public void Tutorial_WalksAnAtBatAndADouble()
    {
        Play p = new Play();
        p.Do("scene 3", "click closeInnPanel");
        Assert.StartsWith("In this game", p.Text("tutText1"));
        p.Do("click nextStep", "click backStep");
        Assert.StartsWith("In this game", p.Text("tutText1"));
        p.Do("click nextStep", "click nextStep", "click nextStep", "drag hand/0 plPanel", "click UpdateGame");
        Assert.Equal("Hit!", p.Text("result"));
        p.Do("click nextStep", "click nextStep", "click OnHit");
        Assert.True(p.On("hitzone1"));
        // Each card turns white on its turn while the next is still grey, so the cards unlock one
        // at a time, and all four are dragged into hitzone1.
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal(Color.white, p.Get("tutCards" + i).GetComponent<Image>().color);
            if (i < 3)
                Assert.Equal(Color.grey, p.Get("tutCards" + (i + 1)).GetComponent<Image>().color);
            p.Do("drag tutCards" + i + " hitzone1");
        }
        p.Do("click runBases");
        Assert.Equal("Double", p.Text("hittext"));
        Assert.Equal("bases2", p.Get("field").GetComponent<Image>().sprite.name);
        p.Do(Enumerable.Repeat("click nextStep", 7).ToArray());
        Assert.NotNull(p.Get("menu"));
    }

    [Fact]
    public void PlayerInfo_OneInstanceDrawsSavesAndLoads()
    {
        Play p = new Play();
        p.Do("scene 3", "click Save");
        string file = Path.Combine(p.data, "playerInfo.dat");
        Assert.Equal("{\"health\":0,\"experience\":0}", File.ReadAllText(file));
        File.WriteAllText(file, "{\"health\":5,\"experience\":7}");
        // Going to scene 0 and back to 3 checks that the loaded values survive a scene change and
        // that only one Health label is drawn.
        p.Do("click Load", "scene 0", "scene 3");
        string screen = p.Do("show");
        Assert.Contains("label: Health: 5\nlabel: Experience: 7\n", screen);
        Assert.Single(screen.Split('\n'), l => l.StartsWith("label: Health"));
        // With the file deleted, Load leaves the values it already holds instead of resetting
        // them.
        File.Delete(file);
        p.Do("click Load");
        Assert.Contains("label: Health: 5", p.Do("show"));
    }
}
