/*
 * Builds the game's scenes and prefabs in code. build picks menu or field by scene name, and
 * prefab maps a Resources path to a newly made object, choosing by path prefix and then by exact
 * path. The helpers compose each object: make creates and parents it, ui adds a RectTransform and
 * then the listed components, text sets a Text, button and wire hook onClick to a named method
 * with fixed arguments, and hidden deactivates it. Names, components and child order are what the
 * scripts and Program look up, so changing them can break lookups elsewhere.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Placeholder scenes and prefabs, where Unity's scene and prefab files would be: the scenes "Menu"
/// and "Field" and every prefab that Resources.Load names, with only the objects, children and
/// components that the scripts look up, and no art.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Tile names that prefab accepts under Prefabs/OtherTiles/; any other name there gives null.
    /// </summary>
    private static readonly string[] otherTiles =
    {
        "wallL", "wallU", "wallD", "wallR", "wallUL", "wallDL", "wallUR", "wallDR", "wallEU", "wallED",
        "roadUL", "roadU", "roadUR", "roadL", "roadR", "roadDL", "roadD", "roadDR"
    };

    /// <summary>
    /// Twelve labels, one for each stats row S0 to S11, in this order.
    /// </summary>
    private static readonly string[] statNames =
    {
        "highest wave", "fields played", "waves", "time played", "kills", "enemies through",
        "coins earned", "towers built", "towers sold", "upgrades", "level-ups", "damage dealt"
    };

    /// <summary>
    /// Any other scene name builds nothing.
    /// </summary>
    public static void build(string scene)
    {
        if (scene == "Menu")
        {
            menu();
        }
        else if (scene == "Field")
        {
            field();
        }
    }

    private static GameObject make(string name, GameObject parent, params Type[] types)
    {
        GameObject go = new GameObject(name, types);
        if (parent != null)
        {
            // With worldPositionStays false, the child keeps its default local position, rotation
            // and scale under the parent instead of keeping its world placement.
            go.transform.SetParent(parent.transform, false);
        }
        return go;
    }

    private static GameObject ui(string name, GameObject parent, params Type[] types)
    {
        // Every UI object gets its RectTransform at creation; the other components follow in the
        // order given.
        GameObject go = make(name, parent, typeof(RectTransform));
        foreach (Type type in types)
        {
            go.AddComponent(type);
        }
        return go;
    }

    private static GameObject text(string name, GameObject parent, string value = "")
    {
        GameObject go = ui(name, parent, typeof(Text));
        go.GetComponent<Text>().text = value;
        return go;
    }

    /// <summary>A button is an Image with a Button whose onClick calls the method named.</summary>
    private static GameObject button(string name, GameObject parent, Type script, string method, params object[] args)
    {
        // This overload adds the script to the button itself and calls the method on that new
        // component.
        GameObject go = ui(name, parent, typeof(Image), typeof(Button), script);
        return wire(go, go.GetComponent(script), method, args);
    }

    /// <summary>
    /// This overload calls the method on an existing object, such as a panel's GameObject for
    /// SetActive.
    /// </summary>
    private static GameObject button(string name, GameObject parent, UnityEngine.Object target, string method, params object[] args)
    {
        return wire(ui(name, parent, typeof(Image), typeof(Button)), target, method, args);
    }

    private static GameObject wire(GameObject go, UnityEngine.Object target, string method, params object[] args)
    {
        // Records the target, method name and arguments, so each click calls, for example,
        // SetActive(true) on the target.
        go.GetComponent<Button>().onClick.AddPersistentListener(target, method, args);
        return go;
    }

    private static GameObject hidden(GameObject go)
    {
        // Returns the same object so calls can nest, as in hidden(ui(...)).
        go.SetActive(false);
        return go;
    }

    private static void menu()
    {
        // Placed at z = -10, off the z = 0 plane that objects are made on.
        make("Main Camera", null, typeof(Camera)).transform.position = new Vector3(0, 0, -10);
        GameObject canvas = ui("Canvas", null, typeof(Canvas));
        // Free play passes "0" and each campaign button passes its map number as a string, e.g.
        // Map3 passes "3".
        button("Free", ui("Modes", canvas), typeof(StartGame), "start", "0");
        GameObject campain = ui("Campain", canvas);
        for (int i = 1; i <= 6; i++)
        {
            button("Map" + i, campain, typeof(StartGame), "start", i + "");
        }
        // The records panel starts hidden; Records shows it by calling SetActive(true) on it, and
        // Close, inside it, calls SetActive(false).
        GameObject records = hidden(ui("RecordsPanel", canvas));
        button("Records", canvas, records, "SetActive", true);
        // The table's TableFiller gets the item prefab, a row of Place, Name and Waves texts.
        ui("Content", records, typeof(TableFiller), typeof(ScrollingController)).GetComponent<TableFiller>().item = Resources.Load("Prefabs/item") as GameObject;
        button("Close", records, records, "SetActive", false);
    }

    private static void field()
    {
        GameObject camera = make("Main Camera", null, typeof(Camera), typeof(CamController));
        camera.transform.position = new Vector3(0, 0, -10);
        CamController cam = camera.GetComponent<CamController>();
        // One object carries the field's components, so Program.show can reach the grid and towers
        // through FieldCreator.GetComponent.
        GameObject fieldObject = make("Field", null, typeof(FieldCreator), typeof(GridOfNodes), typeof(BoxCollider2D), typeof(TowerBuilder), typeof(AI));
        FieldCreator fc = fieldObject.GetComponent<FieldCreator>();
        // Placeholder size of the free-play field, before FieldCreator adds its border.
        fc.W = 20;
        fc.H = 12;
        fc.gridLine = Resources.Load("Prefabs/GridLine") as GameObject;
        make("Towers", null);
        make("Enemies", null);
        SpawnController spawner = make("SpawnController", null, typeof(SpawnController)).GetComponent<SpawnController>();

        GameObject canvas = ui("Canvas", null, typeof(Canvas));
        GameObject panels = ui("Panels", canvas);
        // CamController moves this panel group; show prints its local y.
        cam.movePanels = panels;
        GameObject baseObject = ui("Base", panels, typeof(BaseController));
        ui("Icon", baseObject, typeof(Image));
        ui("HP", baseObject, typeof(Slider));
        GameObject money = ui("Money", panels, typeof(Text), typeof(Money));
        // Money writes to the Text on its own object.
        money.GetComponent<Money>().text = money.GetComponent<Text>();

        GameObject wave = button("Wave", panels, spawner, "setStartWaveButton");
        // Children of Wave in order: Countdown, which the spawner writes to, then Icon and
        // WaveNumber.
        spawner.startWaveText = text("Countdown", wave);
        ui("Icon", wave, typeof(Image));
        text("WaveNumber", wave);

        GameObject speed = ui("Speed", panels, typeof(Slider), typeof(TimeScaleSlider));
        Slider slider = speed.GetComponent<Slider>();
        // Range 0 to 4, starting at 2; each change calls TimeScaleSlider.onValueChanged.
        slider.maxValue = 4;
        slider.value = 2;
        slider.onValueChanged.AddPersistentListener(speed.GetComponent<TimeScaleSlider>(), "onValueChanged");
        // The Paused text sits under the canvas, not under the slider, and starts hidden.
        speed.GetComponent<TimeScaleSlider>().pause = hidden(text("Paused", canvas, "Paused"));

        // The toggle starts with its Open image shown and Close hidden, and Buttons, the group
        // given to OpenClose.panel, also starts hidden.
        GameObject toggle = button("Panel", panels, typeof(OpenClose), "setPanel");
        ui("Open", toggle, typeof(Image));
        hidden(ui("Close", toggle, typeof(Image)));
        GameObject buttons = hidden(ui("Buttons", panels));
        toggle.GetComponent<OpenClose>().panel = buttons;
        button("Grid", buttons, fc, "showGrid");
        button("Pause", buttons, cam, "showMenu");
        // Quit holds the hidden PauseMenu, whose ToMenu button calls CamController.loadMenu.
        cam.quit = ui("Quit", canvas);
        button("ToMenu", hidden(ui("PauseMenu", cam.quit)), cam, "loadMenu");

        // Program.inSight keeps this panel out of show and click until its Animator's show bool is
        // set.
        GameObject info = ui("TowerInfo", canvas, typeof(TowerInfoCamUI), typeof(Animator));
        for (int i = 1; i <= 3; i++)
        {
            // Three rows, each a Label then a Value text.
            GameObject row = ui("Row" + i, info);
            text("Label", row);
            text("Value", row);
        }

        EndGame end = ui("EndGame", canvas, typeof(EndGame)).GetComponent<EndGame>();
        // Completed and Defeated both start hidden; each has Restart and Exit buttons under the
        // same names, wired to the same EndGame methods.
        end.completed = hidden(ui("Completed", canvas));
        button("Next", end.completed, end, "nextMap");
        button("Continue", end.completed, end, "continueGame");
        button("Restart", end.completed, end, "restart");
        button("Exit", end.completed, end, "exit");
        stats(end.completed);
        end.defeated = hidden(ui("Defeated", canvas));
        button("Restart", end.defeated, end, "restart");
        button("Exit", end.defeated, end, "exit");
        // The Record group starts hidden; its Save button's Writer reads the Name field made just
        // after it.
        GameObject record = hidden(ui("Record", end.defeated));
        GameObject save = button("Save", record, typeof(Writer), "writeLine");
        save.GetComponent<Writer>().inputField = ui("Name", record, typeof(InputField)).GetComponent<InputField>();
        stats(end.defeated);
        // The controls in end.ui: the wave button, the speed slider and the panel toggle.
        end.ui = new List<GameObject> { wave, speed, toggle };
    }

    /// <summary>StatsFiller's child 0 holds rows S0..S11, each with a label and, as child 1, the value.</summary>
    private static void stats(GameObject parent)
    {
        // Stats has one child, Rows, under which each S row has a fixed Label from statNames and
        // an empty Value.
        GameObject rows = ui("Rows", ui("Stats", parent, typeof(StatsFiller)));
        for (int i = 0; i < statNames.Length; i++)
        {
            GameObject row = ui("S" + i, rows);
            text("Label", row, statNames[i]);
            text("Value", row);
        }
    }

    /// <summary>The prefab that Resources.Load names, or null for an unknown path.</summary>
    public static GameObject prefab(string path)
    {
        // name is the part after the last '/', e.g. "Prefabs/Enemy/E2" gives "E2"; a path with no
        // '/' is used whole.
        string name = path.Substring(path.LastIndexOf('/') + 1);
        if (path.StartsWith("Prefabs/OtherTiles/"))
        {
            return Array.IndexOf(otherTiles, name) < 0 ? null : make(name, null, typeof(SpriteRenderer));
        }
        if (path.StartsWith("Prefabs/Enemy/"))
        {
            return enemy(name);
        }
        if (path.StartsWith("Prefabs/Attackers/"))
        {
            return attacker(name);
        }
        // Paths outside the three folders above must match a case exactly; anything else falls
        // through to null.
        switch (path)
        {
            case "Prefabs/Tile":
            case "Prefabs/Spawn":
            case "Prefabs/End":
            case "Prefabs/Radius":
                // Plain sprite prefabs with no script.
                return make(name, null, typeof(SpriteRenderer));
            case "Prefabs/GridLine":
                GameObject line = make(name, null, typeof(SpriteRenderer));
                // Grid lines are white at 30% opacity.
                line.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.3f);
                return line;
            case "Prefabs/CanLvlUpObj":
            case "Prefabs/LaserTile":
                return make(name, null, typeof(SpriteRenderer), typeof(Animator));
            case "Prefabs/slider":
                return ui(name, null, typeof(Slider));
            case "Prefabs/item":
                GameObject item = ui(name, null);
                text("Place", item);
                text("Name", item);
                text("Waves", item);
                return item;
            case "Prefabs/Towers/Tower_Usuall":
                GameObject tower = make(name, null, typeof(SpriteRenderer), typeof(Animator), typeof(CircleCollider2D), typeof(TowerInfo), typeof(TowerAttack));
                tower.GetComponent<CircleCollider2D>().isTrigger = true;
                tower.GetComponent<TowerInfo>().towerID = 1;
                return tower;
            case "Prefabs/Laser":
                GameObject laser = make(name, null, typeof(BoxCollider2D), typeof(Attacker));
                laser.GetComponent<BoxCollider2D>().isTrigger = true;
                laser.GetComponent<Attacker>().isLaser = true;
                return laser;
            case "Prefabs/ButtonBuild":
            case "Prefabs/TowerMenu":
            case "Prefabs/TowerStatsMenu":
            case "Prefabs/TowerStatsMenuLaser":
            case "Prefabs/LvlUpMenu":
                // All five menus share one builder, which branches on name.
                return towerMenu(name);
        }
        return null;
    }

    /// <summary>
    /// Placeholder numbers for each enemy type: health, speed, damage to the base, reward, armour,
    /// and whether it flies.
    /// </summary>
    private static GameObject enemy(string name)
    {
        // The casts below unbox, so each entry must keep the type its slot needs (float, float,
        // int, int, int, bool): 20 in place of 20f would throw InvalidCastException at
        // (float)stats[0].
        object[] stats;
        switch (name)
        {
            case "Usuall": stats = new object[] { 20f, 2f, 10, 5, 0, false }; break;
            case "E2": stats = new object[] { 40f, 1.5f, 20, 8, 2, false }; break;
            case "E3": stats = new object[] { 15f, 2f, 10, 6, 0, true }; break;
            case "E4": stats = new object[] { 10f, 2.5f, 5, 3, 0, false }; break;
            case "E5": stats = new object[] { 30f, 2f, 20, 10, 1, false }; break;
            case "E6": stats = new object[] { 30f, 2f, 20, 10, 1, true }; break;
            case "E7": stats = new object[] { 200f, 1f, 200, 50, 3, false }; break;
            // An unknown enemy name gives null before any object is made.
            default: return null;
        }
        GameObject e = make(name, null, typeof(SpriteRenderer), typeof(Animator), typeof(CircleCollider2D), typeof(Rigidbody2D), typeof(AI), typeof(Movement), typeof(HealthManager));
        e.tag = "Enemy";
        e.GetComponent<CircleCollider2D>().isTrigger = true;
        // A trigger circle of radius 0.3 world units, before scale.
        e.GetComponent<CircleCollider2D>().radius = 0.3f;
        HealthManager health = e.GetComponent<HealthManager>();
        // HealthPoint is a child placed 0.6 units above the enemy's centre.
        health.healthPoint = make("HealthPoint", e).transform;
        health.healthPoint.localPosition = new Vector3(0, 0.6f, 0);
        health.maxHealth = (float)stats[0];
        // Slot 3, the reward, goes to value, and slot 4, the armour, goes to def.
        health.value = (int)stats[3];
        health.def = (int)stats[4];
        Movement movement = e.GetComponent<Movement>();
        movement.moveSpeed = (float)stats[1];
        movement.damage = (int)stats[2];
        movement.isFly = (bool)stats[5];
        return e;
    }

    /// <summary>
    /// Area effects carry a trigger circle of radius 2: grown to maxRad/2 under the tower, it
    /// reaches the tower's range.
    /// </summary>
    private static GameObject attacker(string name)
    {
        switch (name)
        {
            // These get only Attacker, with no collider.
            case "elID_1":
            case "elID_2":
            case "elID_5":
                return make(name, null, typeof(Attacker));
            case "elID_4":
            case "elID_7":
            case "elID_8":
            case "elID_10":
            case "elID_14":
            case "elID_15":
            case "elID_19":
                GameObject area = make(name, null, typeof(CircleCollider2D), typeof(Attacker));
                area.GetComponent<CircleCollider2D>().isTrigger = true;
                area.GetComponent<CircleCollider2D>().radius = 2;
                return area;
        }
        // Any other elID name gives null.
        return null;
    }

    /// <summary>
    /// A Canvas whose child 0 holds the Animator and BuildButton, and under it the buttons at the
    /// indexes that TowerBuilder, Money, TowerInfo and TowerInfoCamUI read.
    /// </summary>
    private static GameObject towerMenu(string name)
    {
        // Every button below targets the one BuildButton on Menu, except in LvlUpMenu.
        GameObject root = ui(name, null, typeof(Canvas));
        GameObject menu = ui("Menu", root, typeof(Animator), typeof(BuildButton));
        BuildButton bb = menu.GetComponent<BuildButton>();
        if (name == "ButtonBuild")
        {
            // The Build button's only child is its Price text, showing 50.
            text("Price", button("Build", menu, bb, "build"), "50");
        }
        else if (name == "TowerMenu")
        {
            // Children of Menu in order: LvlUp (Icon, Exp slider), Sell (Icon, Price) and Stats
            // (Icon).
            GameObject lvlUp = button("LvlUp", menu, bb, "elUp");
            ui("Icon", lvlUp, typeof(Image));
            ui("Exp", lvlUp, typeof(Slider));
            GameObject sell = button("Sell", menu, bb, "destroy");
            ui("Icon", sell, typeof(Image));
            text("Price", sell);
            ui("Icon", button("Stats", menu, bb, "stats"), typeof(Image));
        }
        else if (name == "LvlUpMenu")
        {
            // Accept starts hidden and calls implAccept on its own LvlUpAcceptButton; the four
            // Choice buttons call accept with 0 to 3 on that same component.
            GameObject accept = hidden(ui("Accept", menu, typeof(Image), typeof(Button), typeof(LvlUpAcceptButton)));
            LvlUpAcceptButton lvl = accept.GetComponent<LvlUpAcceptButton>();
            wire(accept, lvl, "implAccept");
            for (int i = 0; i < 4; i++)
            {
                button("Choice" + i, menu, lvl, "accept", i);
            }
            accept.transform.SetParent(menu.transform, false);
        }
        else
        {
            // The second row (attack speed) is served by stats3 and the third (radius) by stats2.
            string[] methods = { "stats1", "stats3", "stats2" };
            for (int i = 0; i < 3; i++)
            {
                // Stat1 to Stat3, each with an Icon and a Price text.
                GameObject stat = button("Stat" + (i + 1), menu, bb, methods[i]);
                ui("Icon", stat, typeof(Image));
                text("Price", stat);
            }
            if (name == "TowerStatsMenuLaser")
            {
                string[] dirs = { "Left", "Up", "Right", "Down" };
                for (int i = 0; i < 4; i++)
                {
                    // Each direction button passes its index, e.g. Right calls laser(2).
                    button(dirs[i], menu, bb, "laser", i);
                }
            }
        }
        return root;
    }
}
