/*
 * Builds a level as a chain of cubes stepping randomly downward in x or z, and handles moving to
 * the next level. GoLevel fills a weighted table of cube types and a cube limit for the chosen
 * level, then Generate clears the old cubes and lays the first batch of seven. Add extends the
 * chain from the last cube, and makeBox carries the shared counters and the last cube's position
 * and type between batches. Win advances the level, records a new maximum in PlayerPrefs with an
 * unlock screen, and rebuilds.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;
using UnityEngine.UI;

/// <summary>
/// Pairs a cube type with an integer weight; makeBox adds the type to its draw pool prob times.
/// </summary>
public class allowedType
{
    public int type;
    public int prob;

    public allowedType(int t, int p)
    {
        type = t;
        prob = p;
    }

}

public class Level : MonoBehaviour
{
    GameObject Cubes;
    /// <summary>
    /// Position and type of the most recently placed cube; Add continues the chain from here.
    /// </summary>
    Vector3 lastOne;
    int lastType;
    public ArrayList allowedTypes;
    /// <summary>
    /// Count of cubes placed in the current batch, reset by Generate and Add.
    /// </summary>
    private int current;
    /// <summary>
    /// Total cubes placed this level; compared with maxGen to pick the final cube and stop.
    /// </summary>
    public int generated;
    public int curLevel;
    public int maxLevel;
    public int maxGen = 50;
    private BallScript bs;

    public int getLevel()
    {
        return current;
    }

    void Awake()
    {
        allowedTypes = new ArrayList();
    }

    void Start()
    {
        // Cubes must be found before GoLevel, because Generate places nothing while Cubes is null.
        allowedTypes = new ArrayList();
        Cubes = GameObject.Find("Cubes");
        maxLevel = PlayerPrefs.GetInt("MaxLevel");
        Debug.Log(maxLevel);
        GoLevel(maxLevel);

        bs = GameObject.Find("Ball").GetComponent<BallScript>();
    }

    public void Clear(int y)
    {
        // Destroy is deferred to the end of the frame, so childCount and the indices stay stable
        // during this loop.
        for (int i = 0; i < Cubes.transform.childCount; i++)
        {
            if (Cubes.transform.GetChild(i).position.y <= y)
            {
                Destroy(Cubes.transform.GetChild(i).gameObject);
            }
        }

    }

    public void GoLevel(int level)
    {
        curLevel = level;
        if (allowedTypes != null)
        {
            allowedTypes.Clear();
        }
        // Levels above 6 and negative levels use the default table, which also pins curLevel to 7.
        switch (level)
        {
            case 0:
                allowedTypes.Add(new allowedType(1, 1));
                maxGen = 15;
                break;
            case 1:
                allowedTypes.Add(new allowedType(1, 4));
                allowedTypes.Add(new allowedType(2, 1));
                maxGen = 25;
                break;
            case 2:
                allowedTypes.Add(new allowedType(1, 4));
                allowedTypes.Add(new allowedType(2, 3));
                allowedTypes.Add(new allowedType(4, 1));
                maxGen = 50;
                break;
            case 3:
                allowedTypes.Add(new allowedType(1, 4));
                allowedTypes.Add(new allowedType(2, 5));
                allowedTypes.Add(new allowedType(5, 1));
                maxGen = 75;
                break;
            case 4:
                allowedTypes.Add(new allowedType(1, 2));
                allowedTypes.Add(new allowedType(2, 6));
                allowedTypes.Add(new allowedType(6, 1));
                maxGen = 75;
                break;
            case 5:
                allowedTypes.Add(new allowedType(1, 4));
                allowedTypes.Add(new allowedType(2, 5));
                allowedTypes.Add(new allowedType(5, 1));
                allowedTypes.Add(new allowedType(6, 1));
                maxGen = 100;
                break;
            case 6:
                allowedTypes.Add(new allowedType(1, 4));
                allowedTypes.Add(new allowedType(2, 5));
                allowedTypes.Add(new allowedType(4, 1));
                allowedTypes.Add(new allowedType(5, 1));
                allowedTypes.Add(new allowedType(6, 1));
                maxGen = 125;
                break;
            default:
                allowedTypes.Add(new allowedType(1, 4));
                allowedTypes.Add(new allowedType(2, 5));
                allowedTypes.Add(new allowedType(4, 1));
                allowedTypes.Add(new allowedType(5, 1));
                allowedTypes.Add(new allowedType(6, 1));
                maxGen = 125;

                curLevel = 7;
                break;

        }
        Generate();
    }

    public void Win()
    {
        GameObject.Find("Ball").GetComponent<BallScript>().score = 0;
        bool keepPlaying = true;
        // The unlock block only runs when the new level exceeds the saved maximum, so replaying an
        // old level skips it.
        curLevel++;
        GameObject.Find("MainMenu").GetComponent<MainMenuScript>().choosedLevel = curLevel;
        Debug.Log("Choosed lev = " + curLevel);
        if (maxLevel < curLevel)
        {        
            PlayerPrefs.SetInt("MaxLevel",curLevel);
            maxLevel = curLevel;
            GameObject go = GameObject.Find("Unlock");
            GameObject img = null;
            // Hides unlock images 0 to 9 so only the newly reached level's image can show.
            for (int i = 0; i < 10; i++)
            {
                img = GameObject.Find("UnlockImg_" + i);
                if (img != null)
                {
                    img.GetComponent<Image>().enabled = false;
                }
            }
            img = GameObject.Find("UnlockImg_" + curLevel);
            if (img != null)
            {
                img.GetComponent<Image>().enabled = true;
                go.GetComponent<Canvas>().enabled = true;
                GameObject.Find("BonusSnd").GetComponent<AudioSource>().Play();
                // With an unlock image shown, play is paused by setting isGaming false after the
                // rebuild.
                keepPlaying = false;
            }          
        }
        GoLevel(curLevel);
        bs.resetBall();
        GameObject.Find("Ball").GetComponent<BallScript>().isGaming = keepPlaying;         
    }

    public void Generate()
    {
        // Shows the level number counting from 1.
        GameObject.Find("Level").GetComponent<TextMesh>().text = (curLevel+1).ToString();
        if (Cubes != null)
        {
            for (int i = 0; i < Cubes.transform.childCount; i++)
            {
                Destroy(Cubes.transform.GetChild(i).gameObject);
            }
            generated = 0;
            current = 0;
            // Starts at the origin with a batch of seven cubes; the counters must be zeroed first
            // because makeBox uses them to pick the first two types and the last one.
            makeBox(0, 0, 0, 7, new Vector3(0, 0, 0), 0);
        }
    }
    // Update is called once per frame
    void Update()
    {
    }

    Vector3 getBoxCords(float x, float y, float z)
    {
        // Steps one unit back in x or z with equal chance, and raises y by one on two of the seven
        // outcomes (about 29%).
        int odd = Random.Range(0, 2);
        float nextX = odd == 0 ? x - 1 : x;
        float nextZ = odd == 1 ? z - 1 : z;
        float nextY = y;
        switch(Random.Range(0,7))
        {
            case 0:
                nextY++;
                break;
            case 1:
                nextY++;
                break;
            default:
                break;
        }

        return new Vector3(nextX, nextY, nextZ);
    }

    public CubeDefault Add(int cnt)
    {
        // Resetting current makes cnt a count of new cubes; generated keeps running so the level
        // still ends at maxGen.
        current = 0;
        Vector3 n = this.getBoxCords(lastOne.x, lastOne.y, lastOne.z);
       return makeBox((int)n.x, (int)n.y, (int)n.z, cnt, lastOne,lastType);

    }

    CubeDefault makeBox(int x, int y, int z, int cnt, Vector3 prev, int prevType)
    {
        // Once the final cube has been placed, generated is maxGen + 1 and every later call
        // returns null.
        if(generated> maxGen)
        {
            return null;
        }
        current++;
        int t;
        // The first cube is type 0 and the second type 1; from the third the type is drawn from
        // the weighted pool. Example: level 2 gives a pool of four 1s, three 2s and one 4, so type
        // 1 has a 4 in 8 chance.
        if(generated < maxGen)
        {
            if(generated == 0)
            {
                t = 0;
            }
            else if (generated == 1)
            {
                t = 1;
            }
            else { 
                ArrayList pool = new ArrayList();
                foreach(allowedType entry in allowedTypes)
                {
                    for (int i = 0; i < entry.prob; i++)
                    {
                        pool.Add(entry.type);
                    }
                }
                t = (int)pool[Random.Range(0, pool.Count)];
            }
        }
        else
        {
            // When generated reaches maxGen the cube is type 100, so with maxGen 15 a level has 16
            // cubes with type 100 last.
            t = 100;
        }
        // Loads the prefab by name from Resources, so each type number needs a matching
        // Cubes/cube_ asset.
        GameObject tempBox = (GameObject)Instantiate(Resources.Load("Cubes/cube_"+t));
        tempBox.transform.position = new Vector3(x, y, z);
        tempBox.transform.parent = Cubes.transform;
        tempBox.transform.eulerAngles = new Vector3(0, 90, 0);
        
        generated++;
        lastType = t;
        lastOne = tempBox.transform.position;
        Vector3 n = this.getBoxCords(lastOne.x, lastOne.y, lastOne.z);
        // Recursion ends after cnt cubes in this batch or at the final cube; the component
        // returned is that of the last cube placed.
        if (current >= cnt || t == 100)
        {            
            return tempBox.GetComponent<CubeDefault>(); 
        }
        else
        {
            return makeBox((int)n.x, (int)n.y, (int)n.z, cnt, new Vector3(x,y,z),t);
        }
    }
}
