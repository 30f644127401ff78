/*
 * Builds the playing field when the scene starts. In campaign mode it reads the map settings from
 * StartGame; otherwise it keeps the inspector size and uses fixed spawn and end cells. It then
 * grows the size by a one-cell border, sizes the collider, camera bounds and tower array, and has
 * GridOfNodes build nodes from the zeroed tiles array. Next it spawns one prefab per cell and
 * overlays wall pieces on the border, marking those nodes unwalkable. In campaign mode it also
 * walks the road steps from the spawn cell, filling globalPath. showGrid toggles guide lines over
 * the finished field.
 */
using System.Collections.Generic;
using UnityEngine;

public class FieldCreator : MonoBehaviour
{
    public byte W;
    public byte H;//размер поля увеличен на одну ячейку, что бы скрыть Gameobject cubs
    public bool create = false;
    private Vector2 mapSize;
    public bool isCompany = false;//если компания
    private Vector2 spawn;
    private Vector2 end;
    private List<Vector3> road = new List<Vector3>();
    private int baseHP;
    public List<Vector2> globalPath = new List<Vector2>();
    public byte[,] tiles;
    public int spawnX;
    public int spawnY;
    public int endX;
    public int endY;
    public GameObject gridLine;
    public GameObject gridLines;

    private bool gridIsActive = false;
    private SpriteRenderer[,] grid;

    private void Start()
    {
        createField();
    }
    private void Update()
    {
        // Unscaled frame time keeps accumulating under key S3 even while timeScale is 0.
        PlayerPrefs.SetFloat("S3", PlayerPrefs.GetFloat("S3") + Time.unscaledDeltaTime);
    }
    private void createField()
    {
        PlayerPrefs.SetFloat("S1", PlayerPrefs.GetFloat("S1") + 1);
        // Clears any pause or menu state left from an earlier session so the new field starts
        // running.
        Time.timeScale = 1;
        TimeScaleSlider.isPause = false;
        EndGame.IsMenu = false;
        isCompany = StartGame.isCompany;
        if (isCompany)
        {
            mapSize = StartGame.mapSize;
            // Camera zoom scales with map width: a 30-wide map gives orthographic size 21, maxSize
            // capped at 25 and minSize 15.
            FindObjectOfType<Camera>().orthographicSize = mapSize.x * 0.7f;
            FindObjectOfType<CamController>().maxSize = mapSize.x + 1 > 25 ? 25 : mapSize.x + 1;
            FindObjectOfType<CamController>().minSize = (int)(mapSize.x / 2);
            W = (byte)mapSize.x;
            H = (byte)mapSize.y;
            spawn = StartGame.spawn;
            end = StartGame.end;
            road = StartGame.road;
        }
        else
        {
            // In free mode W and H keep their inspector values and the camera limits are fixed.
            FindObjectOfType<Camera>().orthographicSize = 15;
            FindObjectOfType<CamController>().maxSize = 20;
            FindObjectOfType<CamController>().minSize = 10;
        }
        // From here on W and H include the border, and every loop below and GridOfNodes use the
        // enlarged size.
        W += 1;//+ размер для рамочек вокруг поля
        H += 1;//тоже самое
        if (isCompany)
        {
            spawnX = (int)spawn.x;
            spawnY = (int)spawn.y;
            endX = (int)end.x;
            endY = (int)end.y;
        }
        else
        {
            // Free mode puts the spawn on the left border at row 3 and the end on the right border
            // at row H - 5, so H = 13 gives row 8.
            spawnX = 0;
            spawnY = 3;
            endX = W - 1;
            endY = H - 5;
        }
        // Each cell is 4 units square and rows run downward, so the collider covers 4W by 4H
        // centred at (2W, -2H); W = 21 and H = 13 give size (84, 52) at offset (42, -26).
        GetComponent<BoxCollider2D>().offset = new Vector2((W << 1), -(H << 1));
        GetComponent<BoxCollider2D>().size = new Vector2((W << 2), (H << 2));
        FindObjectOfType<TowerBuilder>().ti = new TowerInfo[W, H];

        // tiles must exist before createGrid because GridOfNodes reads it; every entry starts at
        // 0, so every node starts walkable.
        tiles = new byte[W, H];
        GridOfNodes GON = GetComponent<GridOfNodes>();
        GON.createGrid();

        // Camera bounds are read from the collider, so this must follow the size and offset lines.
        FindObjectOfType<CamController>().setBounds(GetComponent<BoxCollider2D>());

        for (int i = 0; i < W; i++)
        {
            for (int j = 0; j < H; j++)
            {
                string s = "";
                if (j == spawnY && i == spawnX)
                {
                    s = "Spawn";
                }
                else
                {
                    s = "Tile";
                }
                // End is checked after Spawn, so it takes the cell if both share one.
                if (j == endY && i == endX)
                {
                    s = "End";
                }
                GameObject tile = Instantiate(Resources.Load("Prefabs/" + s) as GameObject);
                tile.transform.SetParent(transform);

                // Cell (i, j) is centred at (4i+2, -4j-2), so (1, 3) sits at (6, -14); the road,
                // the gizmos and Movement use the same mapping.
                tile.transform.localPosition = new Vector2((i << 2) + 2, -(j << 2) - 2);
                tile.transform.localScale = new Vector2(4, 4);

                // Only plain tiles get overlays, so the Spawn and End cells stay walkable and
                // leave openings in the border.
                if (s == "Tile")
                {
                    string sp = "";
                    if (i == 0)
                    {
                        sp = "wallL";
                    }
                    if (j == 0)
                    {
                        sp = "wallU";
                    }
                    if (j == H - 1)
                    {
                        sp = "wallD";
                    }
                    if (i == W - 1)
                    {
                        sp = "wallR";
                    }
                    // Corner checks come after the edge checks so they replace the edge piece.
                    if (j == 0 && i == 0)
                    {
                        sp = "wallUL";
                    }
                    if (j == H - 1 && i == 0)
                    {
                        sp = "wallDL";
                    }
                    if (j == 0 && i == W - 1)
                    {
                        sp = "wallUR";
                    }
                    if (j == H - 1 && i == W - 1)
                    {
                        sp = "wallDR";
                    }
                    // On the left border the cells just above and below the spawn get end-cap
                    // pieces instead of a plain wall; the next block does the same on the right
                    // border around the end.
                    if (i == spawnX && i == 0)
                    {
                        if (j + 1 == spawnY)
                        {
                            sp = "wallEU";
                        }
                        if (j - 1 == spawnY)
                        {
                            sp = "wallED";
                        }
                    }
                    if (i == endX && i == W - 1)
                    {
                        if (j + 1 == endY)
                        {
                            sp = "wallEU";
                        }

                        if (j - 1 == endY)
                        {
                            sp = "wallED";
                        }
                    }
                    // Any overlay marks its node unwalkable.
                    if (sp != "")
                    {
                        GON.nodes[i, j].walkable = false;

                        GameObject street = Instantiate(Resources.Load("Prefabs/OtherTiles/" + sp) as GameObject);
                        street.transform.SetParent(transform);
                        street.transform.localPosition = new Vector2((i << 2) + 2, -(j << 2) - 2);

                        street.transform.localScale = new Vector2(4, 4);
                    }
                }
            }


        }

        // Base HP is set in both modes, before free mode returns without a road.
        BaseController.setHP(StartGame.baseHP);
        if (!isCompany) return;

        int roadX = spawnX;
        int roadY = spawnY;

        // Each road entry is a step: x and y offset the previous cell, starting from the spawn,
        // and z from 0 to 7 picks the sprite; spawn (0, 3) with step (1, 0, 4) gives cell (1, 3)
        // drawn as roadR.
        for (int i = 0; i < road.Count; i++)
        {
            string sp = "";
            if (road[i].z == 0)
                sp = "roadUL";
            else

            if (road[i].z == 1)
                sp = "roadU";
            else

            if (road[i].z == 2)
                sp = "roadUR";
            else
            if (road[i].z == 3)
                sp = "roadL";
            else

            if (road[i].z == 4)
                sp = "roadR";
            else

            if (road[i].z == 5)
                sp = "roadDL";
            else

            if (road[i].z == 6)
                sp = "roadD";
            else

            if (road[i].z == 7)
                sp = "roadDR";


            roadX += (int)road[i].x;
            roadY += (int)road[i].y;
            // globalPath gets the road cells in walking order, without the spawn cell itself.
            globalPath.Add(new Vector2(roadX, roadY));
            // Road cells are marked unwalkable just like the border walls.
            GON.nodes[roadX, roadY].walkable = false;
            GameObject street = Instantiate(Resources.Load("Prefabs/OtherTiles/" + sp) as GameObject);
            street.transform.SetParent(transform);
            street.transform.localPosition = new Vector2((roadX << 2) + 2, -(roadY << 2) - 2);

            street.transform.localScale = new Vector2(4, 4);
        }
    }

