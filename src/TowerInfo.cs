/*
 * Holds one tower's kind, level, experience, upgrade levels and combat values, and charges
 * Money.value whenever a stat is upgraded. The three upgrade entry points (stats1LvlUp,
 * stats2LvlUp, stats3LvlUp) route by elID to a kind-specific method. After paying, each one
 * recomputes its value, calls tb.updateMoneyToLvl and refreshes the panel through ticui.fill,
 * using label and value pairs from getvs, getvi, getvs_2 and getvi_2. addexp collects experience
 * and shows a level-up marker, and lvlUp then rebuilds the combat values from the stat levels, up
 * to tower level 3.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TowerInfo : MonoBehaviour
{
    // Laser
    public byte laserDir;
    /// <summary>
    /// Laser object; stats8LvlUp passes laserDir to tb.drawLaser only when this object exists and
    /// has children, otherwise it passes -1.
    /// </summary>
    public GameObject laser;

    private TowerInfoCamUI ticui;
    public int exptoadd;
    /// <summary>
    /// Level-up marker created by addexp; a non-null value means it already exists, so it is
    /// spawned only once.
    /// </summary>
    private GameObject canlvl;
    /// <summary>
    /// Kind id: the is* methods and the koef methods compare it with fixed ids, and applyAnimId
    /// passes it to the Animator.
    /// </summary>
    public byte elID;
    public bool add;
    private TowerBuilder tb;
    /// <summary>
    /// Runs from 1 to 3; lvlUp and addexp do nothing once it is 3.
    /// </summary>
    public byte towerLvl;

    public int stats1lvl;               // damage
    public int stats2lvl;               // attack speed
    public int stats3lvl;               // radius

    /// <summary>
    /// In this class stats1, 4, 5, 6 and 7 levels are always raised together, so the primary-stat
    /// cost is the same whichever of them is read.
    /// </summary>
    public int stats4lvl;               // stan time earth
    public int stats5lvl;               // slow pow water
    public int stats6lvl;               // periodic damage
    public int stats7lvl;               // defReduce
    public int stats8lvl;               // laserRad

    public int curExp;
    public int expToLvlUp;

    public byte towerID;
    public int periodicDamage;
    public int defReduce;
    public int laserRad;
    public int attack;
    public int radius;
    public float attackSpeed;
    public float stanDur;
    public float slowPow;

    /// <summary>
    /// When set, addexp sends progress to tb, but only while this tower is tb's selected one.
    /// </summary>
    public bool setSlider;

    /// <summary>
    /// Caches tb and ticui, which every upgrade method dereferences, so upgrades must not run
    /// before Start. The collider radius is getRadKoef times radius, for example 0.1 × 15 = 1.5 for
    /// the default kind.
    /// </summary>
    private void Start()
    {
        stats1lvl = 1; stats2lvl = 1;
        stats3lvl = 1; stats4lvl = 1;
        stats5lvl = 1; stats6lvl = 1;
        stats7lvl = 1; stats8lvl = 1;
        tb = FindObjectOfType<TowerBuilder>();
        ticui = FindObjectOfType<TowerInfoCamUI>();
        attack = StartGame.isCompany ? 20 : 10;
        attackSpeed = 1; radius = 15; stanDur = 0.5f;
        defReduce = 1; slowPow = 1; laserRad = 1; periodicDamage = 5;
        transform.GetComponent<CircleCollider2D>().radius = getRadKoef() * radius;
        towerLvl = 1; expToLvlUp = 500;
    }

    /// <summary>
    /// Kinds that have a special primary stat are sent to that stat's method, so only the remaining
    /// kinds raise attack here. The price is taken from the level before the increment.
    /// </summary>
    public void stats1LvlUp()
    {
        if (isPeriodic())
        {
            stats6LvlUp();
            return;
        }
        if (isDefReduce())
        {
            stats7LvlUp();
            return;
        }
        if (isEarth())
        {
            stats4LvlUp();
            return;
        }
        if (isWater())
        {
            stats5LvlUp();
            return;
        }
        if (Money.value - getStatsLvlValue(stats1lvl, 1) >= 0)
        {
            Money.value -= getStatsLvlValue(stats1lvl, 1);
            stats1lvl++;
            stats4lvl++;
            stats5lvl++;
            stats6lvl++;
            stats7lvl++;
            // Uses the new level: going from level 1 to 2 with koef 3 adds 2 × 3 = 6.
            attack += stats1lvl * getAttackKoef();
            tb.updateMoneyToLvl(this);
            ticui.fill(getvs(), getvi(), getvs2(), attackSpeed, getvs_2(), getvi_2());
        }
    }

    public void stats2LvlUp()
    {
        if (Money.value - getStatsLvlValue(stats2lvl, 1) >= 0)
        {
            Money.value -= getStatsLvlValue(stats2lvl, 1);
            stats2lvl++;
            // elID 6 gains 0.5 per level; every other kind gains 0.1.
            attackSpeed += 0.1f * getAttackSpeedKoef();
            tb.updateMoneyToLvl(this);
            ticui.fill(getvs(), getvi(), getvs2(), attackSpeed, getvs_2(), getvi_2());
        }
    }

    /// <summary>
    /// Laser towers upgrade laser length instead of radius.
    /// </summary>
    public void stats3LvlUp()
    {
        if (isLaser())
        {
            stats8LvlUp();
            return;
        }
        if (Money.value - getStatsLvlValue(stats3lvl, 1) >= 0)
        {
            Money.value -= getStatsLvlValue(stats3lvl, 1);
            stats3lvl++;
            radius += 1;
            transform.GetComponent<CircleCollider2D>().radius = radius * getRadKoef();
            tb.updateMoneyToLvl(this);
            // The coroutine runs on this component, so stopAllCoroutines here stops it too.
            StartCoroutine(tb.addRadius(getRadKoef()));
            ticui.fill(getvs(), getvi(), getvs2(), attackSpeed, getvs_2(), getvi_2());
        }
    }

    public void stats4LvlUp()
    {
        if (Money.value-getStatsLvlValue(stats4lvl, 1) >= 0)
        {
            Money.value -= getStatsLvlValue(stats4lvl, 1);
            stats1lvl++;
            stats4lvl++;
            stats5lvl++;
            stats6lvl++;
            stats7lvl++;
            // Set from the level rather than accumulated: level 2 gives 0.5 + 0.1 = 0.6.
            stanDur = 0.5f + stats4lvl*0.05f;
            tb.updateMoneyToLvl(this);
            ticui.fill(getvs4(), stanDur, getvs2(), attackSpeed, getvs_2(), getvi_2());
        }
    }

    public void stats5LvlUp()
    {
        if (Money.value - getStatsLvlValue(stats5lvl, 1) >= 0)
        {
            Money.value -= getStatsLvlValue(stats5lvl, 1);
            stats1lvl++;
            stats4lvl++;
            stats5lvl++;
            stats6lvl++;
            stats7lvl++;
            // Level 2 gives 1 + 0.2 = 1.2.
            slowPow = 1f + stats5lvl * 0.1f;
            tb.updateMoneyToLvl(this);
            ticui.fill(getvs5(), slowPow, getvs2(), attackSpeed, getvs_2(), getvi_2());
        }
    }

    public void stats6LvlUp()
    {
        if (Money.value - getStatsLvlValue(stats6lvl, 1) >= 0)
        {
            Money.value -= getStatsLvlValue(stats6lvl, 1);
            stats1lvl++;
            stats4lvl++;
            stats5lvl++;
            stats6lvl++;
            stats7lvl++;
            // Level 2 gives 5 + 4 = 9.
            periodicDamage = 5 + stats6lvl*2;
            tb.updateMoneyToLvl(this);
            ticui.fill(getvs6(), periodicDamage, getvs2(), attackSpeed, getvs_2(), getvi_2());
        }
    }

    public void stats7LvlUp()
    {
        if (Money.value - getStatsLvlValue(stats7lvl, 1) >= 0)
        {
            Money.value -= getStatsLvlValue(stats7lvl, 1);
            stats1lvl++;
            stats4lvl++;
            stats5lvl++;
            stats6lvl++;
            stats7lvl++;
            // Level 2 gives 1 + 2 = 3.
            defReduce = 1 + stats7lvl;
            tb.updateMoneyToLvl(this);
            ticui.fill(getvs7(), defReduce, getvs2(), attackSpeed, getvs_2(), getvi_2());
        }
    }
    public void stats8LvlUp()
    {
        // Priced at five times the normal cost: at level 1 this is 30 × 5 = 150.
        if (Money.value - getStatsLvlValue(stats8lvl, 5) >= 0)
        {
            Money.value -= getStatsLvlValue(stats8lvl, 5);
            stats8lvl++;
            stats3lvl += 5;
            laserRad += 1;
            tb.updateMoneyToLvl(this);
            tb.drawLaser(laser == null || laser.transform.childCount <= 0 ? -1 : laserDir);
            ticui.fill(getvs1(), getvi(), getvs2(), attackSpeed, getvs_2(), getvi_2());
        }
    }

    /// <summary>
    /// Fixed panel labels. TowerInfoCamUI.fill compares vs1 with the getvs4 and getvs5 texts to
    /// choose its number format, so a change here must also be made there.
    /// </summary>
    public string getvs1()
    {
        return "урон";
    }

    public string getvs2()
    {
        return "скорость атаки";
    }

    public string getvs3()
    {
        return "радиус";
    }
    public string getvs4()
    {
        return "длительность оглушения";
    }

    public string getvs5()
    {
        return "замедление";
    }
    public string getvs6()
    {
        return "переодический урон";
    }
    public string getvs7()
    {
        return "снижение защиты";
    }
    public string getvs8()
    {
        return "длина лазера";
    }

    /// <summary>
    /// Invoke finds destrInv by its name after 0.35, so renaming that method breaks the delayed
    /// destroy.
    /// </summary>
    public void destroy()
    {
        Invoke("destrInv", 0.35f);
    }

    void destrInv()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Rebuilds the values from the stat levels instead of adding to them, and clears experience
    /// for the next level.
    /// </summary>
    public void lvlUp()
    {
        if (towerLvl < 3)
        {
            towerLvl++;
            curExp = 0;
            // Triangular sum of the damage level: stats1lvl 3 gives (10 + 3·4/2) × koef = 16 ×
            // koef.
            attack = (10 + (stats1lvl * (stats1lvl + 1)) / 2) * getAttackKoef();
            // Starting from 500, reaching level 2 adds 1400 (total 1900) and reaching level 3 adds
            // 2100 (total 4000).
            expToLvlUp += towerLvl * 700;
            stanDur = 0.5f + stats4lvl * 0.05f;
            attackSpeed = 1f + stats2lvl * getAttackSpeedKoef() * 0.1f;
            slowPow = 1f + stats5lvl * 0.1f;
            defReduce = 1 + stats7lvl;
            // At stats6lvl 3 this gives 5 + 9 = 14.
            periodicDamage = 5 + stats6lvl * 3;
            transform.GetComponent<CircleCollider2D>().radius = getRadKoef() * radius;
            // Laser towers lose their collider and TowerAttack components here.
            if (isLaser())
            {
                Destroy(transform.GetComponent<CircleCollider2D>());
                Destroy(transform.GetComponent<TowerAttack>());
            }
        }
    }

    /// <summary>
    /// Waits 0.4 before setting the Animator's "ID" float to elID, calling applyAnimId by name.
    /// </summary>
    public void setanimid()
    {
        Invoke("applyAnimId", 0.4f);
    }
    private void applyAnimId()
    {
        transform.GetComponent<Animator>().SetFloat("ID", elID);
    }

    public void addexp(int value)
    {
        if (towerLvl < 3)
        {
            // Experience is only gained below level 3.
            curExp += value;
            if (setSlider && tb.getTI() == this)
            {
                tb.setTowerFoundExp(curExp, expToLvlUp);
            }
            // The marker appears once the threshold is met; the canlvl check keeps repeated calls
            // from creating duplicates.
            if (curExp >= expToLvlUp && canlvl == null)
            {
                canlvl = Instantiate(Resources.Load("Prefabs/CanLvlUpObj") as GameObject);
                canlvl.transform.SetParent(transform);
                canlvl.transform.localPosition = new Vector2(0, 0);
                canlvl.transform.localScale = new Vector2(1, 1);
                // Sorted one above the tower so the marker is drawn on top of it.
                canlvl.GetComponent<SpriteRenderer>().sortingOrder = transform.GetComponent<SpriteRenderer>().sortingOrder + 1;
            }
            // Matches this tower's name against tb.x and the negated tb.y, so x 2 and y -3 require
            // the name "tower2_3". On a match, the first upgrade button is restored to full
            // opacity.
            if (canLvlUp() && tb.getTowerFound() != null && name == "tower" + tb.x + "_" + -tb.y)
            {
                tb.getTowerFound().transform.GetChild(0).GetChild(0).GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
                tb.getTowerFound().transform.GetChild(0).GetChild(0).GetComponentInChildren<Image>().color = new Color(1f, 1f, 1f, 1f);
            }
        }
    }

    /// <summary>
    /// Expects canlvl to exist, having been created by addexp. It plays the marker's lvlup
    /// animation, then destroys the marker after 0.857.
    /// </summary>
    public void lvlupAnim()
    {
        canlvl.GetComponent<Animator>().SetBool("lvlup", true);
        Invoke("destroyLvlup", 0.857f);
    }
    private void destroyLvlup()
    {
        Destroy(canlvl);
    }

    public bool canLvlUp()
    {
        return curExp >= expToLvlUp && towerLvl < 3;
    }

    public bool isEarth()
    {
        return elID == 7 || elID == 8 || elID == 10 || elID == 19;
    }

    public bool isWater()
    {
        return elID == 5 || elID == 11 || elID == 12 || elID == 14 || elID == 15 || elID == 16;
    }

    public bool isPeriodic()
    {
        return elID == 4;
    }

    public bool isLaser()
    {
        return elID == 13;
    }

    public bool isDefReduce()
    {
        return elID == 9;
    }

    /// <summary>
    /// The first matching group wins. Ids in no group keep 0.1.
    /// </summary>
    public float getRadKoef()
    {
        float res = 0.1f;
        if (elID == 6 || elID == 10 || elID == 16 || elID == 17 || elID == 20)
        {
            res = 0.15f;
        }
        else if (elID == 21 || elID == 18)
        {
            res = 0.2f;
        }
        else if (elID == 14 || elID == 9 || elID == 7 || elID == 8 || elID == 4)
        {
            res = 0.07f;
        }
        else if (elID == 2 || elID == 3)
        {
            res = 0.12f;
        }
        return res;
    }

    /// <summary>
    /// Only elID 6 gets a faster per-level attack-speed gain.
    /// </summary>
    public float getAttackSpeedKoef()
    {
        float res = 1f;
        if (elID == 6)
        {
            res = 5f;
        }
        return res;
    }

    public int getAttackKoef()
    {
        int res = 1;
        if (elID == 2)
        {
            res = 2;
        }
        else if (elID == 3 || elID == 18)
        {
            res = 3;
        }
        return res;
    }

    /// <summary>
    /// Uses integer division: value 3 gives 9/2 = 4, then (15 × 5) × 2 = 150, times mult. Value 1
    /// gives 30.
    /// </summary>
    public int getStatsLvlValue(int value, int mult = 1)
    {
        return ((15 * (value * value / 2 + 1)) + (15 * (value * value / 2 + 1))) * mult;
    }

    public string getvs()
    {
        if (isDefReduce())
            return getvs7();
        if (isPeriodic())
            return getvs6();
        if (isEarth())
            return getvs4();
        if (isWater())
            return getvs5();
        return getvs1();
    }

    /// <summary>
    /// Integer division before adding 1: attack 25 gives 2 + 1 = 3.
    /// </summary>
    public float lasetAttack()
    {
        return attack / 10 + 1;
    }

    /// <summary>
    /// Checks laser first. getvs has no laser branch, so a laser tower shows the getvs1 label next
    /// to this value.
    /// </summary>
    public float getvi()
    {
        if (isLaser())
            return lasetAttack();
        if (isDefReduce())
            return defReduce;
        if (isPeriodic())
            return periodicDamage;
        if (isEarth())
            return stanDur;
        if (isWater())
            return slowPow;
        return attack;
    }


    public string getvs_2()
    {
        if (isLaser())
            return getvs8();
        return getvs3();
    }

    public float getvi_2()
    {
        if (isLaser())
            return laserRad;
        return radius;
    }

    /// <summary>
    /// Follows the routing in stats1LvlUp, so the panel prices the same level that the primary
    /// button charges.
    /// </summary>
    public int getStatsLvl()
    {
        if (isDefReduce())
            return stats7lvl;
        if (isPeriodic())
            return stats6lvl;
        if (isEarth())
            return stats4lvl;
        if (isWater())
            return stats5lvl;
        return stats1lvl;
    }

    /// <summary>
    /// Level behind the third button; for lasers TowerInfoCamUI prices it with multiplier 5, as
    /// stats8LvlUp does.
    /// </summary>
    public int getStatsLvl_2()
    {
        if (isLaser())
            return stats8lvl;
        return stats3lvl;
    }

    /// <summary>
    /// Public wrapper that stops both the laser coroutine and any addRadius coroutines started on
    /// this component.
    /// </summary>
    public void stopAllCoroutines()
    {
        StopAllCoroutines();
    }

    public void startLaserCoroutine()
    {
        StartCoroutine("laserBaseAttack");
    }
    /// <summary>
    /// Every second subtracts 10 through BaseController.sub, and keeps doing so until the
    /// coroutines are stopped. It is started by name in startLaserCoroutine.
    /// </summary>
    private IEnumerator laserBaseAttack()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);
            BaseController.sub(10);
        }
    }
}
