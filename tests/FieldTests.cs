/*
 * Checks the map menu, how each field is built, waves, the speed slider, the camera, the grid and
 * panel toggles, and the pause menu. Each test starts fresh through Game.start and drives the game
 * with text commands such as click, wait, tap, drag, pinch and slide. It then reads component
 * fields directly or reads the field text from the show command. The find helper gets a component
 * from an object found by name. The map helper keeps the leading lines of the screen that start
 * with '#' or 'S', which are the field's rows.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The menu, the field, waves, speed, camera, toggles and the pause menu, from the start.</summary>
public class FieldTests
{
    private static T find<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    private static string[] map(Program game)
    {
        // Every field row begins with a wall '#' or the spawn 'S'. The first line that starts with
        // anything else ends the field.
        return game.run("show").Split('\n').TakeWhile(l => l.StartsWith("#") || l.StartsWith("S")).ToArray();
    }

    [Fact]
    public void menuLoadsTheChosenFieldAndDimsTheFirstLockedMap()
    {
        Program game = Game.start();
        // With empty prefs, Map2 is the first locked map and is drawn at half alpha. Map3 is drawn
        // in full.
        Assert.Equal(0.5f, find<Image>("Map2").color.a);
        Assert.Equal(1f, find<Image>("Map3").color.a);

        // Setting the key "2" unlocks map 2, so Map3 becomes the first locked map. Clicking it
        // still loads its campaign field, which is 15 by 12.
        PlayerPrefs.SetInt("2", 1);
        game.run("click Map3");
        game.run("wait 0.1");
        FieldCreator fc = Object.FindObjectOfType<FieldCreator>();
        Assert.True(fc.isCompany);
        Assert.Equal(new[] { 15, 12 }, new[] { (int)fc.W, (int)fc.H });

        Game.toMenu(game);
        // Back in the menu the dimming has moved from Map2 to Map3.
        Assert.Equal(1f, find<Image>("Map2").color.a);
        Assert.Equal(0.5f, find<Image>("Map3").color.a);

        game.run("click Free");
        game.run("wait 0.1");
        Assert.False(Object.FindObjectOfType<FieldCreator>().isCompany);
    }

    [Fact]
    public void fieldHasItsSizeWallsSpawnEndRoadCameraAndBase()
    {
        // The free field is 21 columns by 13 rows, with the spawn at column 0, row 3 and the end
        // at column 20, row 8 (13 - 5). The top and bottom rows are solid wall, and row 5 is open
        // floor between two walls.
        Program game = Game.start("click Free", "wait 0.1");
        string[] free = map(game);
        Assert.Equal(13, free.Length);
        Assert.All(free, row => Assert.Equal(21, row.Length));
        Assert.Equal('S', free[3][0]);
        Assert.Equal('E', free[13 - 5][20]);
        Assert.Equal(new string('#', 21), free[0]);
        Assert.Equal(new string('#', 21), free[12]);
        Assert.Equal("#" + new string('.', 19) + "#", free[5]);
        // In free play the camera starts at size 15 and zooms between 10 and 20, and the base has
        // 1500 HP.
        Assert.Equal(15, Camera.main.orthographicSize);
        Assert.Equal(new[] { 10f, 20f }, new[] { find<CamController>("Main Camera").minSize, find<CamController>("Main Camera").maxSize });
        Assert.Equal(1500, BaseController.HP);

        Game.toMenu(game);
        game.run("click Map2");
        game.run("wait 0.1");
        string[] map2 = map(game);
        // Map2 has 8 rows. The spawn is at column 1 of the top row and the end at column 9 of the
        // bottom row.
        Assert.Equal(8, map2.Length);
        Assert.Equal("#S##########", map2[0]);
        Assert.Equal("#########E##", map2[7]);
        // The road's first cell is the spawn and its last the end.
        Assert.Equal(StartGame.road.Count - 2, string.Concat(map2).Count(c => c == '='));
        // For Map2 the camera starts at 11 × 0.7 = 7.7 and zooms between 5 and 12. The HP slider's
        // maximum is 500.
        Assert.Equal(11 * 0.7f, Camera.main.orthographicSize);
        Assert.Equal(new[] { 5f, 12f }, new[] { find<CamController>("Main Camera").minSize, find<CamController>("Main Camera").maxSize });
        Assert.Equal(500, find<Slider>("HP").maxValue);
    }

    [Fact]
    public void bordersGetWallsCornersAndEndCapsBesideSpawnAndEnd()
    {
        Game.start("click Free", "wait 0.1");
        Transform field = GameObject.Find("Field").transform;
        // Each wall piece at a cell sits at local position (col × 4 + 2, -(row × 4 + 2)), the
        // centre of a 4-unit cell. The lookup compares against that centre.
        string at(int col, int row)
        {
            for (int i = 0; i < field.childCount; i++)
            {
                Transform t = field.GetChild(i);
                if (t.name.StartsWith("wall") && t.localPosition.x == col * 4 + 2 && t.localPosition.y == -(row * 4 + 2)) return t.name;
            }
            return null;
        }
        // The corners, top edge and left edge get their own pieces. The cells just above and below
        // the spawn (rows 2 and 4) and the end (rows 7 and 9) get end caps. The spawn cell and the
        // inner cells get no wall.
        Assert.Equal("wallUL(Clone)", at(0, 0));
        Assert.Equal("wallDR(Clone)", at(20, 12));
        Assert.Equal("wallU(Clone)", at(5, 0));
        Assert.Equal("wallL(Clone)", at(0, 6));
        Assert.Equal("wallEU(Clone)", at(0, 2));
        Assert.Equal("wallED(Clone)", at(0, 4));
        Assert.Equal("wallEU(Clone)", at(20, 7));
        Assert.Equal("wallED(Clone)", at(20, 9));
        Assert.Null(at(0, 3));
        Assert.Null(at(5, 5));
    }

    [Fact]
    public void wavesSpawnWalkToTheEndAndCostTheBase()
    {
        Program game = Game.start("click Map1", "wait 0.1", "click Wave", "wait 0.1");
        SpawnController sc = Object.FindObjectOfType<SpawnController>();
        Assert.Equal(1, sc.waveCounter);
        Assert.Equal("1", find<Text>("WaveNumber").text);
        Movement first = Object.FindObjectOfType<Movement>();
        // The first enemy stands in spawn cell (0, 3). Dividing its position by 4 turns world
        // units into cells.
        Assert.Equal(new Vector2(0, 3), new Vector2((int)(first.transform.position.x / 4), (int)(-first.transform.position.y / 4)));
        // through is the damage all of wave 1 would do if every enemy reached the end.
        int through = sc.waveAmount * first.damage, hp = BaseController.HP;

        Assert.True(Game.waitFor(game, () => Object.FindObjectsOfType<Movement>().Length == 0));
        // Less the damage of all that came through, plus 1 regained every 5 s.
        Assert.InRange(hp - BaseController.HP, through - 5, through);
        // The counter already reads 2 once the wave is gone. Ten seconds later new enemies are out
        // and the label shows 2 without a click.
        Assert.Equal(2, sc.waveCounter);
        hp = BaseController.HP;
        game.run("wait 5");
        Assert.Equal(hp + 1, BaseController.HP);

        game.run("wait 5");
        Assert.NotEmpty(Object.FindObjectsOfType<Movement>());
        Assert.Equal("2", find<Text>("WaveNumber").text);
    }

    [Fact]
    public void waveSizeRules()
    {
        Game.start("click Free", "wait 0.1");
        SpawnController sc = Object.FindObjectOfType<SpawnController>();
        // With dontLoad set, startNewWave is called directly 40 times. previousWave grows by 0 or
        // 1 each time, and every wave has at least one enemy.
        sc.dontLoad = true;
        for (int wave = 1; wave <= 40; wave++)
        {
            int before = sc.previousWave;
            sc.startNewWave();
            Assert.InRange(sc.previousWave - before, 0, 1);
            Assert.True(sc.waveAmount >= 1);
            // Every 20th wave holds wave / 20 enemies, so wave 40 holds 2. Other waves hold at
            // most previousWave × 1.2, truncated, so 12 when previousWave is 10.
            if (wave % 20 == 0) Assert.Equal(wave / 20, sc.waveAmount);
            else Assert.True(sc.waveAmount <= (int)(sc.previousWave * 1.2f));
        }
        // In campaign mode previousWave stays unchanged across two new waves.
        StartGame.isCompany = true;
        int size = sc.previousWave;
        sc.startNewWave();
        sc.startNewWave();
        Assert.Equal(size, sc.previousWave);
    }

    [Fact]
    public void speedSliderPausesAndScalesTime()
    {
        Program game = Game.start("click Free", "wait 0.1", "click Wave", "wait 2");
        Transform enemy = Object.FindObjectOfType<Movement>().transform;
        // Position 0 of the slider pauses the game: the enemy does not move, "Paused" is shown,
        // and a tap on the field offers no Build.
        game.run("slide Speed 0");
        Vector3 stopped = enemy.position;
        game.run("wait 2");
        Assert.Equal(stopped, enemy.position);
        Assert.Contains("Paused: Paused", game.run("show"));
        game.run("tap 5 5");
        game.run("wait 1");
        Assert.DoesNotContain("[Build]", game.run("show"));

        float[] scales = { 0.5f, 1, 2, 3 };
        // Positions 1 to 4 set Time.timeScale to 0.5, 1, 2 and 3. Any of them lifts the pause and
        // brings back building.
        for (int i = 1; i <= 4; i++)
        {
            game.run("slide Speed " + i);
            Assert.Equal(scales[i - 1], Time.timeScale);
        }
        Assert.DoesNotContain("Paused", game.run("show"));
        game.run("tap 5 5");
        Assert.Contains("[Build]", game.run("show"));
        game.run("wait 1");
        Assert.NotEqual(stopped, enemy.position);
    }

    [Fact]
    public void cameraPansZoomsAndSlidesThePanels()
    {
        Program game = Game.start("click Free", "wait 0.1");
        Transform cam = Camera.main.transform;
        Vector3 start = cam.position;
        // Dragging -300 pixels moves the camera 300 × 30 / 1080, about 8.33 units, to the right. A
        // drag of 5000 stops x at 1920 / 1080 × 15, about 26.67.
        game.run("drag -300 0");
        Assert.Equal(start.x + 300 * 30 / 1080f, cam.position.x, 2);
        game.run("drag 5000 0");
        Assert.Equal(1920 / 1080f * 15, cam.position.x, 2);

        // Pinching changes the size by 0.05 per unit: 100 takes it from 15 to 10, and -50 takes 10
        // to 12.5. A pinch of -1000 is clamped at the maximum, 20.
        game.run("pinch 100");
        Assert.Equal(10, Camera.main.orthographicSize);
        game.run("pinch -50");
        Assert.Equal(12.5f, Camera.main.orthographicSize, 2);
        game.run("pinch -1000");
        Assert.Equal(20, Camera.main.orthographicSize);

        Transform panels = GameObject.Find("Panels").transform;
        // A large upward drag stops the camera's y at -52 + 20. A second later the panels have
        // slid to 348, and dragging back down returns them to 0.
        game.run("drag 0 5000");
        Assert.Equal(-52 + 20, cam.position.y, 2);
        game.run("wait 1");
        Assert.Equal(348, panels.localPosition.y);
        game.run("drag 0 -5000");
        game.run("wait 1");
        Assert.Equal(0, panels.localPosition.y);
    }

    [Fact]
    public void gridAndPanelToggle()
    {
        Program game = Game.start("click Free", "wait 0.1");
        // Grid can only be clicked while the panel is open. Opening it shows Close in place of
        // Open.
        Assert.Contains("no active button Grid", game.run("click Grid"));
        game.run("click Panel");
        Assert.False(GameObject.Find("Open") != null);
        Assert.True(GameObject.Find("Close") != null);
        FieldCreator fc = Object.FindObjectOfType<FieldCreator>();
        game.run("click Grid");
        // The grid has one line per column and row, 21 + 13 = 34. A second click destroys the grid
        // object, so the stored reference compares equal to null.
        Assert.Equal(21 + 13, fc.gridLines.transform.childCount);
        GameObject lines = fc.gridLines;
        game.run("click Grid");
        Assert.True(lines == null);
        game.run("click Panel");
        Assert.True(GameObject.Find("Open") != null);
        Assert.Contains("no active button Grid", game.run("click Grid"));
    }

    [Fact]
    public void pauseMenuLeadsBackToTheMenu()
    {
        Program game = Game.start("click Free", "wait 0.1", "click Panel");
        // ToMenu is reachable only after Pause. Leaving that way removes the field, so no
        // FieldCreator is left.
        Assert.Contains("no active button ToMenu", game.run("click ToMenu"));
        game.run("click Pause");
        Assert.Contains("[ToMenu]", game.run("show"));
        game.run("click ToMenu");
        Assert.Contains("[Map1]", game.run("show"));
        Assert.Null(Object.FindObjectOfType<FieldCreator>());
    }
}