    /// <summary>
    /// Each activation builds a new parent object holding W vertical and H horizontal lines;
    /// deactivation destroys that parent along with all its lines.
    /// </summary>
    public void showGrid()
    {
        // The array is rebuilt on every call, and only its middle row and middle column entries
        // are ever filled.
        grid = new SpriteRenderer[W, H];
        gridIsActive = !gridIsActive;
        if (gridIsActive)
        {
            gridLines = new GameObject();
            gridLines.transform.SetParent(transform);
            int YposOfGridLine = H / 2;
            int XposOfGridLine = W / 2;
            for (int i = 0; i < W; i++)
            {
                // One line per column, centred on the middle row and stretched to 4H so it spans
                // the full field height.
                grid[i, YposOfGridLine] = Instantiate(gridLine.GetComponent<SpriteRenderer>());
                grid[i, YposOfGridLine].transform.SetParent(gridLines.transform);
                grid[i, YposOfGridLine].transform.position = new Vector2((i << 2) + 2, -(YposOfGridLine << 2) - 2);
                grid[i, YposOfGridLine].transform.localScale = new Vector2(4, (H << 2));
                // Every fourth line is made opaque white to mark blocks of four cells.
                if (i % 4 == 0)
                {
                    grid[i, YposOfGridLine].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
                }
            }
            for (int j = 0; j < H; j++)
            {
                grid[XposOfGridLine, j] = Instantiate(gridLine.GetComponent<SpriteRenderer>());
                grid[XposOfGridLine, j].transform.SetParent(gridLines.transform);
                grid[XposOfGridLine, j].transform.position = new Vector2((XposOfGridLine << 2) + 2, -(j << 2) - 2);
                grid[XposOfGridLine, j].transform.localScale = new Vector2(4, (W << 2));
                // Rotating by 90 degrees turns these into horizontal lines spanning 4W.
                grid[XposOfGridLine, j].transform.eulerAngles = new Vector3(0, 0, 90);
                if (j % 4 == 0)
                {
                    grid[XposOfGridLine, j].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
                }
            }
        }
        else
        {
            Destroy(gridLines.gameObject);
        }

    }

}
