/*
 * Handles taps on the playing field: a short press and release on a grid cell opens a popup on
 * that cell, and the popup's buttons call back into this class to build, sell, upgrade, show stats
 * or aim a laser. Update times the press with unscaled time, and OnMouseUp counts a release within
 * 0.2 seconds as a tap. The tapped cell is kept in x and y and the open popup in towerFound, and
 * the button methods act on that cell and popup, so a cell must be tapped first. Building and
 * selling keep the node grid, the field's tile ids and the ti array in step for the same cell.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TowerBuilder : MonoBehaviour
{
    /// <summary>
    /// The popup now open over the tapped cell (build button, tower menu, stats menu or level-up
    /// menu), or null when none is open.
    /// </summary>
    private GameObject towerFound;

    private bool startTimer = false;
    /// <summary>
    /// Seconds of unscaled time since the press began, so tap detection also works while the game
    /// is slowed or paused.
    /// </summary>
    public float timer = 0;

    /// <summary>
    /// Column of the tapped cell, taken from world x divided by the 4-unit cell size.
    /// </summary>
    public int x = 0;
    /// <summary>
    /// Row of the tapped cell as a non-positive number, because rows run down the negative world y
    /// axis; arrays are indexed with -y.
    /// </summary>
    public int y = 0;
    /// <summary>
    /// Towers by [column, row]. Only getTI, build and destroyTower use it, and the array has to be
    /// assigned before the first tap reaches them.
    /// </summary>
    public TowerInfo[,] ti;
    /// <summary>
    /// Cached spawn and end positions for the path test; Vector2.zero means they have not been
    /// looked up yet.
    /// </summary>
    private Vector2 start, end;
    private CamController cam;
    private TowerInfoCamUI ticui;
    private GridOfNodes gon;
    public GameObject getTowerFound()
    {
        return towerFound;
    }

    void OnMouseDown()
    {
        // Starts a new press; OnMouseUp decides from the time that passes whether this was a tap.
        timer = 0;
        startTimer = true;
    }

    public void destrTF()
    {
        // The popup plays its close animation, and it is destroyed after 0.35 seconds so the
        // animation can finish.
        towerFound.transform.GetChild(0).GetComponent<Animator>().SetBool("close", true);
        Invoke("destroyTowerFound", 0.35f);
    }

    void Start()
    {
        cam = FindObjectOfType<CamController>();
        ticui = FindObjectOfType<TowerInfoCamUI>();
        gon = FindObjectOfType<GridOfNodes>();
    }

    void OnMouseUp()
    {
        if(EndGame.IsMenu) return;
        // A release while the camera cannot move only turns camera movement back on. It opens
        // nothing and leaves the timer running.
        if (!cam.canMoveCam)
        {
            cam.canMoveCam = true;
            return;
        }
        if (timer <= 0.2f && cam.canMoveCam)
        {
            if(TimeScaleSlider.isPause)return;
            // A tap while a popup is open closes it and opens nothing new.
            if (towerFound != null)
            {
                cam.canMoveCam = true;
                if(ticui.GetComponent<Animator>().GetBool("show")) {
                    ticui.close();
                }
                towerFound.transform.GetChild(0).GetComponent<Animator>().SetBool("close", true);
                Invoke("destroyTowerFound", 0.35f);
                // A second child is the radius circle added by showRadius, which shrinks along
                // with the menu.
                if (towerFound.transform.childCount == 2)
                {
                    StartCoroutine(closeRadius());
                }
                timer = 0;
                startTimer = false;
            }
            else
            {

                if (gon == null)
                {
                    gon = FindObjectOfType<GridOfNodes>();
                }
                // The cast truncates toward zero. Example: mouse at (13.5, -6.2) gives 13.5 / 4 =
                // 3.375, so x = 3, and -6.2 / 4 = -1.55, so y = -1, which is row 1.
                x = (int)(MousePos().x / 4);
                y = (int)(MousePos().y / 4);
                // No bounds check: a tap outside the grid indexes past the node array.
                bool wasWalkable = gon.nodes[x, -y].walkable;
                // Mark the cell blocked for a moment so the path query below sees the field as if
                // a tower stood here. The old flag is kept in wasWalkable so it can be restored.
                gon.nodes[x, -y].walkable = false;
                if (start == Vector2.zero)
                {
                    start = GameObject.Find("Spawn(Clone)").transform.position;
                }
                if (end == Vector2.zero)
                {
                    end = GameObject.Find("End(Clone)").transform.position;
                }
                // && binds tighter than ||, so this is true for the spawn cell or when no path
                // remains with the cell blocked. On the spawn cell the path search is skipped.
                if (-y == FindObjectOfType<FieldCreator>().spawnY && x == FindObjectOfType<FieldCreator>().spawnX || GetComponent<AI>().setDestination(start, end) == null)
                {
                    // Shows a refusal button with the "cant" animation, which removes itself after
                    // 0.9 seconds.
                    towerFound = Instantiate(Resources.Load("Prefabs/ButtonBuild") as GameObject);
                    towerFound.name = "ButtonBuild";
                    towerFound.transform.GetChild(0).GetComponent<Animator>().SetBool("cant", true);
                    towerFound.transform.localPosition = new Vector2(x * 4 + 2, y * 4 - 2);
                    towerFound.transform.localScale = new Vector2(1f, 1f);
                    towerFound.GetComponent<Canvas>().overrideSorting = true;
                    towerFound.GetComponent<Canvas>().sortingLayerName = "UI";
                    towerFound.GetComponent<Canvas>().sortingOrder = 10;
                    Invoke("destroyTowerFound", 0.9f);
                    gon.nodes[x, -y].walkable = true;
                    return;
                }
                gon.nodes[x, -y].walkable = wasWalkable;
                // A walkable cell has no tower yet, so it gets the build button. A blocked cell
                // with a tower gets the tower menu.
                if (gon.nodes[x, -y].walkable)
                {
                    towerFound = Instantiate(Resources.Load("Prefabs/ButtonBuild") as GameObject);
                    towerFound.name = "ButtonBuild";
                    towerFound.transform.GetChild(0).GetComponent<Animator>().SetInteger("id", 1);
                    towerFound.transform.SetParent(GameObject.Find("Towers").transform);
                    towerFound.transform.localPosition = new Vector2(x * 4 + 2, y * 4 - 2);
                    towerFound.transform.localScale = new Vector2(1f, 1f);
                    towerFound.GetComponent<Canvas>().overrideSorting = true;
                    towerFound.GetComponent<Canvas>().sortingLayerName = "UI";
                    towerFound.GetComponent<Canvas>().sortingOrder = 10;
                    // 50 is the price that build() charges. With less money the button is dimmed
                    // but can still be pressed, and build() then does nothing.
                    if (Money.value < 50)
                    {
                        towerFound.transform.GetChild(0).GetChild(0).GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
                        towerFound.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().color = new Color(1, 1, 1, 0.5f);
                    }
                }
                else if (getTI() != null)
                {
                    towerFound = Instantiate(Resources.Load("Prefabs/TowerMenu") as GameObject);
                    towerFound.name = "TowerMenu";
                    towerFound.transform.GetChild(0).GetComponent<Animator>().SetInteger("id", 2);
                    towerFound.transform.SetParent(GameObject.Find("Towers").transform);
                    towerFound.transform.localPosition = new Vector2(x * 4 + 2, y * 4 - 2);
                    towerFound.transform.localScale = new Vector2(1f, 1f);
                    towerFound.GetComponent<Canvas>().overrideSorting = true;
                    towerFound.GetComponent<Canvas>().sortingLayerName = "UI";
                    towerFound.GetComponent<Canvas>().sortingOrder = 10;
                    TowerInfo ti = getTI();
                    // setSlider is set on the tower; this class only fills the slider's range and
                    // value through setTowerFoundExp.
                    ti.setSlider = true;
                    setTowerFoundExp(ti.curExp, ti.expToLvlUp);
                    StartCoroutine(showRadius());
                    if (!ti.canLvlUp())
                    {

                        towerFound.transform.GetChild(0).GetChild(0).GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
                        towerFound.transform.GetChild(0).GetChild(0).GetComponentInChildren<Image>().color = new Color(1, 1, 1, 0.5f);
                    }
                    // Shows the sell refund with the same formula destroyTower pays out. Example:
                    // stat levels 2, 1 and 3 with tower level 2 give 10 + (1 + 0 + 2) * 10 + (1 +
                    // 1) * 100 = 240.
                    towerFound.transform.GetChild(0).GetChild(1).GetChild(1).GetComponentInChildren<Text>().text = 10 + ((ti.stats1lvl - 1) + (ti.stats2lvl - 1) + (ti.stats3lvl - 1)) * 10 + ((ti.towerLvl - 1) + (ti.towerLvl - 1)) * 100 + "";
                }

            }
        }
        timer = 0;
        startTimer = false;
    }

    public void setTowerFoundExp(float cur, float max)
    {
        // Only the TowerMenu popup has the experience slider at this child path.
        if (towerFound != null && towerFound.name == "TowerMenu")
        {
            towerFound.transform.GetChild(0).GetChild(0).GetChild(1).GetComponent<Slider>().maxValue = max;
            towerFound.transform.GetChild(0).GetChild(0).GetChild(1).GetComponent<Slider>().value = cur;
        }
    }

    public IEnumerator showRadius()
    {
        TowerInfo ti = getTI();
        // Laser towers get no radius circle.
        if (ti.isLaser())
        {
            yield break;
        }
        GameObject radius = Instantiate(Resources.Load("Prefabs/Radius") as GameObject);
        if (radius == null)
        {
            yield break;
        }
        radius.transform.SetParent(towerFound.transform);
        radius.transform.localPosition = new Vector2(0, 0);
        radius.GetComponent<SpriteRenderer>().sortingOrder = 1;
        // Target scale of the circle: getRadKoef() * radius, times 4 world units per cell.
        float rad = (ti.getRadKoef() * ti.radius * 4);
        float value = 0;
        // Ends when a closed menu takes the circle with it.
        while (radius != null && radius.transform.localScale.x <= rad)
        {
            // About 20 scale units per second of real time. At 60 frames per second that is about
            // 0.33 per frame.
            value = 20 * Time.unscaledDeltaTime;
            radius.transform.localScale += new Vector3(value, value);
            yield return new WaitForEndOfFrame();
        }

    }

    public IEnumerator addRadius(float value)
    {
        TowerInfo ti = getTI();
        // Expects the circle from showRadius as the menu's second child.
        GameObject radius = towerFound.transform.GetChild(1).gameObject;
        float rad = (ti.getRadKoef() * ti.radius * 4);
        // Ends when a closed menu takes the circle with it.
        while (radius != null && radius.transform.localScale.x <= rad)
        {
            radius.transform.localScale += new Vector3(0.1f, 0.1f);
            // A wait this short still lasts at least one frame, so growth is about 0.1 per frame.
            // It runs on scaled time, unlike showRadius.
            yield return new WaitForSeconds(0.001f);
        }

    }


    private IEnumerator closeRadius()
    {
        float value = 0;
        // Stops once the scale drops below zero or once the menu is destroyed, 0.35 seconds after
        // closing starts.
        while (towerFound != null && towerFound.transform.GetChild(1).localScale.x >= 0)
        {
            if (towerFound != null)
            {
                value = 20 * Time.unscaledDeltaTime;
                towerFound.transform.GetChild(1).localScale -= new Vector3(value, value);
            }
            yield return new WaitForEndOfFrame();
        }
    }

    void Update()
    {
        if (startTimer)
        {
            timer += Time.unscaledDeltaTime;
        }
    }
    /// <summary>
    /// Button action: spends 50, places a tower on the tapped cell and makes every walker repath
    /// around it.
    /// </summary>
    public void build()
    {
        if (Money.value >= 50) {
            // Adds 1 to the build counter kept in PlayerPrefs under "S7".
            PlayerPrefs.SetFloat("S7",PlayerPrefs.GetFloat("S7") + 1);
            Money.value -= 50;

            timer = 0;
            startTimer = false;

            // Removes the build button at once, without the close animation, before the tower is
            // made.
            destroyTowerFound();

            cam.canMoveCam = true;
            GameObject tower;

            tower = Instantiate(Resources.Load("Prefabs/Towers/Tower_Usuall") as GameObject);

            tower.transform.SetParent(GameObject.Find("Towers").transform);
            tower.GetComponent<Animator>().SetFloat("ID", tower.GetComponent<TowerInfo>().towerID);
            tower.transform.localPosition = new Vector3(x * 4 + 2, y * 4 - 2, 1);
            tower.transform.localScale = new Vector2(4, 4);
            // Lower towers get a higher sorting order, so they draw in front of higher ones.
            tower.GetComponent<SpriteRenderer>().sortingOrder = -(int)tower.transform.position.y;
            FindObjectOfType<FieldCreator>().tiles[x, -y] = tower.GetComponent<TowerInfo>().towerID;
            // destroyTower finds the tower by this name, so both must build it the same way.
            // Example: x = 3 and row 12 give "tower3_12".
            tower.transform.name = "tower" + x + "_" + -y;
            // Blocks the node before repathing, so the paths computed below avoid the new tower.
            FindObjectOfType<GridOfNodes>().nodes[x, -y].walkable = false;
            Movement[] mvm = FindObjectsOfType<Movement>();

            ti [x, -y] = tower.GetComponent<TowerInfo>();
            foreach (Movement m in mvm)
            {
                m.updatePath();
            }
        }
    }

    /// <summary>
    /// Opens the level-up menu only when the tower can level up.
    /// </summary>
    public void elUp()
    {
        TowerInfo ti = getTI();
        if (ti.canLvlUp())
        {
            towerFound.transform.GetChild(0).GetComponent<Animator>().SetBool("close", true);
            // The new menu is created 0.01 seconds after the old one is destroyed. In the other
            // order, destroyTowerFound would destroy the new menu, because it frees whatever
            // towerFound holds.
            Invoke("destroyTowerFound", 0.35f);
            Invoke("createLvlUpMenu", 0.36f);
        }
    }

    public void stats()
    {
        towerFound.transform.GetChild(0).GetComponent<Animator>().SetBool("close", true);
        Invoke("destroyTowerFound", 0.35f);
        Invoke("createStatsMenu", 0.36f);
    }

    /// <summary>
    /// Fills the three price labels of the stats menu. The third price uses a factor of 5 for
    /// lasers and 1 for other towers.
    /// </summary>
    public void updateMoneyToLvl(TowerInfo ti)
    {
        towerFound.transform.GetChild(0).GetChild(0).GetChild(1).GetComponentInChildren<Text>().text = ti.getStatsLvlValue(ti.getStatsLvl()) + "";
        towerFound.transform.GetChild(0).GetChild(1).GetChild(1).GetComponentInChildren<Text>().text = ti.getStatsLvlValue(ti.stats2lvl) + "";
        towerFound.transform.GetChild(0).GetChild(2).GetChild(1).GetComponentInChildren<Text>().text = ti.getStatsLvlValue(ti.getStatsLvl_2(), ti.isLaser() ? 5 : 1) + "";
        
    }

    /// <summary>
    /// Sells the tower on the tapped cell: refunds it, frees the node and clears the tile id and ti
    /// entry.
    /// </summary>
    public void destroyTower()
    {
        // Adds 1 to the counter kept in PlayerPrefs under "S8".
        PlayerPrefs.SetFloat("S8",PlayerPrefs.GetFloat("S8") + 1);
        // Finds the tower by the name build() gave it.
        GameObject tower = GameObject.Find("tower" + x + "_" + -y);

        towerFound.transform.GetChild(0).GetComponent<Animator>().SetBool("close", true);
        tower.GetComponent<Animator>().SetBool("close", true);
        tower.GetComponent<TowerInfo>().destroy();
        if (towerFound.transform.childCount == 2)
        {
            StartCoroutine(closeRadius());
        }
        // The refund uses the formula behind the price shown in the tower menu.
        StartCoroutine(FindObjectOfType<Money>().add(10 + ((tower.GetComponent<TowerInfo>().stats1lvl - 1) + (tower.GetComponent<TowerInfo>().stats2lvl - 1) + (tower.GetComponent<TowerInfo>().stats3lvl - 1)) * 10 + ((tower.GetComponent<TowerInfo>().towerLvl - 1) + (tower.GetComponent<TowerInfo>().towerLvl - 1)) * 100));
        FindObjectOfType<GridOfNodes>().nodes[x, -y].walkable = true;
        Invoke("destroyTowerFound", 0.35f);
        FindObjectOfType<FieldCreator>().tiles[x, -y] = 0;
        ti [x, -y] = null;
    }

    private void createStatsMenu()
    {
        bool isLaser = getTI().isLaser();
        // Laser towers use the prefab with the "Laser" suffix and animator id 5 instead of 3.
        towerFound = Instantiate(Resources.Load("Prefabs/TowerStatsMenu"+(isLaser?"Laser":"")) as GameObject);
        towerFound.name = "TowerStatsMenu"+(isLaser?"Laser":"");
        towerFound.transform.GetChild(0).GetComponent<Animator>().SetInteger("id", isLaser?5:3);
        towerFound.transform.SetParent(GameObject.Find("Towers").transform);
        towerFound.transform.localPosition = new Vector2(x * 4 + 2, y * 4 - 2);
        towerFound.transform.localScale = new Vector2(1f, 1f);
        towerFound.GetComponent<Canvas>().overrideSorting = true;
        towerFound.GetComponent<Canvas>().sortingLayerName = "UI";
        towerFound.GetComponent<Canvas>().sortingOrder = 10;
        StartCoroutine(showRadius());
        TowerInfo ti = getTI();
        updateMoneyToLvl(ti);
        // Also sends the tower's values to the camera info panel.
        FindObjectOfType<TowerInfoCamUI>().fill(ti.getvs(), ti.getvi(), ti.getvs2(), ti.attackSpeed, ti.getvs_2(), ti.getvi_2());
    }

    private void createLvlUpMenu()
    {
        towerFound = Instantiate(Resources.Load("Prefabs/LvlUpMenu") as GameObject);
        towerFound.name = "LvlUpMenu";
        towerFound.transform.GetChild(0).GetComponent<Animator>().SetInteger("id", 4);
        towerFound.transform.SetParent(GameObject.Find("Towers").transform);
        towerFound.transform.localPosition = new Vector2(x * 4 + 2, y * 4 - 2);
        towerFound.transform.localScale = new Vector2(1f, 1f);
        towerFound.GetComponent<Canvas>().overrideSorting = true;
        towerFound.GetComponent<Canvas>().sortingLayerName = "UI";
        towerFound.GetComponent<Canvas>().sortingOrder = 10;
        StartCoroutine(showRadius());
    }
    
    /// <summary>
    /// Aims the tapped laser tower: dir 0 to 3 turns it to left, up, right or down, and -1 leaves
    /// it unchanged. An existing beam object is reused.
    /// </summary>
    public void drawLaser(int dir){
        if(dir == -1)return;
        TowerInfo ti = getTI();
        ti.laserDir = (byte)dir;
        GameObject laser;
        if(ti.laser == null){
            laser = Instantiate(Resources.Load("Prefabs/Laser") as GameObject);
        }else{
            laser = ti.laser;
        }
        laser.GetComponent<BoxCollider2D>().size = new Vector2(ti.laserRad,0.5f);
        // The collider is laserRad long and starts half a unit out from the tower. Example:
        // laserRad 4 gives offset 2.5, covering 0.5 to 4.5.
        laser.GetComponent<BoxCollider2D>().offset = new Vector2(ti.laserRad/2f+0.5f,0);
        laser.name = "Laser";
        laser.transform.SetParent(ti.transform);
        laser.transform.localPosition = new Vector3(0,0,1);
        laser.transform.localScale = new Vector3(1,1,1);
        // 180 - 90 * dir gives 180, 90, 0 and -90 degrees, matching the edge checks in traceLaser.
        laser.transform.eulerAngles = new Vector3(0,0,180-90*dir);
        ti.laser = laser;
        traceLaser(laser);
    }

    private void traceLaser(GameObject laser){
        int laserRad = laser.transform.parent.GetComponent<TowerInfo>().laserRad;
        int laserDir = laser.transform.parent.GetComponent<TowerInfo>().laserDir;
        // Destroy only takes effect later in the frame, so childCount stays fixed and the loop
        // reaches every old tile.
        for(int i  = 0;i<laser.transform.childCount;i++){
            Destroy(laser.transform.GetChild(i).gameObject);
        }
        // Rebuilds the beam as tiles: a start tile (animation 0), middle tiles (1) and an end tile
        // (2).
        createLaserTile(laser,0,laserDir,0);
        FieldCreator fc = FindObjectOfType<FieldCreator>();
        int lastup = 1;
        for(int i = 1;i<laserRad; i++){
            // Each check stops the beam before it would reach the outermost column or row in its
            // direction.
            if(laserDir == 0 && x-i-1==0)break;
            if(laserDir == 1 && -y-i-1==0)break;
            if(laserDir == 2 && x+i+2==fc.W)break;
            if(laserDir == 3 && -y+i+2==fc.H)break;
            createLaserTile(laser,i,laserDir,1);
            lastup +=1;
        }
        // lastup is one past the last middle tile. Example: laserRad 4 with no edge in the way
        // places middle tiles 1 to 3 and the end tile at 4.
        createLaserTile(laser,lastup,laserDir,2);
        // A beam pointing right that reaches column W - 2 or beyond on the end row restarts the
        // tower's laser coroutine. Any other aim only stops its coroutines.
        if(laserDir == 2 && x+laserRad+2>=fc.W && -y == fc.endY){
            getTI().stopAllCoroutines();
            getTI().startLaserCoroutine();
        }else{
            getTI().stopAllCoroutines();
        }
    }

    private void createLaserTile(GameObject laser,int pos,int laserDir,int animid){
        GameObject go = Instantiate(Resources.Load("Prefabs/LaserTile") as GameObject);
        go.transform.SetParent(laser.transform);
        go.transform.localScale = new Vector3(1,1,1);
        // Tiles are one unit apart along the beam's own axis, starting one unit from the tower.
        go.transform.localPosition = new Vector3(pos+1,0,1);
        go.transform.eulerAngles = new Vector3(0,0,90-90*laserDir);
        go.GetComponent<Animator>().SetFloat("id",animid);
    }

    /// <summary>
    /// Invoke calls this by name, so renaming it breaks every delayed close.
    /// </summary>
    private void destroyTowerFound()
    {
        if (towerFound != null && towerFound.name == "TowerFound")
        {
            getTI().setSlider = false;
        }
        Destroy(towerFound);
    }

    public TowerInfo getTI()
    {
        // Returns the tower on the last tapped cell, or null if it has none.
        return ti[x, -y];
    }



    private Vector3 MousePos()
    {
        // World point under the mouse, as seen by the main camera.
        return Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }
}
