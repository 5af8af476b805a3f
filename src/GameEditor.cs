   /*
    * Builds rooms out of wall tiles using a 40×40×40 grid of ints, where -1 is unset, 0 is empty
    * space and 1–6 is a wall with a facing. GenerateRoom places walls straight from the room size
    * and does not touch the grid. The Add void button instead carves cells with AddVoid, which
    * walls off unset neighbours, and Redraw then spawns a tile for every wall cell. GetAngles
    * turns each wall type into a rotation, and every tile is a copy of tileDefault placed at cell
    * × tileStep.
    */
   using UnityEngine;

public class GameEditor : MonoBehaviour {
    const int WORLD_SIZE = 40;

    public GameObject tileDefault;
    /// <summary>
    /// The grid is indexed [x, y, z]. Init must run before AddVoid, because C# fills a new int
    /// array with 0, which AddVoid treats as already carved.
    /// </summary>
    int[,,] world = new int[WORLD_SIZE, WORLD_SIZE, WORLD_SIZE];
    /// <summary>
    /// в юнитах
    /// </summary>
    public Vector3 defaultRoomSize = new Vector3(3f, 3f, 3f);
    public Vector3 startGenerationPoint = new Vector3(20f, 20f, 20f);
    public float tileStep = 3f;

    void Start() {
        Init();
    }

    void Init() {
        for (int z = 0; z < WORLD_SIZE; z++) {
            for (int y = 0; y < WORLD_SIZE; y++) {
                for (int x = 0; x < WORLD_SIZE; x++) {
                    world[x, y, z] = -1;
                }
            }
        }
    }

    void Update() {

    }

    void OnGUI() {
        if (GUI.Button(new Rect(10, 10, 100, 20), "Generate room")) {
            GenerateRoom();
        }
        if (GUI.Button(new Rect(10, 40, 100, 20), "Add void")) {
            AddVoid(new Vector3(10, 10, 10));
            AddVoid(new Vector3(11, 10, 10));
            AddVoid(new Vector3(11, 11, 10));
            Redraw();
        }
    }

    void GenerateRoom() {
        // Loops one cell past each side of the room, and GetTileType keeps only face cells. For
        // the default 3×3×3 room that gives 9 tiles on each of 6 faces, 54 in all.
        for (int x = -1; x < defaultRoomSize.x + 1; x++) {
            for (int y = -1; y < defaultRoomSize.y + 1; y++) {
                for (int z = -1; z < defaultRoomSize.z + 1; z++) {
                    int type = GetTileType(x, y, z);
                    // Type 0 (an edge or corner) and -1 (inside the room) are both skipped.
                    if (type > 0) {
                        TileAdd(new Vector3(tileStep * x, tileStep * y, tileStep * z), Quaternion.Euler(GetAngles(type)));
                    }
                }
            }
        }
    }

