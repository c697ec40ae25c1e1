/*
 * Builds the next falling piece for a tower stacked on a 3×3 column grid. Generate sets the size
 * limits, calls GeneratePuzzle and hands the spawned Block its fall speed and tower; GetTetrisItem
 * first rebuilds the free-cell list source from the tower's cubes, then grows a connected piece
 * from a low free cell. The cells become child cubes with one random material, and the parent is
 * turned by the piece's offset from the center column.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A plain struct, so List.Contains, List.Remove and dictionary keys compare it by its three
/// fields.
/// </summary>
public struct XYZ {

	public int x;
	public int y;
	public int z;

	public XYZ(int xValue, int yValue, int zValue) {
		this.x = xValue;
		this.y = yValue;
		this.z = zValue;
	}
}

public class TetrisGenerator : MonoBehaviour
{
    [SerializeField]
	private int dimensionX = 3;
    [SerializeField]
	private int dimensionY = 3;
    [SerializeField]
	private int dimensionZ = 5;

    public float Interval;

    [SerializeField]
    private int itemMinLength = 3;
    private int itemMaxLength;
	private int itemMaxHeight;

    [SerializeField]
    private GameObject block;

    private Vector3 dist;

    [SerializeField]
    public GameObject cell;

    [SerializeField]
    public List<Material> materials;

    /// <summary>
    /// Free grid cells; starts as the full grid, is rebuilt for every piece, and loses each cell
    /// chosen.
    /// </summary>
    private List<XYZ> source = new List<XYZ>();

    public GameObject currentPuzzle;
    [SerializeField]
    public MainBlock tower;

    public float difficulty;

    private int comboCounter;

    void Start()
    {
        dist = transform.position - Camera.main.transform.position;

        for (int i = 0; i < dimensionX; i++)
        {
            for (int j = 0; j < dimensionY; j++)
            {
                for (int k = 0; k < dimensionZ; k++)
                {
                    source.Add(new XYZ(i, j, k));
                }
            }
        }
    }

    void Update()
    {
        transform.position = Camera.main.transform.position + dist;
    }

    public GameObject GeneratePuzzle()
    {
        var main = GameObject.Instantiate(block, transform.position, transform.rotation);

        var tetrisItem = GetTetrisItem(tower.GetCubePositions());

        var material = materials[Random.Range(0, materials.Count)];

        foreach (var cube in tetrisItem)
        {
            var cube_ = GameObject.Instantiate(cell, main.transform, false);

            // Grid x and y become horizontal axes centered on column 1 and z becomes height, 3.1
            // apart: cell (0, 2, 1) lands at (-3.1, 3.1, 3.1).
            cube_.transform.localPosition = new Vector3(3.1f * (cube.x - 1), 3.1f * (cube.z), 3.1f * (cube.y - 1));

            cube_.transform.localRotation = Quaternion.identity;

            cube_.GetComponent<MeshRenderer>().material = material;

            foreach (var child in cube_.GetComponentsInChildren<MeshRenderer>())
            {
                if (child.tag == "Colored")
                {
                    child.material = material;
                }
            }
        }
        
        main.transform.Rotate(0, GetBlockMassCenterAngle(tetrisItem), 0);

        return main;
    }

    public void Generate()
    {
        itemMaxLength = 4;
        // Equals 3 for any difficulty of 0 or more; only a negative one lowers it, e.g. -1 gives
        // 2.
        itemMaxHeight = Mathf.RoundToInt(Mathf.Clamp(3f + difficulty * 1, 2f, 3f));

        currentPuzzle = GeneratePuzzle();

        currentPuzzle.transform.localScale = new Vector3(1f, 1, 1f);
        currentPuzzle.transform.position = new Vector3(transform.position.x, transform.position.y + tower.currentStackLevel*2, transform.position.z);

        currentPuzzle.GetComponent<Block>().isActivated = true;
        currentPuzzle.transform.SetParent(null);
        currentPuzzle.GetComponent<Block>().velocity = GetFallSpeed();
        currentPuzzle.GetComponent<Block>().mainBlock = tower;

        Gameplay.Instance.EnableTutorialTrigger();

        tower.Blocks.Add(currentPuzzle.GetComponent<Block>());

        comboCounter = 0;
    }

	public List<XYZ> GetTetrisItem(List<Vector3> tower)
    {
        RegenerateSource(tower);

        // Integer Random.Range excludes its upper bound, hence +1: with itemMinLength 3 the length
        // is 3 or 4.
        var itemLength = Random.Range(itemMinLength, itemMaxLength + 1);

        var result = new List<XYZ>();

        var lowestItems = GetLowestItems();

        var lowestItem = lowestItems[Random.Range(0, lowestItems.Count)];

        result.Add(lowestItem);

        source.Remove(lowestItem);

        for (int i = 1; i < itemLength; i++)
        {
            // lowestItem stays the first cell, so the height limit is measured from it; when no
            // neighbour qualifies the step is skipped and the piece comes out shorter.
            List<XYZ> lowestNeighbours = GetLowestNeighbours(result, lowestItem);

            if (lowestNeighbours.Count > 0)
            {
                var item = lowestNeighbours[Random.Range(0, lowestNeighbours.Count)];

                result.Add(item);

                source.Remove(item);
            }
        }

        return result;
    }

    private List<XYZ> GetLowestItems()
	{
        Dictionary<XYZ, XYZ> lows = new Dictionary<XYZ, XYZ>();

		// Each column starts with level 2 as its cap and only free cells below replace it; the
		// Contains check then drops columns whose cap cell is not free.
		for (int i = 0; i < 3; i++)
		{
			for (int j = 0; j < 3; j++)
			{
                lows.Add(new XYZ(i, j, 0), new XYZ(i, j, 2));
			}
		}

		foreach (var cube in source)
		{
			if (cube.z < lows[new XYZ(cube.x, cube.y, 0)].z) {
				lows[new XYZ(cube.x, cube.y, 0)] = cube;
			}
		}

		var result = new List<XYZ>();

		foreach (var low in lows)
		{
			if (source.Contains(low.Value))
			{
				result.Add(low.Value);
			}
		}

        return result;
    }

    private List<XYZ> GetLowestNeighbours(List<XYZ> cubes, XYZ lowestItem)
    {
        var result = new List<XYZ>();

        foreach (var gi in source)
        {
            foreach (var ci in cubes)
            {
                // Face adjacency: equal on two axes, 1 apart on the third. A free cell touching
                // two chosen cells is added twice, doubling its pick chance.
                if (gi.x == ci.x && gi.y == ci.y && Mathf.Abs(gi.z - ci.z) == 1
                    || gi.x == ci.x && gi.z == ci.z && Mathf.Abs(gi.y - ci.y) == 1
                    || gi.y == ci.y && gi.z == ci.z && Mathf.Abs(gi.x - ci.x) == 1)
                {
                    var isLowest = true;
                    var fromBottomOrEqual = true;

                    if (gi.z > 0)
                    {
                        // Any free cell below gi in its column disqualifies it, so only each
                        // column's bottom free cell can be added.
                        for (int h = gi.z - 1; h >= 0; h--)
                        {
                            if (source.Contains(new XYZ(gi.x, gi.y, h)))
                            {
                                isLowest = false;

                                continue;
                            }
                        }

                        // With itemMaxHeight 3 and a first cell at z 1, z 3 passes and z 4 is
                        // rejected.
                        if (gi.z - lowestItem.z > itemMaxHeight - 1)
                        {
                            fromBottomOrEqual = false;
                        }
                    }
                    if (isLowest)
                    {
                        if (fromBottomOrEqual)
                        {
                            result.Add(gi);
                        }
                    }
                }
            }
        }

        return result;
    }

    public List<XYZ> GetRestTetrisItems()
    {
        return source;
    }

    private void RegenerateSource(List<Vector3> tower)
    {
        var lows = new Dictionary<XYZ, XYZ>();

        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                lows.Add(new XYZ(i, j, 0), new XYZ(i, j, 0));
            }
        }

        foreach (var b in tower)
        {
            // Positions 3.1, 0 and -3.1 map to columns 0, 1 and 2, and height 1.8 to level 1; a
            // column outside 0..2 makes the lookup throw.
            var x = Mathf.RoundToInt((b.x - 3.1f) / (-3.1f));
            var y = Mathf.RoundToInt((b.z - 3.1f) / (-3.1f));
            var z = Mathf.RoundToInt((b.y - 1.8f) / 3.1f) + 1;

            if (z > lows[new XYZ(x, y, 0)].z)
            {
                lows[new XYZ(x, y, 0)] = new XYZ(x, y, z);
            }
        }

        var minZ = lows[new XYZ(0, 0, 0)].z;
        var maxZ = lows[new XYZ(0, 0, 0)].z;

        foreach (var l in lows)
        {
            if (l.Value.z < minZ)
            {
                minZ = l.Value.z;
            }

            if (l.Value.z > maxZ)
            {
                maxZ = l.Value.z;
            }
        }

        source = new List<XYZ>();

        // Each column gets levels from its top value to maxZ + dimensionZ - 1, shifted down by
        // minZ: tops 0 and 2 with dimensionZ 5 give 0..6 and 2..6.
        foreach (var l in lows)
        {
            for (int i = l.Value.z; i < maxZ + dimensionZ; i++)
            {
                source.Add(new XYZ(l.Value.x, l.Value.y, i - minZ));
            }
        }
    }

    /// <summary>
    /// Sums offsets from the center column and picks a quarter turn by sign: cells (0,0), (0,1),
    /// (1,0) sum to (-2, -2) and give 90, while all-zero sums give 180.
    /// </summary>
    private float GetBlockMassCenterAngle(List<XYZ> item)
    {
        float centerX = 0;
        float centerY = 0;

        foreach (var element in item)
        {
            centerX += element.x - 1;
            centerY += element.y - 1;
        }

        if (centerX < 0)
        {
            if (centerY < 0)
            {
                return 90;
            }
            return 0;
        }

        if (centerY > 0)
        {
            return 270;
        }
        return 180;   
    }

    public float GetFallSpeed()
    {
        // Difficulty 0.5 gives 9 + 13 = 22.
        return 9f + difficulty*26f;
    }

    public float GetFastFallSpeed()
    {
        // During the swipe tutorial fast fall returns the normal fall speed instead.
        if(Gameplay.Instance.IsShowingControlsTutorialSwipe())
        {
            return GetFallSpeed();
        }

        return 125f;
    }

    public void IterateComboCounter()
    {
        comboCounter++;
    }

    public int GetCurrentComboLevel()
    {
        return comboCounter;
    }
}
