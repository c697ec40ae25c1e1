/*
 * Moves a falling piece of cells downward in several sub-steps per CustomUpdate call, stops it on
 * meeting a lower cell or the floor height, then snaps it to a 3.1-unit vertical grid. On landing
 * it joins the Base layer, is reparented under the MainBlock's parentBlock and reports its cell
 * count for score once. While falling it raycasts down from each cell to place a showcase marker
 * on the Base surface below. A running swipeCoroutine on the MainBlock defers attachment: the
 * block is held kinematic and paused until the swipe ends, then falls again.
 */
using System.Collections.Generic;
using UnityEngine;

public class Block : MonoBehaviour {
    /// <summary>
    /// When false, UpdatePosition neither moves nor snaps the block.
    /// </summary>
    public bool isActivated = true;

    public GameObject parentBlock;
    public GameObject showcasePrefab;
    /// <summary>
    /// Fall speed in units per second; contact with a block faster than 5 lowers it to that block's
    /// speed if smaller.
    /// </summary>
    public float velocity;
    /// <summary>
    /// Once true, sub-steps snap the block to the grid instead of moving it down.
    /// </summary>
    public bool isKinematic;
    /// <summary>
    /// Marks a contact that happened during a swipe; CustomUpdate clears it together with
    /// isKinematic once the swipe ends.
    /// </summary>
    public bool paused;
    /// <summary>
    /// Ensures the cell count is added to the score once per block.
    /// </summary>
    public bool ScoreEarned;

    GameObject main;
    /// <summary>
    /// Cached child cells; RefreshCells must be called after cells are added or removed.
    /// </summary>
    Cell[] cellList;
    /// <summary>
    /// One marker per cell, created at Start and indexed in step with cellList.
    /// </summary>
    private List<GameObject> showcasePrefabList;
    private int cellsCount;
    bool showcaseActive = true;
    public MainBlock mainBlock;
    /// <summary>
    /// Ends the sub-step loop for the current CustomUpdate call; reset to false at its start.
    /// </summary>
    public bool stopUpdate;

    // Use this for initialization
    void Start () {
        main = FindObjectOfType<MainBlock>().gameObject;

        RefreshCells();
        cellsCount = cellList.Length;
        showcasePrefabList = new List<GameObject>(cellsCount);
        for (int i = 0; i < cellsCount; i++)
        {
            showcasePrefabList.Add(Instantiate(showcasePrefab, this.transform, false));
            showcasePrefabList[i].SetActive(false);
        }

    }

    public void RefreshCells()
    {
        cellList = GetComponentsInChildren<Cell>();
    }

