/*
 * Checks Level against the scene Program.LoadScene builds. PlayerPrefs persists in a file across
 * tests, so Load always writes MaxLevel first; everything else is rebuilt by the reload. Blocks
 * are read as the children of Cubes in creation order, and after GoLevel or Clear a frame is run
 * before counting so queued Destroys are gone.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests
{
    /// <summary>
    /// Reset by every Load, so Name reads the current scene's blocks.
    /// </summary>
    static Transform cubes;

    static Level Load(int maxLevel)
    {
        PlayerPrefs.SetInt("MaxLevel", maxLevel);
        Level level = Program.LoadScene();
        cubes = GameObject.Find("Cubes").transform;
        return level;
    }

    static T Get<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    static string Name(int i)
    {
        return cubes.GetChild(i).gameObject.name;
    }

    [Fact]
    public void StartResumesAtSavedStage()
    {
        Level level = Load(2);
        // A saved best of 2 resumes at curLevel 2, shown as "3", with seven blocks: the first at
        // the origin, the next one unit back on x or z.
        Assert.Equal(2, level.curLevel);
        Assert.Equal("3", Get<TextMesh>("Level").text);
        Assert.Equal(7, cubes.childCount);
        Assert.Equal("cube_0(Clone)", Name(0));
        Assert.Equal("cube_1(Clone)", Name(1));
        Assert.Equal(new Vector3(0, 0, 0), cubes.GetChild(0).position);
        Assert.Equal(-1, cubes.GetChild(1).position.x + cubes.GetChild(1).position.z);
    }

    [Fact]
    public void GoLevelReplacesTrail()
    {
        Level level = Load(0);
        level.Add(5);
        level.GoLevel(3);
        MonoBehaviour.RunFrame();
        // After the frame the block from Add(5) is gone: the trail is seven blocks again.
        Assert.Equal(75, level.maxGen);
        Assert.Equal(3, level.allowedTypes.Count);
        Assert.Equal("4", Get<TextMesh>("Level").text);
        Assert.Equal(7, cubes.childCount);
        level.GoLevel(9);
        Assert.Equal("8", Get<TextMesh>("Level").text);
        Assert.Equal(125, level.maxGen);
    }

    [Fact]
    public void AddGrowsTrailUpToFinishBlock()
    {
        Level level = Load(0);
        // 7 + 8 = 15 blocks; the next Add(5) stops at the finish block, the sixteenth child, and
        // any later Add gives null.
        Assert.NotNull(level.Add(8));
        Assert.Equal(8, level.getLevel());
        CubeDefault finish = level.Add(5);
        Assert.Equal(1, level.getLevel());
        Assert.Equal("cube_100(Clone)", finish.gameObject.name);
        Assert.Null(level.Add(1));
        Assert.Equal(16, cubes.childCount);
        Assert.Same(finish.transform, cubes.GetChild(15));
    }

    [Fact]
    public void ClearRemovesLowBlocks()
    {
        Level level = Load(0);
        level.Add(8);
        int higher = 0;
        // Counts blocks above y = 0 before Clear(0); only those should survive the frame.
        for (int i = 0; i < 15; i++)
        {
            higher += cubes.GetChild(i).position.y > 0 ? 1 : 0;
        }
        level.Clear(0);
        MonoBehaviour.RunFrame();
        Assert.Equal(higher, cubes.childCount);
        for (int i = 0; i < higher; i++)
        {
            Assert.True(cubes.GetChild(i).position.y > 0);
        }
    }

    [Fact]
    public void WinUnlocksNextStage()
    {
        Level level = Load(0);
        BallScript ball = Get<BallScript>("Ball");
        ball.score = 5;
        // Moved off its start so the test can see Win put it back at (0, 1, 0).
        ball.transform.position = new Vector3(-3, 2, -4);
        level.Win();
        Assert.Equal(0, ball.score);
        Assert.Equal(1, level.curLevel);
        Assert.Equal(1, Get<MainMenuScript>("MainMenu").choosedLevel);
        Assert.Equal(1, PlayerPrefs.GetInt("MaxLevel"));
        for (int i = 1; i <= 7; i++)
        {
            Assert.Equal(i == 1, Get<Image>("UnlockImg_" + i).enabled);
        }
        Assert.True(Get<Canvas>("Unlock").enabled);
        Assert.True(Get<AudioSource>("BonusSnd").isPlaying);
        Assert.Equal(new Vector3(0, 1, 0), ball.transform.position);
        Assert.False(ball.isGaming);
    }

    [Fact]
    public void EachBlockStepsBackOneUnitAndMayClimbOne()
    {
        Load(6).Add(200);
        Assert.Equal(126, cubes.childCount);
        for (int i = 1; i < 126; i++)
        {
            Vector3 a = cubes.GetChild(i - 1).position;
            Vector3 b = cubes.GetChild(i).position;
            // Each step goes one unit back along x or z, never both.
            Assert.True(b.x - a.x + b.z - a.z == -1 && b.x <= a.x && b.z <= a.z, "step " + i);
            Assert.InRange(b.y - a.y, 0, 1);
        }
    }

    [Fact]
    public void BlocksAfterFirstTwoComeFromStagePool()
    {
        Load(1).Add(30);
        for (int i = 2; i < 25; i++)
        {
            // From the third block on, stage 1 draws only types 1 and 2, stage 0 only type 1.
            Assert.Contains(Name(i), new string[] { "cube_1(Clone)", "cube_2(Clone)" });
        }
        Load(0).Add(30);
        for (int i = 2; i < 15; i++)
        {
            Assert.Equal("cube_1(Clone)", Name(i));
        }
    }

    [Fact]
    public void WinWithoutNewBestOrPictureKeepsPlaying()
    {
        Level level = Load(3);
        level.GoLevel(0);
        level.Win();
        Assert.Equal(3, PlayerPrefs.GetInt("MaxLevel"));
        Assert.False(Get<Image>("UnlockImg_1").enabled);
        Assert.True(Get<BallScript>("Ball").isGaming);

        // Winning stage 7 raises the best to 8 but shows no Unlock canvas, so play goes on.
        Load(7).Win();
        Assert.Equal(8, PlayerPrefs.GetInt("MaxLevel"));
        Assert.False(Get<Canvas>("Unlock").enabled);
        Assert.True(Get<BallScript>("Ball").isGaming);
    }
}
