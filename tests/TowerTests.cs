/*
 * Plays towers through the screen and through direct calls on TowerInfo, HealthManager, Movement
 * and Attacker. The build helper taps each column/row pair and clicks Build. tower finds a tower
 * by its name, "tower{col}_{row}". levelUp fills a tower's experience and takes it through the
 * level-up menu. Tests check money, the field text, walkability in GridOfNodes, each element's
 * attacker, and the stun, slow, damage-over-time and armour rules.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Building, fighting, the tower menu, upgrades, level-ups, elements and the laser.</summary>
public class TowerTests
{
    private static Program build(Program game, params int[] cells)
    {
        // cells holds column, row pairs. The half-second wait lets each build finish before the
        // next tap.
        for (int i = 0; i < cells.Length; i += 2)
        {
            game.run("tap " + cells[i] + " " + cells[i + 1]);
            game.run("click Build");
            game.run("wait 0.5");
        }
        return game;
    }

    private static TowerInfo tower(int col, int row)
    {
        return GameObject.Find("tower" + col + "_" + row).GetComponent<TowerInfo>();
    }


    /// <summary>Taps the tower, opens its level-up menu, chooses and accepts.</summary>
    private static void levelUp(Program game, int col, int row, int choice)
    {
        TowerInfo ti = tower(col, row);
        // Adding exactly expToLvlUp makes the level-up available. Accept stays hidden until a
        // Choice is clicked.
        ti.addexp(ti.expToLvlUp);
        game.run("tap " + col + " " + row);
        game.run("wait 0.5");
        Assert.Contains("[LvlUp]\n", game.run("show"));
        game.run("click LvlUp");
        game.run("wait 0.5");
        Assert.DoesNotContain("[Accept]", game.run("show"));
        game.run("click Choice" + choice);
        game.run("click Accept");
        game.run("wait 1");
    }

    [Fact]
    public void buildCostsFiftyRefusesSpawnAndClosingCellsAndEnemiesReplan()
    {
        Program game = Game.start("click Free", "wait 0.1", "click Wave", "wait 1");
        AI enemy = UnityEngine.Object.FindObjectOfType<Movement>().GetComponent<AI>();
        // The first enemy plans through cell (1, 6). Building there costs 50, leaving 250, and its
        // path is replanned round the tower.
        Assert.Contains(new Vector2(1, -6), enemy.path);
        build(game, 1, 6);
        Assert.Equal(250, Money.value);
        Assert.Equal('T', game.run("show").Split('\n')[6][1]);
        Assert.DoesNotContain(new Vector2(1, -6), enemy.path);

        // The spawn cell is refused with a "cant" message and no Build button.
        game.run("tap 0 3");
        string refused = game.run("show");
        Assert.Contains("cant", refused);
        Assert.DoesNotContain("[Build]", refused);
        game.run("wait 1");
        // Cell (1, 3) is refused as well: the cells above and below the spawn are walls, so a
        // tower there would leave no way out. The message goes after a second.
        game.run("tap 1 3");
        Assert.Contains("cant", game.run("show"));
        Assert.Contains("no active button Build", game.run("click Build"));
        game.run("wait 1");
        Assert.DoesNotContain("cant", game.run("show"));

        // With 40 money the Build button is dimmed. Clicking it spends nothing and leaves both the
        // spawn and the tapped cell unchanged.
        Money.value = 40;
        game.run("tap 5 5");
        Assert.Contains("[Build] dimmed", game.run("show"));
        game.run("click Build");
        Assert.Equal(40, Money.value);
        Assert.Equal(new[] { 'S', '.' }, new[] { game.run("show").Split('\n')[3][0], game.run("show").Split('\n')[5][5] });
    }

    [Fact]
    public void towersHitEnemiesThatDieAndPayAndAKilledWaveStartsTheNext()
    {
        // Two towers cost 100, leaving 200. Each kill then pays the first enemy's reward.
        Program game = build(Game.start("click Free", "wait 0.1"), 2, 4, 2, 2);
        game.run("click Wave");
        game.run("wait 0.1");
        SpawnController sc = UnityEngine.Object.FindObjectOfType<SpawnController>();
        HealthManager first = UnityEngine.Object.FindObjectOfType<HealthManager>();
        int reward = first.value;
        Assert.True(Game.waitFor(game, () => first.sliderCreated));
        // The first enemy's health bar appears as its second child once it is hit.
        Assert.Equal("slider(Clone)", first.transform.GetChild(1).name);
        Assert.True(Game.waitFor(game, () => first == null));
        Assert.True(Game.waitFor(game, () => sc.waveCounter == 2));
        game.run("wait 0.5");
        // The kill count is taken as statistic S4 minus S5.
        int kills = (int)(PlayerPrefs.GetFloat("S4") - PlayerPrefs.GetFloat("S5"));
        Assert.True(kills > 0);
        Assert.Equal(200 + kills * reward, Money.value);
    }

    [Fact]
    public void towerKeepsAttackingAfterEnemiesDieTogetherInItsRange()
    {
        Program game = build(Game.start("click Free", "wait 0.1"), 2, 4);
        TowerInfo ti = tower(2, 4);
        TowerAttack ta = ti.GetComponent<TowerAttack>();
        game.run("click Wave");
        // Two enemies in range are killed in the same frame. The tower must still go on gaining
        // experience, more than 5 after that.
        Assert.True(Game.waitFor(game, () => ta.enemies.Count >= 2));
        foreach (GameObject e in ta.enemies.ToArray())
        {
            e.GetComponent<HealthManager>().hurt(1000);
        }
        game.run("wait 1");
        int exp = ti.curExp;
        Assert.True(Game.waitFor(game, () => ti.curExp > exp + 5));
    }

    [Fact]
    public void towerMenuShowsExperienceSellsAndUpgradesAtTheirPrice()
    {
        Program game = build(Game.start("click Free", "wait 0.1"), 2, 4);
        TowerInfo ti = tower(2, 4);
        game.run("tap 2 4");
        game.run("wait 0.5");
        string menu = game.run("show");
        // A new tower shows 0 of 500 experience, sells for 10, and each stat costs 30 at its first
        // level.
        Assert.Contains("Exp = 0/500", menu);
        Assert.Contains("[Sell]\nPrice: 10\n", menu);
        game.run("click Stats");
        game.run("wait 0.5");
        Assert.Contains("[Stat1]\nPrice: 30\n", game.run("show"));
        Assert.Contains("Label: урон\nValue: 10\n", game.run("show"));

        game.run("click Stat1");
        game.run("click Stat2");
        game.run("click Stat3");
        // One upgrade of each stat moves attack from 10 to 12, attack speed to 1.1 and radius to
        // 16. They cost 3 × 30, leaving 160.
        Assert.Equal(new[] { 12f, 1.1f, 16f }, new[] { ti.attack, ti.attackSpeed, ti.radius });
        Assert.Equal(250 - 3 * 30, Money.value);
        Assert.Contains("[Stat1]\nPrice: 90\n", game.run("show"));
        Assert.DoesNotContain("dimmed", game.run("show"));
        // The next upgrade costs 90, leaving 70. That is too little for another, so the buttons
        // are dimmed.
        game.run("click Stat3");
        Assert.Equal(70, Money.value);
        Assert.Contains("[Stat1] dimmed", game.run("show"));
        Assert.Contains("[Stat3] dimmed", game.run("show"));

        game.run("tap 2 4");
        game.run("wait 0.5");
        game.run("tap 2 4");
        game.run("wait 0.5");
        // 10, plus 10 for each stat level above 1.
        Assert.Contains("[Sell]\nPrice: 50\n", game.run("show"));
        game.run("click Sell");
        game.run("wait 1");
        // Stat levels 2, 2 and 3 give 10 + 10 × (1 + 1 + 2) = 50. Selling brings 70 up to 120,
        // frees the cell and makes its node walkable again.
        Assert.Equal(120, Money.value);
        Assert.Equal('.', game.run("show").Split('\n')[4][2]);
        Assert.True(UnityEngine.Object.FindObjectOfType<GridOfNodes>().nodes[2, 4].walkable);

        // Column 1 row 11 and column 11 row 1 must not share a name: the sale takes the tapped one.
        build(game, 1, 11, 11, 1);
        // Only the tapped tower at column 11, row 1 is sold. The one at column 1, row 11 stays.
        game.run("tap 11 1");
        game.run("click Sell");
        game.run("wait 1");
        Assert.Equal(new[] { '.', 'T' }, new[] { game.run("show").Split('\n')[1][11], game.run("show").Split('\n')[11][1] });
        Assert.NotNull(tower(1, 11));
    }

    [Fact]
    public void levelUpChoosesTheElementAndItsAttack()
    {
        Program game = build(Game.start("click Map1", "wait 0.1"), 3, 3);
        TowerInfo ti = tower(3, 3);
        ti.addexp(ti.expToLvlUp);
        // At full experience the tower gets a level-up marker as child 0. The level-up removes it.
        Assert.Equal("CanLvlUpObj(Clone)", ti.transform.GetChild(0).name);
        levelUp(game, 3, 3, 1);
        // Choice 1 gives element 7 and level 2. The next threshold is 1900 and experience resets
        // to 0.
        Assert.Equal(new[] { 7, 2, 1900, 0 }, new[] { ti.elID, ti.towerLvl, ti.expToLvlUp, ti.curExp });
        Assert.Equal(0, ti.transform.childCount);

        game.run("click Wave");
        Assert.True(Game.waitFor(game, () => ti.transform.childCount > 0));
        Attacker pulse = ti.GetComponentInChildren<Attacker>();
        // When it fires, element 7 creates an elID_7 attacker child with stanChance 20.
        Assert.Equal("elID_7(Clone)", pulse.name);
        Assert.Equal(20, pulse.stanChance);

        // From 7 the third and fourth choices are swapped.
        levelUp(game, 3, 3, 2);
        Assert.Equal(11, ti.elID);
        Assert.Equal(3, ti.towerLvl);

        // Sold just as it fires, at half speed: the slowing shot still slows when it lands.
        game.run("click Wave");
        // Speed position 1 is half speed. Within 80 s a slowing shot must appear; the test then
        // waits 1.2 s before selling.
        game.run("slide Speed 1");
        Func<Attacker> flying = () => UnityEngine.Object.FindObjectsOfType<Attacker>().FirstOrDefault(a => a.isSlow);
        Assert.True(Game.waitFor(game, () => flying() != null, 80));
        game.run("wait 1.2");
        game.run("tap 3 3");
        game.run("click Sell");
        Attacker shot = null;
        Assert.True(Game.waitFor(game, () => (shot = flying()) != null));
        HealthManager slowed = shot.target.GetComponent<HealthManager>();
        // The target is not slowed until the shot lands, after the tower has been removed.
        Assert.False(slowed.isSlow);
        Assert.True(Game.waitFor(game, () => shot == null));
        Assert.Equal(new[] { true, true }, new[] { ti == null, slowed.isSlow });
    }

    [Fact]
    public void laserBeamHurtsWhatTouchesItAndDrainsTheBase()
    {
        Program game = build(Game.start("click Free", "wait 0.1"), 18, 8);
        // Choice 2, then choice 0 gives element 13. Element 13 has no TowerAttack and starts with
        // laser length 1.
        levelUp(game, 18, 8, 2);
        levelUp(game, 18, 8, 0);
        TowerInfo ti = tower(18, 8);
        Assert.Equal(13, ti.elID);
        Assert.Null(ti.GetComponent<TowerAttack>());
        game.run("tap 18 8");
        game.run("wait 0.5");
        game.run("click Stats");
        game.run("wait 0.5");
        Assert.Contains("Label: длина лазера\nValue: 1\n", game.run("show"));
        game.run("click Right");
        // Pointing right grows the beam to two segments. In 3 s the base loses 30 HP.
        Assert.Equal(2, ti.laser.transform.childCount);
        game.run("wait 3");
        Assert.Equal(1500 - 30, BaseController.HP);

        game.run("click Up");
        int hp = BaseController.HP;
        game.run("wait 3");
        // Pointed up, the beam no longer drains the base. The HP changes only by the 0 or 1
        // regained.
        Assert.InRange(BaseController.HP - hp, 0, 1);

        // Enemies pass the cell above the tower; only the beam can hurt them, and not one that flies.
        game.run("click Wave");
        game.run("wait 0.1");
        HealthManager flyer = UnityEngine.Object.FindObjectOfType<HealthManager>();
        // The enemy marked as flying never gets a health bar before it is gone, while another
        // enemy does.
        flyer.GetComponent<Movement>().isFly = true;
        Assert.True(Game.waitFor(game, () => UnityEngine.Object.FindObjectsOfType<HealthManager>().Any(h => h.sliderCreated)));
        Assert.True(Game.waitFor(game, () => flyer == null));
        Assert.False(flyer.sliderCreated);
    }

    [Fact]
    public void hurtTakesArmourOffDealsAtLeastOneAndPaysOnce()
    {
        Program game = Game.start("click Free", "wait 0.1", "click Wave", "wait 0.1");
        HealthManager e = UnityEngine.Object.FindObjectOfType<HealthManager>();
        float hp = e.curHealth;
        // Damage is the hit minus armour, but at least 1. With armour 12 a hit of 10 takes 1, and
        // with armour 3 it takes 7.
        e.def = 12;
        e.hurt(10);
        Assert.Equal(hp - 1, e.curHealth);
        e.def = 3;
        e.hurt(10);
        Assert.Equal(hp - 1 - 7, e.curHealth);
        // Negative armour is reset to 0, so the hit of 10 takes the full 10.
        e.def = -5;
        e.hurt(10);
        Assert.Equal(0, e.def);
        Assert.Equal(hp - 1 - 7 - 10, e.curHealth);

        int money = Money.value, reward = e.value;
        // Two lethal hits pay the reward once. The enemy is removed between 0.5 s and 1 s later.
        e.hurt(1000);
        e.hurt(1000);
        game.run("wait 0.5");
        Assert.True(e != null);
        game.run("wait 0.5");
        Assert.True(e == null);
        Assert.Equal(money + reward, Money.value);
    }

    [Fact]
    public void stunSlowAndDamageOverTimeDoNotStack()
    {
        Program game = Game.start("click Free", "wait 0.1", "click Wave", "wait 0.1");
        HealthManager e = UnityEngine.Object.FindObjectOfType<HealthManager>();
        Movement m = e.GetComponent<Movement>();
        // A second stun while stunned does not extend the first, so the enemy is free again after
        // 0.6 s.
        e.stan(0.5f);
        e.stan(5);
        Assert.True(m.stanned);
        game.run("wait 0.6");
        Assert.False(m.stanned);

        e.curHealth = 1000;
        float speed = m.moveSpeed;
        // Two slows take 1 off the speed only once, and the speed is restored within 4.1 s.
        e.slow(1);
        e.slow(1);
        Assert.Equal(speed - 1, m.moveSpeed, 4);
        // Two damage-over-time calls run as one: 5 ticks of max(1, 3 - def), so 15 with no armour.
        e.periodic(3);
        e.periodic(3);
        game.run("wait 4.1");
        Assert.Equal(speed, m.moveSpeed);
        game.run("wait 1");
        Assert.Equal(1000 - 5 * Math.Max(1, 3 - e.def), e.curHealth);
    }

    [Fact]
    public void eachElementAttacksInItsOwnWay()
    {
        Program game = build(Game.start("click Free", "wait 0.1"), 2, 4);
        TowerInfo ti = tower(2, 4);
        TowerAttack ta = ti.GetComponent<TowerAttack>();
        game.run("click Wave");
        Assert.True(Game.waitFor(game, () => ta.enemies.Count > 0));
        game.run("wait 0.02");
        // Held in range and kept alive, on the ground or in the air as each case needs.
        Movement[] held = UnityEngine.Object.FindObjectsOfType<Movement>();
        foreach (Movement m in held)
        {
            // A long stun keeps the enemies in range, and 100000 health keeps them alive through
            // every case.
            m.GetComponent<HealthManager>().stan(1000);
            m.GetComponent<HealthManager>().curHealth = 100000;
        }
        // Each case sets an element, makes the enemies fliers or not, and names the attacker
        // expected with a test of its fields. A null attacker expects a LineRenderer beam, and an
        // empty one expects no shot at all.
        var cases = new (byte el, bool fly, string attacker, Func<Attacker, bool> way)[]
        {
            (0, false, "elID_1", a => a.damage == ti.attack),
            (3, false, "elID_2", a => a.ms == 2),
            (4, false, "elID_4", a => a.periodic && a.isRad),
            (5, false, "elID_5", a => a.isSlow),
            (7, false, "elID_7", a => a.stanChance == 20),
            (8, false, "elID_8", a => a.damageRad),
            (9, false, "elID_8", a => a.defReduce),
            (12, false, "elID_5", a => a.isSlow),
            (14, false, "elID_14", a => a.isSlow && a.isRad),
            (15, false, "elID_15", a => a.isSlow),
            (20, false, null, null),
            (7, true, "", null),
            (10, true, "elID_10", a => a.isRad),
            (16, true, "elID_5", a => a.ms == 4),
            (17, true, "elID_1", a => a.ms == 3),
            (18, true, "elID_2", a => a.ms == 8),
            (19, true, "elID_19", a => a.isFly && a.stopFly),
            (21, true, "elID_1", a => a.transform.localScale.x == 10),
        };
        foreach (var c in cases)
        {
            ti.elID = c.el;
            foreach (Movement m in held) m.isFly = c.fly;
            var before = UnityEngine.Object.FindObjectsOfType<Attacker>().ToList();
            Attacker shot = null;
            // Each case waits at most 1.2 s for an attacker that did not exist before it.
            Game.waitFor(game, () => (shot = UnityEngine.Object.FindObjectsOfType<Attacker>().FirstOrDefault(a => !before.Contains(a))) != null || c.attacker == null && ti.GetComponent<LineRenderer>() != null, 1.2f);
            if (c.attacker == null)
            {
                Assert.NotNull(ti.GetComponent<LineRenderer>());
            }
            else if (c.attacker == "")
            {
                Assert.Null(shot);
            }
            else
            {
                // Adding the element to both sides makes a failure show which element it was.
                Assert.Equal(c.attacker + "(Clone) " + c.el, shot?.name + " " + c.el);
                Assert.True(c.way(shot), "element " + c.el);
            }
        }

        // The beam of element 20 ends when the enemies it follows die.
        foreach (Movement m in held) m.GetComponent<HealthManager>().hurt(1000000);
        // The beam is removed within 3 s, and the tower is no longer drawing.
        Assert.True(Game.waitFor(game, () => ti.GetComponent<LineRenderer>() == null, 3));
        Assert.False(ta.isDrawing);
    }
}