    public void CustomUpdate()
    {
        if (Gameplay.Instance.IsPaused())
        {
            return;
        }

        // An emptied block is queued on the MainBlock for removal; the rest of this call still
        // runs.
        if (cellList.Length == 0)
        {
            mainBlock.BlocksToRemove.Add(this);
        }

        // Sub-step multiplier: 6, raised to 15 on devices with at least 4000 MB of memory.
        int speed = 6;
        if (SystemInfo.systemMemorySize >= 4000)
        {
            speed = 15;
        }

        // Example: deltaTime 0.016, velocity 100, speed 15 gives 0.016*100/3.1*15 = 7.74, rounded
        // to 8 sub-steps; slow blocks are clamped up to 2.
        int NumSteps = Mathf.Clamp(Mathf.RoundToInt(Time.deltaTime * velocity / 3.1f * speed), 2, 30); // number of DownstairsStep's per Step

        stopUpdate = false;
        // Null while the block is not yet a child of any MainBlock, which is what allows the
        // reparenting below.
        MainBlock mainBlockLocal = GetComponentInParent<MainBlock>();
        for (int n = 0; n < NumSteps; n++)
        {
            if (!stopUpdate)
            {
                if (!isKinematic)
                {
                    if (n > 0)
                    {
                        // The first sub-step does not move, so the divisor is NumSteps-1; with 8
                        // sub-steps the block moves 7 times by velocity*deltaTime/7, totalling one
                        // frame's fall.
                        UpdatePosition((1.0f - 1.0f / NumSteps) * NumSteps);
                    }
                    for (int i = 0; i < cellList.Length; i++)
                    {
                        Vector3 cellPos1 = cellList[i].transform.position;
                        // A cell below 1.8, the centre height of the lowest row, means the block
                        // has reached the floor.
                        if (cellPos1.y < 1.8f)
                        {
                            isKinematic = true;
                        }
                        if (!isKinematic)
                        {
                            bool added = false;
                            GameObject supportCell = gameObject;
                            foreach (Cell cell in mainBlock.Cells)
                            {
                                Vector3 cellPos2 = cell.transform.position;
                                if (cell != cellList[i])
                                {
                                    Vector3 v = cellPos2 - cellPos1;
                                    // Any other cell within 3 units and lower counts as support.
                                    // The last match found becomes supportCell.
                                    if (v.magnitude < 3.0f)
                                    {
                                        if (cellPos1.y > cellPos2.y)
                                        {
                                            added = true;
                                            supportCell = cell.gameObject;
                                        }
                                    }
                                    // Threshold is 1.6 plus one sub-step of 3.1/NumSteps, e.g.
                                    // 1.9875 for 8 sub-steps; the block joins mainBlock only when
                                    // no swipe runs, otherwise it merely stops stepping.
                                    if ((cellPos1.y - cellPos2.y <= 1.6f + 3.1f / NumSteps) && (mainBlock.swipeCoroutine == null && mainBlockLocal == null))
                                    {
                                        transform.parent = mainBlock.transform;
                                        stopUpdate = true;
                                    }
                                    else if ((cellPos1.y - cellPos2.y <= 1.6f + 3.1f / NumSteps) && mainBlockLocal == null)
                                    {
                                        stopUpdate = true;
                                    }
                                }
                            }
                            // A lower cell within 3 units is handled as a trigger contact through
                            // its BoxCollider, then stepping stops for this call.
                            if (added)
                            {
                                Collider other = supportCell.GetComponent<BoxCollider>();
                                OnTriggerEnterCustom(other);
                                stopUpdate = true;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    if (n > 0)
                    {
                        // Already kinematic: each later sub-step re-snaps the block to the grid.
                        UpdatePosition(NumSteps);
                    }
                }
            }
        }
        // After the swipe finishes, a block paused by it is released to fall again.
        if (paused && mainBlock.swipeCoroutine == null)
        {
            isKinematic = false;
            paused = false;
        }

        //Find nearby platform and show showcase:
        int layerMask = LayerMask.GetMask("Base");
        int layer = LayerMask.NameToLayer("Base");
        if (!isKinematic && gameObject.layer != layer)
        {
            for (int i = 0; i < cellList.Length; i++)
            {
                Vector3 cellPos1 = cellList[i].transform.position;
                RaycastHit hit;
                Ray ray = new Ray(cellPos1, -Vector3.up);
                // Only Base colliders within 1000 units below are hit; a cell with no hit keeps
                // its marker as it was.
                if (Physics.Raycast(ray, out hit, 1000f, layerMask))
                {
                    showcasePrefabList[i].SetActive(true);
                    showcaseActive = true;
                    showcasePrefabList[i].transform.position = hit.point;
                }
            }
        }
        else
        {
            // Markers are hidden in one pass after landing; showcaseActive keeps this from
            // repeating each call.
            if (showcaseActive)
            {
                showcasePrefabList.ForEach(showcase =>
                {
                    if (showcase.activeSelf)
                    {
                        showcase.SetActive(false);
                    }
                });
                showcaseActive = false;
            }
        }
    }

    private void Update()
    {
       
    }

    /// <summary>
    /// The argument divides one frame's fall distance; the kinematic branch ignores it.
    /// </summary>
    void UpdatePosition(float NumSteps)
    {
        if (isActivated)
        {
            if (!isKinematic)
            {
                transform.position -= new Vector3(0, velocity * Time.deltaTime / NumSteps, 0);
            }
            else
            {
                Vector3 p = transform.position;
                float y = p.y;
                // Rounds to the nearest row of height 3.1 above 1.8; example: y 7.3 gives
                // (7.3-1.8)/3.1 = 1.77, row 2, so y becomes 8.0.
                float stackId = Mathf.Round((y - 1.8f) / 3.1f);
                transform.position = new Vector3(p.x, stackId * 3.1f + 1.8f, p.z);
            }
        }
    }

    public static void SetLayerRecursively(GameObject obj, int newLayer)
    {
        // Null objects and null children are skipped; each child is handled depth-first.
        if (null == obj)
        {
            return;
        }

        obj.layer = newLayer;

        foreach (Transform child in obj.transform)
        {
            if (null == child)
            {
                continue;
            }
            SetLayerRecursively(child.gameObject, newLayer);
        }
    }

    /// <summary>
    /// Same attachment as OnTriggerEnter, called from CustomUpdate with a support cell's collider,
    /// but it keeps the current velocity and plays no sound.
    /// </summary>
    void OnTriggerEnterCustom(Collider other)
    {
        int layer = LayerMask.NameToLayer("Base");
        if (other.gameObject.GetComponentInParent<Block>() && other.gameObject.GetComponentInParent<Block>().velocity > 5.0f)
        {
            velocity = Mathf.Min(velocity, other.gameObject.GetComponentInParent<Block>().velocity);
        }

        if (other.gameObject.layer == layer)
        {
            // Attaches only to Base-layer objects under a MainBlock whose parentBlock is set.
            if (other.gameObject.GetComponentInParent<MainBlock>() && other.gameObject.GetComponentInParent<MainBlock>().parentBlock != null)
            {
                MainBlock mainBlock = other.gameObject.GetComponentInParent<MainBlock>();
                GameObject mainBlockPB = mainBlock.parentBlock;
                // During a swipe attachment is deferred: the block is frozen and paused, and
                // CustomUpdate releases it after the swipe.
                if (mainBlock.swipeCoroutine != null)
                {
                    paused = true;
                    stopUpdate = true;
                    isKinematic = true;
                }
                else
                {
                    isKinematic = true;
                    SetLayerRecursively(gameObject, layer);

                    if (!ScoreEarned)
                    {
                        Gameplay.Instance.ScoreEarned(GetComponentsInChildren<Cell>().Length);
                        ScoreEarned = true;
                    }

                    // Reparenting makes the landed block move with the structure it joined.
                    transform.parent = mainBlockPB.transform;
                    parentBlock = mainBlockPB;
                }
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        int layer = LayerMask.NameToLayer("Base");
        if (other.gameObject.GetComponentInParent<Block>() && other.gameObject.GetComponentInParent<Block>().velocity > 5.0f)
        {
            velocity = Mathf.Min(velocity, other.gameObject.GetComponentInParent<Block>().velocity);
        }

        if (other.gameObject.layer == layer)
        {
            if (other.gameObject.GetComponentInParent<MainBlock>() && other.gameObject.GetComponentInParent<MainBlock>().parentBlock != null)
            {
                MainBlock mainBlock = other.gameObject.GetComponentInParent<MainBlock>();
                GameObject mainBlockPB = mainBlock.parentBlock;
                if (mainBlock.swipeCoroutine != null)
                {
                    paused = true;
                    stopUpdate = true;
                    isKinematic = true;
                }
                else
                {
                    isKinematic = true;
                    // Physics-trigger landing also resets the fall speed from the generator and
                    // plays the landing sound.
                    velocity = this.mainBlock.generator.GetFallSpeed();

                    if (!ScoreEarned)
                    {
                        Gameplay.Instance.ScoreEarned(GetComponentsInChildren<Cell>().Length);
                        ScoreEarned = true;
                    }

                    SetLayerRecursively(gameObject, layer);
                    transform.parent = mainBlockPB.transform;

                    parentBlock = mainBlockPB;
                    mainBlock.downSound.Play();
                }
            }
        }
    }

    /// <summary>
    /// Keeps attaching while overlapping once no swipe is running, which catches blocks that
    /// touched during a swipe; it adds no score and plays no sound.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        int layer = LayerMask.NameToLayer("Base");
        if (other.gameObject.GetComponentInParent<Block>() && other.gameObject.GetComponentInParent<Block>().velocity > 5.0f)
        {
            velocity = Mathf.Min(velocity, other.gameObject.GetComponentInParent<Block>().velocity);
        }

        if (other.gameObject.layer == layer)
        {

            if (other.gameObject.GetComponentInParent<MainBlock>() && other.gameObject.GetComponentInParent<MainBlock>().parentBlock != null)
            {
                MainBlock mainBlock = other.gameObject.GetComponentInParent<MainBlock>();
                GameObject mainBlockPB = mainBlock.parentBlock;
                if (mainBlock.swipeCoroutine == null)
                {
                    isKinematic = true;
                    SetLayerRecursively(gameObject, layer);

                    transform.parent = mainBlockPB.transform;
                    parentBlock = mainBlockPB;
                }
            }
        }
    }
}
