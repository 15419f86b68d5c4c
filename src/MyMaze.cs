/*
 * Builds one maze section from a grid of cell prefabs and carves it with a randomized depth-first
 * backtracker. It carves again until the route from the entry door in row 0 to the exit door in
 * the last row is short enough. init must run first: it allocates the grids and the pooled enemies
 * and power-up. Generate then stores the layout values and starts DoGenerate, which reuses the
 * existing cell objects on later runs. Each aCell's walls array is the shared state, where true
 * means that side is open; carving, the path searches and the wall display all read it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MyMaze : MonoBehaviour {
	/// <summary>
	/// Values 0 to 3 double as indices into aCell.walls, so walls[0] is North, [1] East, [2] South
	/// and [3] West; None (-1) is only the "not adjacent" result of GetDirectionToNeighbor.
	/// </summary>
	public enum Direction { None = -1, North, East, South, West };
    
    //-CONSTANTS
    const int MAZECELLDEFAULTSIZE = 6;
    /// <summary>
    /// Height given to every cell's realWorldPosition, which is where enemies, the power-up and
    /// letters are placed.
    /// </summary>
    const float PLAYERFIXY = 0;
    //-PREFABS
    public bool DEBUGMODE;
    public GameObject correctPathPrefab;
    public GameObject cellPrefab;
    public GameObject enemyPrefab;
    public GameObject pUpPrefab;
    public GameObject letterPrefab;
    //-PRIVATE FIELDS
    private GameObject[,] maze;
    private int mazeSizeX, mazeSizeZ;
    private int totalCells, visitedCells;
    private int doorXStart, doorXEnd;
    public int mazeNumber;
    private bool mazeIsOk;
    private float mazeStartCreationTime;
    private int mazeCreationTriesBeforeItWasCool;
    /// <summary>
    /// Holds the aCell component of each object in maze, filled lazily by DoGenerate.
    /// </summary>
    public aCell[,] cellArray;
    private int enemies;
    private GameObject[] enemiesArray;
    private int pUps;
    private GameObject pUpObject;
    /// <summary>
    /// Walls chosen by explode to fly off; setInactiveWalls hides them after the delay.
    /// </summary>
    private List<GameObject> destroyedWalls;
    /// <summary>
    /// Backtracking stack for carving, with index 0 as the top.
    /// </summary>
    private List<aCell> cellStack;
    private MazeManager mm;

    private float cellSizeX = MAZECELLDEFAULTSIZE, cellSizeZ = MAZECELLDEFAULTSIZE;
    /// <summary>
    /// Largest accepted route length, as counted by getSetRightPathAndSteps; a longer route makes
    /// DoGenerate throw the layout away and carve again.
    /// </summary>
    private int maxStepsToFinish = 25;

    /// <summary>
    /// Parking spot far from play: pooled enemies and the power-up are moved here instead of being
    /// destroyed.
    /// </summary>
    private Vector3 poolPosition = new Vector3(777,777,777);
    #region INIT

    //-INIZIALIZZO IL LABIRINTO
    public void init(int sizeX, int sizeZ) {
        this.gameObject.tag = "maze";
        // Three enemies are created once and reused on every regeneration; the spawning tiers use
        // at most two of them.
        enemiesArray = new GameObject[3];
        enemiesArray[0] = Instantiate(enemyPrefab, poolPosition, Quaternion.identity) as GameObject;
        enemiesArray[1] = Instantiate(enemyPrefab, poolPosition, Quaternion.identity) as GameObject;
        enemiesArray[2] = Instantiate(enemyPrefab, poolPosition, Quaternion.identity) as GameObject;
        pUpObject = Instantiate(pUpPrefab, poolPosition, Quaternion.identity) as GameObject;
        maze = new GameObject[sizeX, sizeZ];
        cellArray = new aCell[sizeX, sizeZ];
        destroyedWalls = new List<GameObject>();
        cellStack = new List<aCell>();
    }

    //-GENERIAMO IL LABIRINTO
    public void Generate(int sizeX, int sizeZ, int start, int end, int mNumber, MazeManager mazeManager) {
        mm = mazeManager;
        mazeSizeX = sizeX;
        mazeSizeZ = sizeZ;
        mazeNumber = mNumber;
        doorXStart = start;
        doorXEnd = end;
        mazeIsOk = false;
        mazeStartCreationTime = Time.realtimeSinceStartup;
        StartCoroutine("DoGenerate");
    }

    //-CREO IL LABIRINTO
    IEnumerator DoGenerate() {
        //Debug
        if (DEBUGMODE) Debug.Log("TENTATIVO " + mazeCreationTriesBeforeItWasCool + " per MAZE " + mazeNumber);
        while (!mazeIsOk) {
            for (int y = 0; y < mazeSizeZ; ++y) {
                for (int x = 0; x < mazeSizeX; ++x) {

                    // Columns step along +X and rows along -Z, so row 0 is the northmost row and
                    // North lowers Y.
                    Vector3 cellPos = transform.position + new Vector3(x * cellSizeX, 0, -y * cellSizeZ);
                    // Cell objects are only created on the first attempt; retries and later
                    // Generate calls reuse them and reset their state.
                    if (maze[x, y] == null) {
                        GameObject gCell = Instantiate(cellPrefab, cellPos, Quaternion.identity) as GameObject;
                        maze[x, y] = gCell;
                        gCell.name = "x:" + x + " - y:" + y;
                    }

                    maze[x, y].transform.parent = this.transform;
                    if (cellArray[x, y] == null)
                        cellArray[x, y] = maze[x, y].GetComponent<aCell>();
                    else
                        cellArray[x, y].reset();
                    cellArray[x, y].X = x;
                    cellArray[x, y].Y = y;

                    // World Z comes from the section number, not from the transform. Example:
                    // mazeNumber 2, mazeSizeZ 5 and Y 3 give -2*5*6 - 3*6 = -78.
                    float realWorldZ = mazeNumber * mazeSizeZ * MAZECELLDEFAULTSIZE * -1;
                    realWorldZ -= cellArray[x, y].Y * MAZECELLDEFAULTSIZE;

                    cellArray[x, y].realWorldPosition = new Vector3(maze[x, y].transform.position.x, PLAYERFIXY, realWorldZ);
                }
            }

            //-------------------- MAZE GENERATION ALGORITHM -----------------------

            cellStack.Clear();
            // The carving starts at cell (0,0). It moves to a random neighbor whose sides are all
            // closed and opens the shared side on both cells; at a dead end it pops the stack.
            // Each cell is entered once, so the open sides form a tree with exactly one route
            // between any two cells.
            totalCells = mazeSizeX * mazeSizeZ;
            aCell currentCell = cellArray[0, 0];
            visitedCells = 1;

            // visitedCells only grows when a new cell is opened, so the loop ends once all
            // totalCells cells are connected.
            while (visitedCells < totalCells) {
                List<aCell> neighbors = GetUnvisitedNeighbors(currentCell);

                if (neighbors.Count > 0) {
                    aCell neighbor = neighbors[UnityEngine.Random.Range(0, neighbors.Count)];
                    Direction c_dir = GetDirectionToNeighbor(currentCell, neighbor);
                    // The opening is mirrored on both cells because each cell displays and
                    // searches only its own walls array.
                    currentCell.walls[(int)c_dir] = true;
                    Direction n_dir = GetDirectionToNeighbor(neighbor, currentCell);
                    neighbor.walls[(int)n_dir] = true;

                    cellStack.Insert(0, currentCell);
                    currentCell = neighbor;
                    visitedCells++;
                } else {
                    // Steps back to the most recent cell that may still have closed neighbors.
                    currentCell = cellStack[0];
                    cellStack.RemoveAt(0);
                }
            }

            //-------------------- MAZE GENERATION ALGORITHM -----------------------

            int totSteps = getSetRightPathAndSteps();
            if (totSteps > maxStepsToFinish) {
                if (DEBUGMODE) Debug.Log("Maze " + mazeNumber + "SBAGLIATO. RIPARTO");
                mazeCreationTriesBeforeItWasCool++;
                mazeIsOk = false;
                // Waits a frame, then the outer loop resets every cell and carves a fresh random
                // layout.
                yield return null;
            }
            else {
                if (DEBUGMODE) Debug.Log("Maze " + mazeNumber + "CORRETTO");

                if (DEBUGMODE) Debug.Log("MAZE " + mazeNumber + " CREATO IN: " + (Time.realtimeSinceStartup - mazeStartCreationTime)
                    + "DOPO " + mazeCreationTriesBeforeItWasCool + " TENTATIVI");
                mazeIsOk = true;
                //**AVOID FIRST MAZE NORTH WALL**
                if (mazeNumber > 0) {
                    getStartCell().walls[0] = true;
                }
                getEndCell().walls[2] = true;
                //－FORMO IL MAZE
                for (int y = 0; y < mazeSizeZ; ++y) {
                    for (int x = 0; x < mazeSizeX; ++x) {
                        //NORD
                        Transform wall = maze[x, y].transform.FindChild("North");
                        if (cellArray[x, y].walls[0] == true) {
                            wall.GetComponent<Renderer>().enabled = false;
                        }
                        else {
                            wall.GetComponent<Renderer>().enabled = true;
                        }
                        // Puts the wall back at its place on the cell edge, undoing any movement
                        // left by an explode on this reused cell.
                        wall.transform.localPosition = new Vector3(0, 1.5f, 3);
                        //SUD
                        wall = maze[x, y].transform.FindChild("South");
                        if (cellArray[x, y].walls[2] == true) {
                            wall.GetComponent<Renderer>().enabled = false;
                        }
                        else {
                            wall.GetComponent<Renderer>().enabled = true;
                        }
                        wall.transform.localPosition = new Vector3(0, 1.5f, -3);
                        //WEST
                        wall = maze[x, y].transform.FindChild("West");
                        if (cellArray[x, y].walls[3] == true) {
                            wall.GetComponent<Renderer>().enabled = false;
                        }
                        else {
                            wall.GetComponent<Renderer>().enabled = true;
                        }
                        wall.transform.localPosition = new Vector3(-3, 1.5f, 0);


                        //EAST
                        wall = maze[x, y].transform.FindChild("East");
                        if (cellArray[x, y].walls[1] == true) {
                            wall.GetComponent<Renderer>().enabled = false;
                        }
                        else {
                            wall.GetComponent<Renderer>().enabled = true;
                        }
                        wall.transform.localPosition = new Vector3(3, 1.5f, 0);
                    }
                }

                // Neighboring cells each own a wall on their shared side. This pass hides the copy
                // on odd columns and odd rows when both sides are closed, so the neighbor's copy
                // is the one drawn. Example: for x = 1, West is hidden when cell 0's East and cell
                // 1's West are both closed.
                for (int y = 0; y < mazeSizeZ; ++y) {
                    for (int x = 0; x < mazeSizeX; ++x) {
                        //CONGIUNZIONE EST-OVEST
                        if (x % 2 == 1) {
                            if (cellArray[x - 1, y].walls[1] == false && cellArray[x, y].walls[3] == false)
                                maze[x, y].transform.FindChild("West").GetComponent<Renderer>().enabled = false;
                            if (x + 1 < mazeSizeX) {
                                if (cellArray[x + 1, y].walls[3] == false && cellArray[x, y].walls[1] == false)
                                    maze[x, y].transform.FindChild("East").GetComponent<Renderer>().enabled = false;
                            }

                        }
                        //CONGIUNZIONE NORD-SUD
                        if (y % 2 == 1) {

                            if (y + 1 < mazeSizeZ) {
                                if (cellArray[x, y + 1].walls[0] == false && cellArray[x, y].walls[2] == false)
                                    maze[x, y].transform.FindChild("South").GetComponent<Renderer>().enabled = false;
                            }
                            else
                                maze[x, y].transform.FindChild("South").GetComponent<Renderer>().enabled = false;
                            if (cellArray[x, y - 1].walls[2] == false && cellArray[x, y].walls[0] == false) {
                                maze[x, y].transform.FindChild("North").GetComponent<Renderer>().enabled = false;
                            }
                        }
                    }
                }

                // Clears the previous population first, since the pooled objects may still sit
                // where an older layout put them.
                enemies = 0;
                pUps = 0;
                if (pUpObject != null) {
                    pUpObject.transform.position = poolPosition; //GET BACK TO POOL
                }
                foreach (GameObject _e in enemiesArray) {
                    if (_e != null)
                        _e.transform.position = poolPosition;//GET BACK TO POOL
                }
                // Sections 0 and 1 get nothing; 0 matches no branch and keeps the zeros set above.
                // Sections 2-10 get an enemy 35% and a power-up 50% of the time, 11-15 get each
                // 75%, and 16-20 get zero to two enemies plus a power-up. Above 20 come one or two
                // enemies plus a power-up. Integer Random.Range excludes its upper bound, so
                // Range(0, 3) gives 0, 1 or 2.
                if (mazeNumber > 0 && mazeNumber <= 1) {
                    enemies = 0;
                    pUps = 0;
                }
                else if (mazeNumber > 1 && mazeNumber <= 10) {
                    enemies = UnityEngine.Random.Range(0f, 1f) > 0.65f ? 1 : 0;
                    pUps = UnityEngine.Random.Range(0f, 1f) > 0.5f ? 1 : 0;
                }
                else if (mazeNumber > 10 && mazeNumber <= 15) {
                    enemies = UnityEngine.Random.Range(0f, 1f) > 0.25f ? 1 : 0;
                    pUps = UnityEngine.Random.Range(0f, 1f) > 0.25f ? 1 : 0;
                }
                else if (mazeNumber > 15 && mazeNumber <= 20) {
                    enemies = UnityEngine.Random.Range(0, 3);
                    pUps = 1;
                }
                else if (mazeNumber > 20) {
                    enemies = UnityEngine.Random.Range(1, 3);
                    pUps = 1;
                }

                if (pUps > 0) { //ENABLE POWER UP
                    int pUpX, pUpZ;
                    // Draws cells until one lies off the marked route.
                    do {
                        pUpX = UnityEngine.Random.Range(0, mazeSizeX);
                        pUpZ = UnityEngine.Random.Range(0, mazeSizeZ);
                    } while (cellArray[pUpX, pUpZ].isRightWay == true);
                    cellArray[pUpX, pUpZ].hasPowerUp = true;

                    Vector3 pUpRealPosition = cellArray[pUpX, pUpZ].realWorldPosition;
                    // The pooled power-up moves here only when mm.placeLetter returns false for
                    // this spot. The cell stays marked hasPowerUp either way, which keeps enemies
                    // off it.
                    if (!mm.placeLetter(pUpRealPosition)) {
                        pUpObject.transform.position = pUpRealPosition;
                        --pUps;
                    }
                }
                // Draws random cells and rejects any that holds the power-up or an enemy or lies
                // on the route. Enemy number enemies-1 takes each accepted cell, so with 2 enemies
                // slots 1 and then 0 are used.
                while (enemies > 0) { //ENABLE ENEMIES
                    int enemyX = UnityEngine.Random.Range(0, mazeSizeX);
                    int enemyZ = UnityEngine.Random.Range(0, mazeSizeZ);
                    if (cellArray[enemyX, enemyZ].hasPowerUp == true || cellArray[enemyX, enemyZ].hasEnemy == true) {
                        //NON POSSO ATTIVARE IL PWR UP
                    }
                    else {
                        if (cellArray[enemyX, enemyZ].isRightWay == true) { //è sicuramente sulla strada da percorrere
                            continue;
                        }
                        else {
                            Vector3 enemyRealPosition = cellArray[enemyX, enemyZ].realWorldPosition;
                            enemiesArray[enemies - 1].transform.position = enemyRealPosition;
                            cellArray[enemyX, enemyZ].hasEnemy = true;
                            --enemies;
                        }

                    }
                }


            }


        }
    }
    #endregion

    #region RightWay_Methods

    //-RESTITUISCE LA LUNGHEZZA DELLA STRADA FORMATA
    int getSetRightPathAndSteps() {
        // Runs a depth-first search from entry to exit through open sides, using this local stack
        // rather than the field. Cells are marked isRightWay when left forward and unmarked when
        // found to be dead ends, so at the exit only the route stays marked. Because the open
        // sides form a tree, the stack then holds the route minus the exit.
        List<aCell> cellStack = new List<aCell>();
        aCell currentCell = getStartCell();
        currentCell.isRightWay = true;
        getEndCell().isRightWay = true;

        while (currentCell != getEndCell()) {
            currentCell.isVisited = true;
            List<aCell> possible_Ways = new List<aCell>();

            if (currentCell.walls[3] == true) { // WEST WALL
                aCell otherCell = cellArray[currentCell.X - 1, currentCell.Y];
                if (!otherCell.isVisited)
                    possible_Ways.Add(otherCell);
            }
            //AVOID THE NORTH WALL BEHIND THE STARTING DOOR
            if (currentCell.walls[0] == true && currentCell != getStartCell()) { // NORTH WALL
                aCell otherCell = cellArray[currentCell.X, currentCell.Y - 1];
                if (!otherCell.isVisited)
                    possible_Ways.Add(otherCell);
            }
            if (currentCell.walls[1] == true) { // EAST WALL
                aCell otherCell = cellArray[currentCell.X + 1, currentCell.Y];
                if (!otherCell.isVisited)
                    possible_Ways.Add(otherCell);
            }
            //AVOID THE SOUTH WALL BEHIND THE ENDING DOOR
            if (currentCell.walls[2] == true && currentCell != getEndCell()) { // SOUTH WALL
                aCell otherCell = cellArray[currentCell.X, currentCell.Y + 1];
                if (!otherCell.isVisited)
                    possible_Ways.Add(otherCell);
            }

            if (possible_Ways.Count > 0) {
                aCell otherCell = possible_Ways[UnityEngine.Random.Range(0, possible_Ways.Count)];
                cellStack.Insert(0, currentCell);
                currentCell.isRightWay = true;
                currentCell = otherCell;
            }
            else {
                // Dead end: unmark this cell and step back to the previous one.
                currentCell.isRightWay = false;
                currentCell = cellStack[0];
                cellStack.RemoveAt(0);
            }
        } // END CYCLE 

        return cellStack.Count;
    }

    //-RESTITUISCE LA STRADA FORMATA DA UNA posizione SPECIFICA
    public List<aCell> getRightWayCellStackFromPosition(int x, int y) {
        //PRIMA DI INIZIARE RESET GLI STATI DI VISITA DELLE CELLE
        foreach (aCell elem in cellArray) {
            // Clears isVisited left by earlier searches, which would otherwise hide cells from
            // this one.
            elem.isVisited = false;
        }

        // Runs the same search from any cell without touching isRightWay. Reversing the stack
        // makes the list run from the given cell to the exit, exit included. Example: a three-cell
        // route from the start gives [start, middle, exit], and starting on the exit gives [exit].
        List<aCell> cellStack = new List<aCell>();
        aCell currentCell = cellArray[x, y];

        while (currentCell != getEndCell()) {
            currentCell.isVisited = true;
            List<aCell> possible_Ways = new List<aCell>();

            if (currentCell.walls[3] == true) { // WEST WALL
                aCell otherCell = cellArray[currentCell.X - 1, currentCell.Y];
                if (!otherCell.isVisited)
                    possible_Ways.Add(otherCell);
            }
            //AVOID THE NORTH WALL BEHIND THE STARTING DOOR
            if (currentCell.walls[0] == true && currentCell != getStartCell()) { // NORTH WALL
                aCell otherCell = cellArray[currentCell.X, currentCell.Y - 1];
                if (!otherCell.isVisited)
                    possible_Ways.Add(otherCell);
            }
            if (currentCell.walls[1] == true) { // EAST WALL
                aCell otherCell = cellArray[currentCell.X + 1, currentCell.Y];
                if (!otherCell.isVisited)
                    possible_Ways.Add(otherCell);
            }
            //AVOID THE SOUTH WALL BEHIND THE ENDING DOOR
            if (currentCell.walls[2] == true && currentCell != getEndCell()) { // SOUTH WALL
                aCell otherCell = cellArray[currentCell.X, currentCell.Y + 1];
                if (!otherCell.isVisited)
                    possible_Ways.Add(otherCell);
            }

            if (possible_Ways.Count > 0) {
                aCell otherCell = possible_Ways[UnityEngine.Random.Range(0, possible_Ways.Count)];
                cellStack.Insert(0, currentCell);
                currentCell = otherCell;
            }
            else {

                currentCell = cellStack[0];
                cellStack.RemoveAt(0);
            }
        } // END CYCLE 
        cellStack.Reverse();
        cellStack.Add(getEndCell());
        return cellStack;
    }

    public List<aCell> getRightWayCellStackFromStartToEnd() {
        return getRightWayCellStackFromPosition(getStartCell().X, getStartCell().Y);
    }
    #endregion

    //-ESPLODO IL LIBIRINTO
    public void explode(Vector3 playerPos) {
        float tempTimeSpan = Time.realtimeSinceStartup;
        // Each wall has a 20% chance, at a value of 0.8 or more, to stay visible, get its collider
        // and be queued to fly; the rest are hidden at once. setInactiveWalls hides the queued
        // ones 1.4 seconds later.
        destroyedWalls.Clear();
        for (int y = 0; y < mazeSizeZ; ++y) {
            for (int x = 0; x < mazeSizeX; ++x) {
                for (int i = 0; i < maze[x, y].transform.childCount; ++i) {
                    GameObject wall = maze[x, y].transform.GetChild(i).gameObject;
                    if (UnityEngine.Random.Range(0f, 1f) >= 0.8f) {
                        wall.GetComponent<Collider>().enabled = true;
                        destroyedWalls.Add(wall);
                    }
                    else {
                        wall.GetComponent<Renderer>().enabled = false;
                    }
                }
            }
        }
        Invoke("setInactiveWalls", 1.4f);
        float explosionRadius = 100;
        float explosionForce = 400;
        // The blast centre is 10 units above the player. Only colliders tagged "maze" that have a
        // Rigidbody are pushed, with an upward modifier of 3.
        Vector3 explosionPos = new Vector3(playerPos.x, playerPos.y + 10, playerPos.z);
        Collider[] colliders = Physics.OverlapSphere(explosionPos, explosionRadius);
        foreach (Collider hit in colliders) {
            if (hit && hit.GetComponent<Rigidbody>() && hit.tag == "maze") {
                hit.GetComponent<Rigidbody>().AddExplosionForce(explosionForce, explosionPos, explosionRadius, 3.0F);
            }
        }

        foreach (GameObject _e in enemiesArray) {
            if (_e != null)
                _e.transform.position = poolPosition;//GET BACK TO POOL
        }

        if (pUpObject != null) {
            pUpObject.transform.position = poolPosition; //GET BACK TO POOL
        }
        if (DEBUGMODE) Debug.Log("EXPLOSION PROCESSING TIME: " + (Time.realtimeSinceStartup - tempTimeSpan));
    }

    //-RENDO INATTIVI I MURI ESPLOSI DOPO X SECONDI
    void setInactiveWalls() {
        // Sleep and zeroed velocities stop the thrown walls; this resets only rotation, and the
        // next DoGenerate pass restores position.
        foreach (GameObject elem in destroyedWalls) {
            elem.GetComponent<Renderer>().enabled = false;
            elem.GetComponent<Collider>().enabled = false;
            elem.GetComponent<Rigidbody>().Sleep();
            elem.GetComponent<Rigidbody>().velocity = Vector3.zero;
            elem.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
            elem.transform.localRotation = Quaternion.identity;
        }
    }

    #region credits

    //PROPERTIES
    public int TotalCells {
        get {
            return totalCells;
        }
    }
    /// <summary>
    /// Carving counters from the most recent attempt.
    /// </summary>
    public int VisitedCells {
        get {
            return visitedCells;
        }
    }
    public int MazeWidth {
        get {
            return mazeSizeX;
        }
        set {
            mazeSizeX = value;
        }
    }
    public int MazeHeight {
        get {
            return mazeSizeZ;
        }
        set {
            mazeSizeZ = value;
        }
    }
    /// <summary>
    /// Returns null before init or for coordinates outside the current size.
    /// </summary>
    public aCell GetCell(int x, int y) {
        if (maze == null)
            return null;
        if (x < 0 || x >= mazeSizeX || y < 0 || y >= mazeSizeZ)
            return null;
        return maze[x, y].GetComponent<aCell>();
    }
    /// <summary>
    /// Returns null for a null cell or a position off the grid; Direction.None leaves the
    /// coordinates unchanged and returns the cell itself.
    /// </summary>
    public aCell GetNeighbor(aCell cell, Direction dir) {
        if (!cell)
            return null;
        int neighborX = cell.X;
        int neighborY = cell.Y;
        if (dir == Direction.North)
            --neighborY;
        if (dir == Direction.East)
            ++neighborX;
        if (dir == Direction.South)
            ++neighborY;
        if (dir == Direction.West)
            --neighborX;
        if ((neighborX >= 0 && neighborX < mazeSizeX) &&
            (neighborY >= 0 && neighborY < mazeSizeZ)) {
            return GetCell(neighborX, neighborY);
        }
        else return null;
    }
    /// <summary>
    /// "Unvisited" means no side opened yet, which is how carving tells a cell has not been
    /// reached; this only holds on a freshly reset grid.
    /// </summary>
    public List<aCell> GetUnvisitedNeighbors(aCell cell) {
        List<aCell> list = new List<aCell>();
        if (!cell)
            return list;
        for (int d = 0; d < 4; ++d) {
            aCell neighbor = GetNeighbor(cell, (Direction)d);
            if (neighbor != null && AllWallsIntact(neighbor))
                list.Add(neighbor);
        }
        return list;
    }
    /// <summary>
    /// Returns None when either cell is null or the two are not adjacent.
    /// </summary>
    public Direction GetDirectionToNeighbor(aCell cell, aCell neighbor) {
        if (!cell || !neighbor)
            return Direction.None;
        if (GetNeighbor(cell, Direction.North) == neighbor)
            return Direction.North;
        if (GetNeighbor(cell, Direction.East) == neighbor)
            return Direction.East;
        if (GetNeighbor(cell, Direction.South) == neighbor)
            return Direction.South;
        if (GetNeighbor(cell, Direction.West) == neighbor)
            return Direction.West;
        return Direction.None;
    }
    /// <summary>
    /// A null cell counts as intact.
    /// </summary>
    public bool AllWallsIntact(aCell cell) {
        if (!cell)
            return true;
        foreach (bool wall in cell.walls)
            if (wall)
                return false;
        return true;
    }
    #endregion

    /// <summary>
    /// Entry cell: column doorXStart of row 0; the exit is column doorXEnd of the last row.
    /// </summary>
    public aCell getStartCell() {
        return maze[doorXStart, 0].GetComponent<aCell>();
    }

    public aCell getEndCell() {
        return maze[doorXEnd, mazeSizeZ - 1].GetComponent<aCell>();
    }

    /// <summary>
    /// Walks rows from 1 to the player's row, taking in each the marked route cell with the highest
    /// x, and returns the one in the player's row. A player in row 0 gets the start cell. It relies
    /// on the isRightWay marks from the last getSetRightPathAndSteps.
    /// </summary>
    public aCell getSpawnCellAfterExplode(int playerCurrentYinMaze) {
        aCell toReturn = getStartCell();
        int count = 0;
        while (toReturn.Y != playerCurrentYinMaze) {
            count++;
            for (int x = 0; x < mazeSizeX; ++x) {
                if (cellArray[x, count].isRightWay == true) {
                    toReturn = cellArray[x, count];
                }
            }
        }
        return toReturn;
    }
}
