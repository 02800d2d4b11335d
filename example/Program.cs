// Does the engine's part: lays out the scene that Level expects and runs its frames.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Lays the scene out by hand, since the stub's LoadScene only empties the old one, then runs
    /// one frame and returns the Level script; the tests reuse it and find these objects by name.
    /// </summary>
    public static Level LoadScene()
    {
        // Must come first: it clears all objects, scripts, pending Destroys and prefabs, so
        // anything made before it would be lost.
        SceneManager.LoadScene("Game");
        new GameObject("Cubes");
        GameObject ball = new GameObject("Ball");
        // Placed before the first frame, so BallScript's Start saves (0, 1, 0) as its reset point.
        ball.transform.position = new Vector3(0, 1, 0);
        ball.AddComponent<BallScript>();
        new GameObject("MainMenu").AddComponent<MainMenuScript>();
        GameObject levelObject = new GameObject("Level");
        levelObject.AddComponent<TextMesh>();
        Level level = levelObject.AddComponent<Level>();
        new GameObject("Unlock").AddComponent<Canvas>().enabled = false;
        for (int i = 1; i <= 7; i++)
        {
            new GameObject("UnlockImg_" + i).AddComponent<Image>().enabled = false;
        }
        new GameObject("BonusSnd").AddComponent<AudioSource>();
        // Blank placeholders for the block prefabs.
        foreach (int t in new int[] { 0, 1, 2, 4, 5, 6, 100 })
        {
            GameObject cube = new GameObject("cube_" + t);
            cube.AddComponent<CubeDefault>();
            // Only these type numbers are registered; Resources.Load of any other, such as cube_3,
            // throws in this stub.
            Resources.assets["Cubes/cube_" + t] = cube;
        }
        // First frame: each script added above has its Start called, in the order added.
        MonoBehaviour.RunFrame();
        return level;
    }

    public static void Main(string[] args)
    {
        Level level = LoadScene();
        Print();
        for (int i = 0; i < args.Length; i++)
        {
            string call = args[i];
            int n = 0;
            // Each call but win takes the next argument if it parses as an integer: "go 3 win"
            // gives "go 3" then "win", while in "clear x" both words fall to Unknown.
            if (call != "win" && i + 1 < args.Length && int.TryParse(args[i + 1], out n))
            {
                call += " " + args[++i];
            }
            Console.WriteLine("> " + call);
            if (call == "win")
            {
                level.Win();
            }
            else if (call.StartsWith("go "))
            {
                level.GoLevel(n);
            }
            else if (call.StartsWith("clear "))
            {
                level.Clear(n);
            }
            else if (call.StartsWith("add "))
            {
                if (level.Add(n) == null)
                {
                    Console.WriteLine("Add returned null: the trail is finished.");
                }
            }
            else
            {
                Console.WriteLine("Unknown call, skipped.");
                continue;
            }
            // Lets any Destroy queued by the call take effect before the blocks are listed.
            MonoBehaviour.RunFrame();
            Print();
        }
    }

    static void Print()
    {
        string shown = "none";
        // With several pictures enabled, the highest-numbered one is reported.
        for (int i = 1; i <= 7; i++)
        {
            if (GameObject.Find("UnlockImg_" + i).GetComponent<Image>().enabled)
            {
                shown = "UnlockImg_" + i;
            }
        }
        Console.WriteLine("Stage " + GameObject.Find("Level").GetComponent<TextMesh>().text
            + ", saved best " + PlayerPrefs.GetInt("MaxLevel")
            + ", isGaming " + GameObject.Find("Ball").GetComponent<BallScript>().isGaming
            + ", Unlock shown " + GameObject.Find("Unlock").GetComponent<Canvas>().enabled + " (" + shown + ")"
            + ", BonusSnd played " + GameObject.Find("BonusSnd").GetComponent<AudioSource>().isPlaying);
        Transform cubes = GameObject.Find("Cubes").transform;
        for (int i = 0; i < cubes.childCount; i++)
        {
            Transform c = cubes.GetChild(i);
            Console.WriteLine("  " + c.gameObject.name + " (" + c.position.x + ", " + c.position.y + ", " + c.position.z + ")");
        }
    }
}
