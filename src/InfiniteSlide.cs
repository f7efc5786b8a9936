/*
 * Builds an endless track out of prefab segments grouped into biomes. Each call to
 * GenerateNewSlideBiome picks a biome whose level window contains the current level.
 * Biome.GenerateSlide then lays that biome's pieces one distance apart from the shared currentPos,
 * adds background pieces at backgroundPos and places one generator prefab past the middle of the
 * run. Both positions live on InfiniteSlide and every biome advances them, so consecutive runs
 * join end to end. Each run's track and background go into new folder objects that CleanUp
 * destroys later, and FixedUpdate scrolls the background while the player is active.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SlidePart
{
    /// <summary>
    /// The value acts as a threshold on a 0 to 100 roll: a part is a candidate only when the roll
    /// is above it, so with 75 it qualifies on about a quarter of rolls, and with 100 or more it
    /// never does.
    /// </summary>
    public float spawnRarity;
    public GameObject part;
}

[System.Serializable]
public class Biome
{
    public string name;
    public SlidePart[] parts;
    public GameObject Entrance, Exit;
    public GameObject background;
    public Vector3 backgroundDistance, backgroundRotation, backgroundOffset;
    private int segmentNumber;
    public int minDistance, maxDistance;
    /// <summary>
    /// When set, parts are placed in array order, wrapping around, instead of being drawn at
    /// random.
    /// </summary>
    public bool fixedSeries;

    /// <summary>
    /// l is the number of slots. In random mode, slot 0 holds Entrance and the last slot holds Exit
    /// when those are set. A middle slot whose roll finds no candidate places nothing and leaves
    /// currentPos unchanged, so a run can come out shorter than l.
    /// </summary>
    public void GenerateSlide(int l, InfiniteSlide slide)
    {
        List<GameObject> candidates = new List<GameObject>();

        bool generatorPlaced = false;

        GameObject folder = new GameObject();
        // The background folder is parented under the slide's first child, the same transform
        // FixedUpdate scrolls, so these backgrounds move with the parallax; the track folder stays
        // at scene root.
        GameObject bgfolder = new GameObject();
        bgfolder.transform.SetParent(slide.transform.GetChild(0));
        bgfolder.transform.localPosition = Vector3.zero;
        bgfolder.name = name + " Background";
        folder.name = name + " " + segmentNumber;
        if (!fixedSeries)
        {
            for (int i = 0; i < l; i++)
            {
                //Spawn Start
                if (i == 0 && Entrance != null)
                {
                    // Each piece goes one distance past currentPos, and currentPos then moves onto
                    // it, so it always marks the last placed piece.
                    GameObject entrancePiece = Object.Instantiate(Entrance, slide.currentPos + slide.distance, Quaternion.identity);
                    entrancePiece.transform.SetParent(folder.transform);
                    slide.currentPos += slide.distance;

                    // Always true for i == 0.
                    if (i % 1 == 0)
                    {
                        if (background != null)
                        {
                            GameObject back = Object.Instantiate(background, slide.backgroundPos + backgroundDistance, Quaternion.identity);
                            back.transform.SetParent(bgfolder.transform);
                            back.transform.eulerAngles = backgroundRotation;
                            // The spawn position is overwritten by backgroundPos plus
                            // backgroundOffset, with offset.z turned into a downward shift: an
                            // offset of (0, 2, 3) ends up as (0, -1, 3).
                            back.transform.position = slide.backgroundPos + backgroundOffset + Vector3.up * -backgroundOffset.z;
                        }
                        slide.backgroundPos += backgroundDistance;
                    }
                }
                //Spawn Exit
                else if (i == l - 1 && Exit != null)
                {
                    GameObject exitPiece = Object.Instantiate(Exit, slide.currentPos + slide.distance, Quaternion.identity);
                    exitPiece.transform.SetParent(folder.transform);
                    slide.currentPos += slide.distance;

                    // Backgrounds are added only on even slots, roughly one per two pieces, and
                    // backgroundPos advances only when one is added.
                    if (i % 2 == 0)
                    {
                        if (background != null)
                        {
                            GameObject back = Object.Instantiate(background, slide.backgroundPos + backgroundDistance, Quaternion.identity);
                            back.transform.SetParent(bgfolder.transform);
                            back.transform.eulerAngles = backgroundRotation;
                            back.transform.position = slide.backgroundPos + backgroundOffset + Vector3.up * -backgroundOffset.z;
                        }
                        slide.backgroundPos += backgroundDistance;
                    }
                }
                else
                {
                    // For example, a roll of 40 against rarities 0, 30 and 60 leaves the first two
                    // parts, and one of them is picked with equal chance.
                    float rng = Random.Range(0f, 100f);

                    candidates.Clear();
                    foreach (SlidePart part in parts)
                    {
                        if (rng > part.spawnRarity)
                        {
                            candidates.Add(part.part);
                        }
                    }

                    if (candidates.Count > 0)
                    {
                        GameObject piece = Object.Instantiate(candidates[Random.Range(0, candidates.Count)], slide.currentPos + slide.distance, Quaternion.identity);
                        piece.transform.SetParent(folder.transform);
                        slide.currentPos += slide.distance;

                        if (i % 2 == 0)
                        {
                            if (background != null)
                            {
                                GameObject back = Object.Instantiate(background, slide.backgroundPos + backgroundDistance, Quaternion.identity);
                                back.transform.SetParent(bgfolder.transform);
                                back.transform.eulerAngles = backgroundRotation;
                                back.transform.position = slide.backgroundPos + backgroundOffset + Vector3.up * -backgroundOffset.z;
                            }
                            slide.backgroundPos += backgroundDistance;
                        }
                    }

                    



                    // The generator goes at the last placed piece, in the first middle slot past l
                    // / 2 (integer division), and it is placed even when that slot spawned
                    // nothing. With l = 3 and an Exit set, no slot qualifies, so the run has no
                    // generator.
                    if (i > l/2 && !generatorPlaced)
                    {
                        GameObject newGenerator = Object.Instantiate(slide.generator, slide.currentPos, Quaternion.identity);
                        newGenerator.transform.SetParent(folder.transform);
                        generatorPlaced = true;
                    }
                }
            }
        }
        else
        {
            // If parts is empty, no track is placed, but the generator is still placed past the
            // midpoint at the unchanged currentPos.
            int partIndex = 0;

            for(int i = 0; i < l; i++)
            {
                if(parts.Length > 0)
                {
                    GameObject piece = Object.Instantiate(parts[partIndex].part, slide.currentPos + slide.distance, Quaternion.identity);
                    piece.transform.SetParent(folder.transform);
                    slide.currentPos += slide.distance;

                    if (i % 2 == 0)
                    {
                        if (background != null)
                        {
                            GameObject back = Object.Instantiate(background, slide.backgroundPos + backgroundDistance, Quaternion.identity);
                            back.transform.SetParent(bgfolder.transform);
                            back.transform.eulerAngles = backgroundRotation;
                            // In this branch the final background position also includes
                            // backgroundDistance, one step further than in the random branch.
                            back.transform.position = slide.backgroundPos + backgroundDistance + backgroundOffset + Vector3.up * -backgroundOffset.z;
                        }
                        slide.backgroundPos += backgroundDistance;
                    }
                }

                if (i > l / 2 && !generatorPlaced)
                {
                    GameObject newGenerator = Object.Instantiate(slide.generator, slide.currentPos, Quaternion.identity);
                    newGenerator.transform.SetParent(folder.transform);
                    generatorPlaced = true;
                }

                if (partIndex + 1 < parts.Length)
                {
                    partIndex++;
                }
                else
                {
                    partIndex = 0;
                }
            }
        }

        // The coroutine runs on InfiniteSlide because Biome is not a MonoBehaviour: the track is
        // removed after 120 seconds and the background 60 seconds after that.
        slide.StartCoroutine(slide.CleanUp(folder.transform, bgfolder.transform, 120));
    }
}

public class InfiniteSlide : MonoBehaviour
{
    public static InfiniteSlide slide;

    /// <summary>
    /// currentPos is the last placed track piece, distance is the step between pieces, and
    /// backgroundPos is the anchor for the next background piece.
    /// </summary>
    public Vector3 currentPos, backgroundPos, distance;
    public float backgroundParallax;
    public Biome[] Biomes;
    public GameObject generator;
    private Transform parallaxBackground;
    public Transform moveDir;
    public int level;

    public void OnDrawGizmos()
    {
        // Draws the scroll direction as a red ray 100 units long that lasts 0.1 seconds.
        Debug.DrawRay(moveDir.position, moveDir.right * 100, Color.red, .1f);
    }

    private void Awake()
    {
        slide = this;
    }

    void Start()
    {
        // Starts one step behind the origin, so the first piece lands at this object's world
        // origin.
        currentPos = distance * -1;
        // With 5 parts and a backgroundDistance of (10, 4, 0) this gives -(10, 4, 0) * 2 / 2 + (0,
        // 2, 0) = (-10, -2, 0).
        backgroundPos = -(Biomes[0].backgroundDistance * (Biomes[0].parts.Length - 3) / 2) + (Vector3.up * Biomes[0].backgroundDistance.y / 2);
        SpawnInitialSlide();

        // FixedUpdate moves this transform, and Start runs before this component's first
        // FixedUpdate, so the reference is ready in time.
        parallaxBackground = transform.GetChild(0);
    }

    /// <summary>
    /// Re-enabling the component resumes FixedUpdate scrolling.
    /// </summary>
    public void Awaken()
    {
        enabled = true;
    }

    private void FixedUpdate()
    {
        if(SlidingPlayer.player.getActive())
        {
            parallaxBackground.position += moveDir.right * backgroundParallax * Time.deltaTime;
            // The spawn anchor moves at 1/1.05 of the background's scroll speed, so new background
            // pieces are placed against the moving background.
            backgroundPos += moveDir.right * backgroundParallax / 1.05f * Time.deltaTime;
        }
    }

    private void SpawnInitialSlide()
    {
        // The first run is sized from Biomes[0]'s part count, but the biome itself is chosen by
        // the level 0 window; level is then 2 once this returns.
        GenerateNewSlideBiome(Biomes[0].parts.Length);
        level++;
    }

    public void GenerateNewSlideBiome(int l)
    {
        List<Biome> possibleBiomes = new List<Biome>();

        foreach(Biome biome in Biomes)
        {
            // A biome qualifies when minDistance <= level < maxDistance, and a maxDistance of 0
            // means there is no upper limit.
            if (biome.minDistance <= level)
            {
                if (level < biome.maxDistance || biome.maxDistance == 0)
                {
                    possibleBiomes.Add(biome);
                }
            }
        }

        if(possibleBiomes.Count > 0)
        {
            // Fixed series always use all their parts; otherwise a biome is drawn again at random
            // and, unless that one is a fixed series, given the length l.
            Biome bRandFixed = possibleBiomes[Random.Range(0, possibleBiomes.Count)];

            if(bRandFixed.fixedSeries)
            {
                bRandFixed.GenerateSlide(bRandFixed.parts.Length, this);
            } else
            {
                Biome bRand = possibleBiomes[Random.Range(0, possibleBiomes.Count)];
                bRand.GenerateSlide(bRand.fixedSeries ? bRand.parts.Length : l, this);
            }
        }

        level++;
    }

    /// <summary>
    /// Waits seconds in one-second steps, destroys track, then waits seconds/2 more before destroying
    /// background.
    /// </summary>
    public IEnumerator CleanUp(Transform track, Transform background, int seconds)
    {
        for(int i = 0; i < seconds; i++)
        {
            // WaitForSeconds uses scaled time, so setting timeScale to 0 to pause also holds back
            // cleanup.
            yield return new WaitForSeconds(1);
        }
        Destroy(track.gameObject);
        for (int i = 0; i < seconds/2; i++)
        {
            yield return new WaitForSeconds(1);
        }
        Destroy(background.gameObject);
    }
}
