/*
 * Fades in each child floor tile according to how far above the main block's resting cells it
 * sits, and boosts the fade in a cycle while the border tutorial shows. Any tile left with
 * positive transparency reports BorderShown to Gameplay. Tiles update only while the main block
 * reports allStopped; when the game is paused outside the tutorial, every tile is cleared to 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class FloorVizualization : MonoBehaviour
{
    private List<GameObject> floor;
    private MainBlock mainBlock;

    /// <summary>
    /// Multiplier that ramps from 1 to 2 and wraps back to 1 during the border tutorial, and stays
    /// at 1 otherwise.
    /// </summary>
    private float tutorialAnimationCounter = 1;

    void Start()
    {
        floor = new List<GameObject>();
        for (int i = 0; i < transform.childCount; i++)
        {
            floor.Add(transform.GetChild(i).gameObject);
        }

        mainBlock = GetComponentInParent<MainBlock>();

    }

    void Update()
    {
        if (BaseSceneManager<Gameplay>.Instance.IsShowingBorderTutorial())
        {
            tutorialAnimationCounter += Time.deltaTime;
            if (tutorialAnimationCounter > 2.0f)
            {
                tutorialAnimationCounter = 1.0f;
            }
        }
        else
        {
            tutorialAnimationCounter = 1.0f;
        }

        foreach (GameObject g in floor)
        {
            if (!BaseSceneManager<Gameplay>.Instance.IsPaused() || BaseSceneManager<Gameplay>.Instance.IsShowingBorderTutorial())
            {

                if (mainBlock.allStopped)
                {
                    // Stays at 100 if no kinematic cell lies within 0.2 of the tile in x and z,
                    // which gives zero transparency below.
                    float minDistance = 100f;
                    for (int i = 0; i < mainBlock.Cells.Count; i++)
                    {
                        Vector3 p1 = g.transform.position;
                        Vector3 p2 = mainBlock.Cells[i].transform.position;
                        float xDif = Mathf.Abs(p1.x - p2.x);
                        float zDif = Mathf.Abs(p1.z - p2.z);
                        if (xDif < 0.2f && zDif < 0.2f && mainBlock.Cells[i].transform.parent.GetComponent<Block>().isKinematic)
                        {
                            minDistance = Mathf.Min(p1.y - p2.y, minDistance);
                        }
                    }

                    // Distance is bucketed in steps of 3.1: d = 3.1 gives 1, d = 6.2 gives 2/3, d
                    // = 12.4 gives 0, and d = 100 clamps to 0.
                    float transparency = Mathf.Clamp01(1 - ((Mathf.Round(minDistance / 3.1f) - 1) / 3f));

                    transparency = Mathf.Clamp01(transparency * tutorialAnimationCounter);
                    // The shader value therefore peaks at 0.75.
                    g.GetComponent<MeshRenderer>().material.SetFloat("_Transparency", transparency * 0.75f);

                    if (transparency > 0f)
                    {
                        BaseSceneManager<Gameplay>.Instance.BorderShown();
                    }


                }
            }
            else
            {
                g.GetComponent<MeshRenderer>().material.SetFloat("_Transparency", 0f);
            }

        }
    }
}
