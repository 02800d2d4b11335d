using UnityEngine;
using Xunit;

public class LevelTests
{
    static Transform cubes;

    static Level Load(int maxLevel)
    {
        PlayerPrefs.SetInt("MaxLevel", maxLevel);
        Level level = Program.LoadScene();
        cubes = GameObject.Find("Cubes").transform;
        return level;
    }

    static string Name(int i)
    {
        return cubes.GetChild(i).gameObject.name;
    }

    [Fact]
    public void StartResumesAtSavedStage()
    {
        Level level = Load(2);
        Assert.Equal(2, level.curLevel);
        Assert.Equal("3", GameObject.Find("Level").GetComponent<TextMesh>().text);
        Assert.Equal(7, cubes.childCount);
        Assert.Equal("cube_0(Clone)", Name(0));
        Assert.Equal("cube_1(Clone)", Name(1));
        Assert.Equal(new Vector3(0, 0, 0), cubes.GetChild(0).position);
        Assert.Equal(-1, cubes.GetChild(1).position.x + cubes.GetChild(1).position.z);
    }
}
