/*
 * Runs the rotating stack of pieces. Each frame it reads input when allowed, eases the camera
 * toward the stack height and, when unpaused, rebuilds its cell list, updates blocks and checks
 * the field. The check sorts settled cells into height levels and clears the lowest level holding
 * nine or more cells. Blocks that span that level are split, and every block under this object is
 * set falling again. Once all listed blocks stay kinematic past 0.11 s with no rotation running,
 * it saves and asks the generator for the next piece.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Construction block scripting
/// </summary>
public class MainBlock : MonoBehaviour {

    /// <summary>
    /// Parent for construction 
    /// </summary>
    public GameObject parentBlock;

    /// <summary>
    /// Main game camera
    /// </summary>
    public GameObject camera;

    /// <summary>
    /// Prefab for construction
    /// </summary>
    [SerializeField]
    private GameObject block = default(GameObject);

    /// <summary>
    /// Particle system that will playOn every line execution
    /// </summary>
    public PSColorSwitcher ps;

    /// <summary>
    /// Lists of cells
    /// </summary>
    private List<Cell>[] CellsToRemove;
    public List<Cell> Cells;
    /// <summary>
    /// These blocks receive CustomUpdate each unpaused frame. The list is filled by RefreshBlocks
    /// and by block splits in CheckField.
    /// </summary>
    public List<Block> Blocks;
    /// <summary>
    /// Removal waits until after the update loop, because changing Blocks while it is being
    /// enumerated throws.
    /// </summary>
    public List<Block> BlocksToRemove;

    /// <summary>
    /// This is the highest level index holding an accepted settled cell. RefreshGeneration raises
    /// it, each cleared level lowers it by one, and it sets the camera target.
    /// </summary>
    public int currentStackLevel;
    public List<Vector3> cubeNaturalPositions;
    /// <summary>
    /// Holds the accepted cells in this object's axes. They are used to drop overlapping cells and
    /// are returned by GetCubePositions.
    /// </summary>
    private List<Vector3> cubePositions;

    private float lastTouchTime = 0f;
    private bool swiped = false;
    private bool tapped = false;
    private float downTouchTime = 0;
    /// <summary>
    /// Armed on the first frame that finds every block stopped, so one level scan is requested once
    /// the stop timer passes 0.01 s.
    /// </summary>
    private bool checkFieldOnce = false;

    /// <summary>
    /// The minimum pointer speed that counts as a swipe, in pixels per second, measured between
    /// consecutive frames.
    /// </summary>
    [SerializeField] private float swipeSpeed;
    [SerializeField] private float tapMaxLength;
    [SerializeField]
    private float tapMinDuration;

    private Vector2 lastTouchPos = new Vector2(0, 0);
    private Vector2 downTouchPos = new Vector2(0, 0);

    /// <summary>
    /// Pending rotations in arrival order: 1 plays MoveLeft and -1 plays MoveRight.
    /// </summary>
    private List<int> swipeStack = new List<int>();
    /// <summary>
    /// Non-null while a rotation runs, which holds back both the next rotation and the next piece
    /// spawn.
    /// </summary>
    public Coroutine swipeCoroutine;

    [SerializeField] public AudioSource downSound;
    [SerializeField] public AudioSource swipeSound;
    /// <summary>
    /// CheckField picks one of these by the generator's combo level. Levels 0 to 5 map in order
    /// from goodSound to goodG6, and any other level uses goodSound.
    /// </summary>
    [SerializeField] public AudioSource goodSound;
    [SerializeField] public AudioSource goodGoodSound;
    [SerializeField] public AudioSource goodGoodGoodSound;
    [SerializeField] public AudioSource goodG4;
    [SerializeField] public AudioSource goodG5;
    [SerializeField] public AudioSource goodG6;

    [SerializeField]
    public TetrisGenerator generator;

    /// <summary>
    /// Runs at the first frame
    /// </summary>
    void Awake() {
        currentStackLevel = 0;
        // There is one bucket per height level. Fifty are made, while RefreshGeneration and
        // CheckField use indices 0 to 19.
        CellsToRemove = new List<Cell>[50];
        cubePositions = new List<Vector3>();
        cubeNaturalPositions = new List<Vector3>();
        Cells = new List<Cell>();
        for (int i = 0; i < 50; i++) {
            CellsToRemove[i] = new List<Cell>();
        }
    }

    /// <summary>
    /// Runs every frame
    /// </summary>
    void Update() {
        // Handle inputs
        if (!BaseSceneManager<Gameplay>.Instance.IsPaused() || BaseSceneManager<Gameplay>.Instance.IsShowingControlsTutorialSwipe() ||
            BaseSceneManager<Gameplay>.Instance.IsShowingControlsTutorialTap())
        {
            // Input is read when unpaused, and also while paused if a swipe or tap controls
            // tutorial is showing.
            UpdateInput();
        }
        if (!BaseSceneManager<Gameplay>.Instance.IsPaused() || BaseSceneManager<Gameplay>.Instance.IsShowingBorderTutorial()) {
            // The camera moves 10% of the remaining way each frame toward height 58 + 2 per level;
            // zoom eases the same way toward 21 + 1.4 per level. At level 5 the targets are 68 and
            // 28.
            var cameraPositionNew = Mathf.Lerp(camera.transform.localPosition.y, 58 + currentStackLevel * 2f, 0.1f);
            camera.transform.localPosition = new Vector3(camera.transform.localPosition.x, cameraPositionNew, camera.transform.localPosition.z);
            camera.GetComponent<Camera>().orthographicSize = Mathf.Lerp(camera.GetComponent<Camera>().orthographicSize, 21 + currentStackLevel * 1.4f, 0.1f);
        }

        if (!BaseSceneManager<Gameplay>.Instance.IsPaused()) {
            // Update main block cell list
            RefreshCells();

            // Update main block individual block list
            UpdateBlocks();

            // Check Field
            CheckField();
        }
    }

    void UpdateBlocks()
    {
        // Update blocks
        foreach (var block in Blocks)
        {
            // After every block runs its step, the blocks listed in BlocksToRemove are taken out
            // of Blocks and destroyed, and that list is emptied.
            block.CustomUpdate();
        }
        foreach (var block in BlocksToRemove)
        {
            Blocks.Remove(block);
            Destroy(block.gameObject);
        }
        BlocksToRemove.Clear();
    }

    /// <summary>
    /// Refresh all cells in construction
    /// </summary>
    public void RefreshCells()
    {
        Cells.Clear();
        Cells.AddRange(GetComponentsInChildren<Cell>().ToList());
    }

    /// <summary>
    /// Refresh all individual blocks in construction
    /// </summary>
    public void RefreshBlocks()
    {
        // Finds every Block in the scene, not only children, links each one to this object and
        // adds it to Blocks unless it is already listed.
        var blocks = FindObjectsOfType<Block>();
        foreach (var block in blocks)
        {
            block.mainBlock = this;
            if (!Blocks.Contains(block))
            {
                Blocks.Add(block);
            }
        }
    }

    public void RefreshGeneration()
    {
        // Runs only when a scan was requested, and clears the request so it runs once per request.
        if (checkfield == false) return;

        cubePositions.Clear();
        RefreshCells();

        cubeNaturalPositions.Clear();
        checkfield = false;

        foreach (var cell in Cells.ToArray())
        {
            var block = cell.GetComponentInParent<Block>();
            if (block)
            {
	            // Only cells of kinematic blocks are placed into levels; cells of falling blocks
	            // are skipped.
	            if (!block.isKinematic)
	            	continue;

                var position = cell.transform.position;
                // Level i accepts a cell whose y lies within 0.3 of i*3.1+1.8. A y of 8.1 falls in
                // level 2 (8.0), while a y of 9.0 matches no level.
                for (int i = 0; i < 20; i++)
                {
                    if (position.y < 0)
                    {
                        cell.transform.parent = null;
	                            cell.GetComponent<BoxCollider>().enabled = false;
                        DestroyImmediate(cell.gameObject);
                        Debug.Log("!!!!! HUJ < 0 !!!!!!");
                        block.RefreshCells();
                        break;
                    }
                    var relPosition = GetRelativePosition(position);
                    if (Mathf.Abs(position.y - (i * 3.1f + 1.8f)) < 0.3f)
                    {
                        bool isDestroy = false;
                        // A cell within 0.1 of an already accepted position, in this object's
                        // axes, is destroyed so overlapping cells are not counted twice.
                        foreach (var vector3 in cubePositions)
                        {
                            if ((vector3 - relPosition).magnitude < 0.1f)
                            {
                                cell.transform.parent = null;
                                cell.GetComponent<BoxCollider>().enabled = false;
                                DestroyImmediate(cell.gameObject);
                                isDestroy = true;
                                block.RefreshCells();
                                Debug.Log("!!!!! HUJ !!!!!!");
                                break;
                            }
                        }
                        if (isDestroy == false)
                        {
                            cubeNaturalPositions.Add(cell.transform.position);
                            if (cell.GetComponentInParent<Block>().isKinematic)
                            {
                                currentStackLevel = Mathf.Max(i, currentStackLevel);
                            }
                            CellsToRemove[i].Add(cell);
                            cubePositions.Add(relPosition);
                        }
                    }
                }
            }
        }
    }

    private void CheckField()
    {
        RefreshGeneration();

        for (int i = 0; i < 20; i++)
        {
            // Nine or more cells clear a level. The score is 9 however many cells there are, and
            // the break below clears at most one level per call.
            if (CellsToRemove[i].Count >= 9)
            {
                ps.Play();
                BaseSceneManager<Gameplay>.Instance.ScoreEarned(9);
                if (generator.GetCurrentComboLevel() == 0)
                {
                    goodSound.Play();
                }
                else if (generator.GetCurrentComboLevel() == 1)
                {
                    goodGoodSound.Play();
                }
                else if (generator.GetCurrentComboLevel() == 2)
                {
                    goodGoodGoodSound.Play();
                }
                else if (generator.GetCurrentComboLevel() == 3)
                {
                    goodG4.Play();
                }
                else if (generator.GetCurrentComboLevel() == 4)
                {
                    goodG5.Play();
                }
                else if (generator.GetCurrentComboLevel() == 5)
                {
                    goodG6.Play();
                }
                else
                {
                    goodSound.Play();
                }
                generator.IterateComboCounter();

                foreach (var cell in CellsToRemove[i])
                {
                    if (cell.transform.parent && cell.transform.parent.GetComponent<Block>())
                    {
                        cell.transform.parent.GetComponent<Block>().isKinematic = false;
                    }

                    var block = cell.GetComponentInParent<Block>();

                    var allCells = block.GetComponentsInChildren<Cell>();

                    List<Cell> cellsTopList = new List<Cell>();
                    List<Cell> cellsBotList = new List<Cell>();

                    // The block's other cells are split into those more than 0.1 above this cell
                    // and those more than 0.1 below; cells at the same height go into neither
                    // list.
                    foreach (var _cell in allCells)
                    {
                        if (_cell.transform.position.y > cell.transform.position.y + 0.1f)
                        {
                            cellsTopList.Add(_cell);
                        }
                        else if (_cell.transform.position.y < cell.transform.position.y - 0.1f)
                        {
                            cellsBotList.Add(_cell);
                        }
                    }

                    // A block with cells both above and below the cleared one is split. The upper
                    // cells move into a new falling instance of the block prefab, which joins
                    // Blocks, and the lower cells stay. In a vertical three-cell block cleared in
                    // the middle, the top cell moves and the bottom one stays.
                    if (cellsBotList.Count > 0 && cellsTopList.Count > 0)
                    {
                        var newBlock = Instantiate(this.block, block.transform.position, block.transform.rotation);
                        newBlock.GetComponent<Block>().ScoreEarned = true;
                        newBlock.GetComponent<Block>().isActivated = true;
                        newBlock.transform.SetParent(transform);
                        foreach (var _cell in cellsTopList)
                        {
                            _cell.transform.parent = newBlock.transform;
                        }
                        Block.SetLayerRecursively(newBlock, 0);
                        newBlock.GetComponent<Block>().isKinematic = false;
                        newBlock.GetComponent<Block>().velocity = generator.GetFallSpeed();
                        newBlock.GetComponent<Block>().mainBlock = this;
                        Blocks.Add(newBlock.GetComponent<Block>());
                        newBlock.GetComponent<Block>().RefreshCells();
                    }
                    cellsBotList.Clear();
                    cellsTopList.Clear();
                    cell.GetComponent<BoxCollider>().enabled = false;
                    cell.transform.parent = null;
                    DestroyImmediate(cell.gameObject);
                    block.RefreshCells();
                }

                // After a clear, every block under this object becomes non-kinematic at the
                // generator's fall speed and is moved to layer 0.
                var blocks = gameObject.GetComponentsInChildren<Block>();
                foreach(var block in blocks)
                {
                    block.isKinematic = false;
                    block.velocity = generator.GetFallSpeed();
                    Block.SetLayerRecursively(block.gameObject, 0);
                }
                checkfield = true;
                stoppedCounter = 0;
                RefreshCells();
                currentStackLevel--;
                break;
            }
        }

        for (int i = 0; i < 20; i++)
        {
            CellsToRemove[i].Clear();
        }



        allStopped = true;
        foreach (var block in Blocks)
        {
            if (!block.isKinematic)
            {
                allStopped = false;
            }
        }
        if (allStopped && stoppedCounter == 0)
        {
            checkFieldOnce = true;
        }
        if (allStopped)
        {
            // Trace at 60 fps with no clear: the first stopped frame reaches 0.0167 s and requests
            // a scan, and the next frame's scan consumes that request. By the seventh frame the
            // counter is 0.1167 s, past 0.11, so the next piece is generated.
            stoppedCounter += Time.deltaTime;
            if (stoppedCounter >= 0.01f && checkFieldOnce)
            {
                checkfield = true;
                checkFieldOnce = false;
            }
        }
        else
        {
            stoppedCounter = 0;
        }

        if (stoppedCounter > 0.11f)
        {
            if (checkfield == false && swipeCoroutine == null)
            {
				// Set true only so RefreshGeneration's guard passes. That call clears it again and
				// refreshes the levels and the stack height before the save and the next piece.
				checkfield = true;
                RefreshGeneration();
                BaseSceneManager<SaveUtil>.Instance.SaveGame();
                generator.Generate();
                stoppedCounter = 0;
            }
        }
    }

    public bool allStopped = true;
    public bool checkfield = true;
    private float stoppedCounter = 0;


    /// <summary>
    /// Counts frames in which a swipe is queued and no rotation runs. A swipe starts only at a
    /// count of 2, and the count is then reset and incremented, so the first queued swipe starts on
    /// the third such frame.
    /// </summary>
    int waitForOneFrame = 0;
    /// <summary>
    /// Handle inputs
    /// </summary>
    private void UpdateInput() {
        // Mouse Down
        if (Input.GetMouseButtonDown(0)) {
            downTouchPos = Input.mousePosition;
            downTouchTime = Time.time;
            lastTouchPos = downTouchPos;
            lastTouchTime = downTouchTime;
            swiped = false;
            tapped = false;
        }

        // Mouse Down
        if (Input.GetMouseButton(0)) {
            if (!swiped) {
                if (!tapped) {
                    float distance = (new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0) - new Vector3(lastTouchPos.x, lastTouchPos.y, 0)).magnitude;
                    // On the press frame lastTouchTime equals Time.time, so this value is 0 and
                    // the speed is 0/0, which is NaN. NaN fails the test below, so no swipe is
                    // taken on that frame.
                    float deltaTime = Time.time - lastTouchTime;

                    float touchSpeed = distance / deltaTime;

                    // Mathf.Sign gives 1 for zero, so appliedSide is never 0. Mostly vertical
                    // motion is mapped by screen half: up on the right half or down on the left
                    // half gives 1, and anything else gives -1.
                    float appliedSide = Mathf.Sign(Input.mousePosition.x - lastTouchPos.x);
                    if (Mathf.Abs(Input.mousePosition.y - lastTouchPos.y) > Mathf.Abs((Input.mousePosition.x - lastTouchPos.x))) {
                        if ((Input.mousePosition.y > lastTouchPos.y && Input.mousePosition.x > Screen.width / 2) || (Input.mousePosition.y < lastTouchPos.y && Input.mousePosition.x < Screen.width / 2))
                            appliedSide = 1;
                        else
                            appliedSide = -1;
                    }

                    lastTouchPos = Input.mousePosition; // sets start touch position
                    lastTouchTime = Time.time;

                    // swiped stays true until the next press, so one press yields at most one
                    // swipe.
                    if (touchSpeed > swipeSpeed) // checks if swipe speed is larger than min swipe speed. If not then it is a drag not swipe
                    {
                        if (appliedSide > 0) {
                            swipeStack.Add(1);
                            swiped = true;
                        }
                        else if (appliedSide < 0) {
                            swipeStack.Add(-1);
                            swiped = true;
                        }
                    }
                    // Holding past tapMinDuration sets every Block without a parent transform to
                    // the fast-fall speed. tapped then ends the checks for this press and rules
                    // out a tap on release.
                    if (Time.time - downTouchTime >= tapMinDuration) {
                        var allBlocks = FindObjectsOfType<Block>();
                        foreach (var block in allBlocks) {
                            if (block.transform.parent == null) {
                                block.velocity = generator.GetFastFallSpeed();
                            }
                        }

                        tapped = true;
                    }
                }
            }
        }
        //Mouse up
        if (Input.GetMouseButtonUp(0)) {
            lastTouchPos = new Vector2(0, 0);
            lastTouchTime = 0;

            var magnitude = (new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0) - new Vector3(downTouchPos.x, downTouchPos.y, 0)).magnitude;
            // A release within tapMaxLength pixels of the press, with no swipe or hold during the
            // press, counts as a tap and applies the same fast fall.
            if (magnitude < tapMaxLength && !swiped && !tapped) {
                var allBlocks = FindObjectsOfType<Block>();
                foreach (var block in allBlocks)
                {
                    if (block.transform.parent == null)
                    {
                        block.velocity = generator.GetFastFallSpeed();
                    }
                }
            }
        }

        //Handling keyboard inputs (only for testing purposes)
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            swipeStack.Add(1);
        }
        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            swipeStack.Add(-1);
        }
        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            var allBlocks = FindObjectsOfType<Block>();
            foreach (var block in allBlocks)
            {
                if (block.transform.parent == null)
                {
                    block.velocity = generator.GetFastFallSpeed();
                }
            }
        }

        //Handling swipes
        if (swipeStack.Count > 0 && swipeCoroutine == null)
        {
            if (waitForOneFrame == 2)
            {
                waitForOneFrame = 0;
                int swipeDirection = swipeStack[0];
                swipeStack.RemoveAt(0);

                if (swipeDirection < 0)
                {
                    swipeCoroutine = StartCoroutine(MoveRight());
                }
                else
                {
                    swipeCoroutine = StartCoroutine(MoveLeft());
                }
                swipeSound.Play();
            }
            waitForOneFrame++;
        }
    }

    /// <summary>
    /// Rotate whole construction 90 degrees to right
    /// </summary>
    /// <returns></returns>
    IEnumerator MoveRight()
    {
        float timer = 0;
        // The target comes from turning 90 degrees, reading the rotation and turning back, so it
        // lies exactly one quarter turn from the start.
        Quaternion from = transform.rotation;
        transform.Rotate(new Vector3(0, -90, 0));
        Quaternion to = transform.rotation;
        transform.Rotate(new Vector3(0, 90, 0));
        while (timer < 90)
        {
            // timer counts degrees at GetRotationSpeed degrees per second, and the lerp fraction
            // is timer/90, clamped. The final assignment snaps to the exact target.
            timer += Time.deltaTime * GetRotationSpeed();
            transform.rotation = Quaternion.Lerp(from, to, Mathf.Clamp01(timer / 90));
            yield return 0;
        }
        transform.rotation = to;
        // Clearing this lets the next queued swipe start and lets the next piece spawn.
        swipeCoroutine = null;
    }

    /// <summary>
    /// Rotate whole construction 90 degrees to left
    /// </summary>
    /// <returns></returns>
    IEnumerator MoveLeft()
    {
        float timer = 0;
        Quaternion from = transform.rotation;
        transform.Rotate(new Vector3(0, 90, 0));
        Quaternion to = transform.rotation;
        transform.Rotate(new Vector3(0, -90, 0));
        while (timer < 90)
        {
            timer += Time.deltaTime * GetRotationSpeed();
            transform.rotation = Quaternion.Lerp(from, to, Mathf.Clamp01(timer / 90));
            yield return 0;
        }
        transform.rotation = to;
        swipeCoroutine = null;
    }

    public List<Vector3> GetCubePositions() {
        // Returns the live list, so later RefreshGeneration runs change what callers hold.
        return cubePositions;
    }

    private float GetRotationSpeed() {
        // Degrees per second: difficulty 0 gives 500, so a quarter turn takes 0.18 s, and
        // difficulty 2 gives 1000, so it takes 0.09 s.
        return 500 + generator.difficulty * 250;
    }

    private Vector3 GetRelativePosition(Vector3 position) {
        // Gives the components of a world position along this object's right, up and forward axes;
        // the object's own position is not subtracted.
        return new Vector3(Vector3.Dot(position, transform.right), Vector3.Dot(position, transform.up), Vector3.Dot(position, transform.forward));
    }


}