    void Redraw() {
        for (int z = 0; z < WORLD_SIZE; z++) {
            for (int y = 0; y < WORLD_SIZE; y++) {
                for (int x = 0; x < WORLD_SIZE; x++) {
                    // Example: cell (10, 10, 9) holding 5 spawns a tile at (30, 30, 27) with
                    // rotation (0, 0, 0).
                    if (world[x, y, z] > 0) {
                        TileAdd(new Vector3(x * tileStep, y * tileStep, z * tileStep), Quaternion.Euler(GetAngles(world[x, y, z])));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears a cell and puts a wall facing it in every neighbour that is still unset.
    /// </summary>
    void AddVoid(Vector3 point) {
        // (0, 0, 0) - передний нижний левый угол -x,-y,-z

        if (point.x >= WORLD_SIZE || point.y >= WORLD_SIZE || point.z >= WORLD_SIZE) {
            return;
        }

        // Trace of the Add void button: (10,10,10) becomes 0 and its six neighbours become walls
        // 1–6. Next, (11,10,10) turns from wall 2 to 0, and its left neighbour is not walled again
        // because 0 is not below 0. Then (11,11,10) likewise replaces the wall 4 set just before.
        SetCell(point, 0);
        // Only unset neighbours (-1) get a wall; neighbours that already hold a wall or empty
        // space keep their value.
        if (GetCell(point + Vector3.left) < 0) {
            SetCell(point + Vector3.left, 1);
        }
        if (GetCell(point + Vector3.right) < 0) {
            SetCell(point + Vector3.right, 2);
        }
        if (GetCell(point + Vector3.down) < 0) {
            SetCell(point + Vector3.down, 3);
        }
        if (GetCell(point + Vector3.up) < 0) {
            SetCell(point + Vector3.up, 4);
        }
        if (GetCell(point + Vector3.back) < 0) {
            SetCell(point + Vector3.back, 5);
        }
        if (GetCell(point + Vector3.forward) < 0) {
            SetCell(point + Vector3.forward, 6);
        }
    }

    int GetCell(Vector3 point) {
        // Coordinates are truncated to int; a point outside 0–39 makes the array access throw
        // IndexOutOfRangeException.
        return world[(int)point.x, (int)point.y, (int)point.z];
    }

    void SetCell(Vector3 point, int value) {
        world[(int)point.x, (int)point.y, (int)point.z] = value;
    }

    /// <summary>
    /// This overload is chosen only when an int is passed; the Generate room button calls the
    /// parameterless one.
    /// </summary>
    void GenerateRoom(int dummy) {
        Debug.Log("generating...");
        for (int x = 0; x < defaultRoomSize.x; x++) {
            Vector3 pos = new Vector3(tileStep * x + 1.5f, -1.5f, 1.5f);
            Quaternion rot = Quaternion.Euler(270f, 0, 0); // up
            TileAdd(pos, rot);
            for (int y = 0; y < defaultRoomSize.y; y++) {
                pos = new Vector3(-1.5f, tileStep * x + 1.5f, 1.5f);
                rot = Quaternion.Euler(0, 90f, 0);
                TileAdd(pos, rot);
                for (int z = 0; z < defaultRoomSize.z; z++) {
                    pos = new Vector3(0, 0, tileStep * x + 1.5f);
                    rot = Quaternion.Euler(0, 90f, 0); // left
                    TileAdd(pos, rot);
                }
            }
        }
    }

    /// <summary>
    /// 1 - left, 2 - right, 3 - down, 4 - up, 5 - back, 6 - front
    /// </summary>
    int GetTileType(int x, int y, int z) {
        // The twelve checks below return 0 for any cell that is outside the room on two axes at
        // once, that is, the edges and corners of the border shell.
        if (x < 0 && y < 0) {
            return 0;
        }
        else if (x < 0 && z < 0) {
            return 0;
        }
        else if (y < 0 && z < 0) {
            return 0;
        }

        if (x > defaultRoomSize.x - 1 && y > defaultRoomSize.y - 1) {
            return 0;
        }
        else if (x > defaultRoomSize.x - 1 && z > defaultRoomSize.z - 1) {
            return 0;
        }
        else if (y > defaultRoomSize.y - 1 && z > defaultRoomSize.z - 1) {
            return 0;
        }

        if (x < 0 && y > defaultRoomSize.y - 1) {
            return 0;
        }
        else if (x < 0 && z > defaultRoomSize.z - 1) {
            return 0;
        }
        else if (y < 0 && z > defaultRoomSize.z - 1) {
            return 0;
        }

        if (x > defaultRoomSize.x - 1 && y < 0) {
            return 0;
        }
        else if (x > defaultRoomSize.x - 1 && z < 0) {
            return 0;
        }
        else if (y > defaultRoomSize.y - 1 && z < 0) {
            return 0;
        }

        // The remaining border cells are outside the room on exactly one axis; with size 3, (-1,
        // 1, 2) gives 1 and (1, 3, 0) gives 4.
        if (x < 0) {
            return 1;
        }
        else if (x > defaultRoomSize.x - 1) {
            return 2;
        }

        if (y < 0) {
            return 3;
        }
        else if (y > defaultRoomSize.y - 1) {
            return 4;
        }

        if (z < 0) {
            return 5;
        }
        else if (z > defaultRoomSize.z - 1) {
            return 6;
        }

        // -1 means the cell is inside the room, e.g. (1, 1, 1).
        return -1;
    }

    Vector3 GetAngles(int type) {
        // Euler angles for each wall type, using the numbers that AddVoid and GetTileType assign;
        // 0 and -1 fall through to the zero rotation.
        switch (type) {
            case 1:
                return new Vector3(0, 90, 0);
            case 2:
                return new Vector3(0, -90, 0);
            case 3:
                return new Vector3(270, 0, 0);
            case 4:
                return new Vector3(90, 0, 0);
            case 5:
                return new Vector3(0, 0, 0);
            case 6:
                return new Vector3(0, 180, 0);
            default:
                return Vector3.zero;
        }
    }

    void TileAdd(Vector3 position) {
        // Without a rotation argument, the copy keeps tileDefault's own rotation.
        GameObject tile = (GameObject)Instantiate(tileDefault);
        tile.transform.position = position;
    }

    void TileAdd(Vector3 position, Quaternion rotation) {
        GameObject tile = (GameObject)Instantiate(tileDefault);
        tile.transform.position = position;
        tile.transform.rotation = rotation;
    }

    void MultiTileAdd(Vector3 position, int type) {
        switch (type) {
            case 0:
                break;
            case 1:
                break;
            case 2:
                break;
            case 3:
                break;
            case 4:
                break;
            case 5:
                break;
            default:
                break;
        }
    }

}
