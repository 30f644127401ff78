/*
 * Drives a tower's attacks against enemies inside its trigger area. Trigger callbacks keep the
 * enemies list current, and a coroutine started in Start ticks every 1/attackSpeed seconds, prunes
 * destroyed entries and takes the first listed enemy as the reference target. The tower's elID
 * from TowerInfo, together with whether that enemy flies, selects one behaviour: spawning a
 * projectile, radius or wave effect from a lazily loaded prefab and configuring its Attacker, or,
 * for elID 20, hurting the enemy directly while a second coroutine draws a beam. The beam
 * coroutine and the attack loop share the enemies list and the damage counter, which rises per hit
 * and resets only when the beam ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TowerAttack : MonoBehaviour
{
    /// <summary>
    /// Kept in arrival order, and index 0 is the target for most behaviours. Entries can turn into
    /// destroyed objects that compare equal to null, so both coroutines prune them before indexing.
    /// </summary>
    public List<GameObject> enemies;
    /// <summary>
    /// Prefab caches, each loaded from Resources on first use and reused afterwards. Several elIDs
    /// share one cache: el1 serves elID 0, 17 and 21; el2 serves 2, 3, 6 and 18; el5 serves 5, 11,
    /// 12 and 16; el8 serves 8 and 9.
    /// </summary>
    private GameObject el1;
    private GameObject el2;
    private GameObject el3;
    private GameObject el4;
    private GameObject el5;
    private GameObject el7;
    private GameObject el8;
    private GameObject el10;
    private GameObject el14;
    private GameObject el15;
    private GameObject el19;
    /// <summary>
    /// Read on every tick, so changes to attackSpeed, attack, elID or the effect values apply from
    /// the next shot.
    /// </summary>
    private TowerInfo ti;
    /// <summary>
    /// Set at the start of drawLine and cleared when it ends. The elID 20 branch checks it so that
    /// only one beam coroutine runs at a time.
    /// </summary>
    public bool isDrawing;
    /// <summary>
    /// The trigger callbacks change it by one, but drawLine overwrites it with enemies.Count, so
    /// inside the beam loop it mirrors the list size rather than the enter/exit balance.
    /// </summary>
    private int encount;
    /// <summary>
    /// Bonus for elID 20. It grows by one per hit and returns to 0 only when drawLine finishes, so
    /// the bonus carries across target changes as long as some enemy stays in the list.
    /// </summary>
    private int damage;
    // Start is called before the first frame update
    void Start()
    {
        // TowerInfo must sit on the same object, because the attack loop dereferences ti before
        // its first wait.
        ti = GetComponent<TowerInfo>();
        // The loop never exits by itself, so it runs until the GameObject is deactivated or
        // destroyed.
        StartCoroutine(attack());
    }

    //add enemy if it get in towers area
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Enemy"))
        {
            // The enemy is appended at the end, so the earliest arrival that is still inside stays
            // at index 0 and remains the target.
            enemies.Add(collision.gameObject);
            encount++;
        }
    }
    //remove enemy if it get out towers area
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Enemy"))
        {
            // List.Remove drops only the first matching entry and does nothing if the object is
            // absent, but encount is decremented either way.
            enemies.Remove(collision.gameObject);
            encount--;
        }
    }
    //draw line from tower to enemy
    private IEnumerator drawLine()
    {
        Transform t = transform;
        isDrawing = true;
        // The renderer is added on demand and destroyed when the beam ends, so each beam starts
        // with a new component.
        if (GetComponent<LineRenderer>() == null)
        {
            gameObject.AddComponent<LineRenderer>();
        }
        LineRenderer lr = GetComponent<LineRenderer>();
        lr.materials[0] = Resources.Load("Resources/Spritedef") as Material;
        lr.materials[0].shader = Shader.Find("Sprites/Default");
        // The beam uses sorting layer "Obj" at order 300, so it draws over sprites on that layer
        // that have a lower order. It widens from 0.2 at the tower to 1 at the enemy.
        lr.sortingLayerName = "Obj";
        lr.sortingOrder = 300;
        lr.startWidth = .2f;
        lr.endWidth = 1f;
        lr.materials[0].color = new Color(.59f, .59f, .9f);
        // Seeds the count with 1 so that the while condition holds on entry. The real count is
        // read inside the loop.
        encount = 1;
        while (encount != 0)
        {
            encount = enemies.Count;
            
            // Waits until the end of the frame, so the positions below use this frame's final
            // enemy positions. Enemies that died or left during the wait are out of the count.
            yield return new WaitForEndOfFrame();
            enemies.RemoveAll(e => e == null);
            encount = enemies.Count;
            // An empty list ends the beam. The renderer is destroyed and the loop exits into the
            // tail, which resets damage.
            if (encount == 0)
            {
                isDrawing = false;
                Destroy(GetComponent<LineRenderer>());
                break;
            }
            // The start point follows the tower every frame. The end point sits one unit above
            // whichever enemy is at index 0 at that moment, at z -2.
            lr.SetPosition(0, t.position);
            if (encount != 0)
                lr.SetPosition(1, new Vector3(enemies[0].transform.position.x, enemies[0].transform.position.y + 1, -2));
        }
        // Resetting damage here ends the elID 20 ramp, so the next beam's first hit uses a bonus
        // of 1 again.
        damage = 0;
        Destroy(GetComponent<LineRenderer>());
        isDrawing = false;
        yield break;
    }
    //attack every 1/(attack speed)
    private IEnumerator attack()
    {
        while (true)
        {
            // The delay is re-read on every pass, so a change to attackSpeed alters the rate from
            // the next wait.
            yield return new WaitForSeconds(1 / ti.attackSpeed);
            // While the list is empty, a tick does nothing: it grants no experience and fires no
            // shot.
            if (enemies.Count != 0)
            {
                // Experience is granted before null entries are pruned, so a tick whose list held
                // only destroyed enemies still awards it. A StartGame.isCompany run gives 15 per
                // tick, and any other run gives 5.
                ti.addexp(StartGame.isCompany ? 15 : 5);
                // A destroyed enemy compares equal to null in Unity; every such entry is removed.
                enemies.RemoveAll(e => e == null);
                // Removing the dead entries can empty the list. Skip the tick then, because
                // enemies[0] would throw.
                if (enemies.Count == 0) continue;
                // Only the first enemy's Movement.isFly picks the branch, and a tower whose elID
                // is absent from that branch does nothing this tick. For example, an elID 10 tower
                // with a walking enemy at index 0 fires nothing, even if a flying enemy is further
                // down the list. Every enemy must carry Movement.
                if (!enemies[0].GetComponent<Movement>().isFly)
                {
                    //if tower can hit only ground enemies
                    if (ti.elID == 20)
                    {
                        // Worked example with attack 10: the first hit passes (10 + 1) / 3 and the
                        // second passes (10 + 2) / 3. This continues until drawLine ends and
                        // damage goes back to 0. The beam starts on the first hit and is not
                        // restarted while it runs.
                        damage++;
                        enemies[0].GetComponent<HealthManager>().hurt((ti.attack + damage) / 3);
                        if (!isDrawing)
                            StartCoroutine(drawLine());
                    }
                    else if (ti.elID == 0)
                    {
                        // Projectile spawned one unit above the tower and sent after enemies[0]
                        // with ms 3, carrying the tower's attack. elID 17 in the flying branch
                        // uses the same setup.
                        if (el1 == null)
                            el1 = Resources.Load("Prefabs/Attackers/elID_1") as GameObject;
                        GameObject eff = Instantiate(el1);
                        eff.transform.position = new Vector3(gameObject.transform.position.x,
                            gameObject.transform.position.y + 1, gameObject.transform.position.z);
                        eff.transform.localScale = new Vector3(12f, 1.2f, 1f);
                        eff.GetComponent<Attacker>().startFly(enemies[0]);
                        eff.GetComponent<Attacker>().ms = 3f;
                        eff.GetComponent<Attacker>().damage = ti.attack;
                    }
                    else if (ti.elID == 2 || ti.elID == 3 || ti.elID == 6 || ti.elID == 18)
                    {
                        // elID 18 reaches this shared branch only when index 0 walks, and the
                        // ternary gives it ms 8. Its flying-branch twin also uses 8, so elID 18
                        // fires at both kinds of enemy.
                        if (el2 == null)
                            el2 = Resources.Load("Prefabs/Attackers/elID_2") as GameObject;
                        GameObject eff = Instantiate(el2);
                        eff.transform.position = new Vector3(gameObject.transform.position.x,
                            gameObject.transform.position.y + 2, gameObject.transform.position.z);
                        eff.transform.localScale = new Vector3(2f, 2f, 2f);
                        eff.GetComponent<Attacker>().startFly(enemies[0]);
                        eff.GetComponent<Attacker>().shooter = gameObject;
                        eff.GetComponent<Attacker>().ms = ti.elID == 18 ? 8 : 2; //elem 18 shoots faster
                        eff.GetComponent<Attacker>().damage = ti.attack;

                    }
                    else if (ti.elID == 4)
                    {
                        // Radius effect parented to the tower and starting at zero scale, with
                        // maxRad read from the tower's CircleCollider2D. That read throws if the
                        // collider is missing. periodic is set, and damage comes from
                        // periodicDamage rather than attack.
                        if (el4 == null)
                            el4 = Resources.Load("Prefabs/Attackers/elID_4") as GameObject;
                        GameObject eff = Instantiate(el4);
                        eff.transform.position = transform.position;
                        eff.transform.SetParent(transform);
                        eff.transform.localScale = new Vector3(0f, 0f, 0f);
                        eff.GetComponent<Attacker>().isRad = true;
                        eff.GetComponent<Attacker>().periodic = true;
                        eff.GetComponent<Attacker>().maxRad = GetComponent<CircleCollider2D>().radius;
                        eff.GetComponent<Attacker>().shooter = gameObject;
                        eff.GetComponent<Attacker>().damage = ti.periodicDamage;
                        eff.GetComponent<Attacker>().startRadius();

                    }
                    else if (ti.elID == 5)
                    {
                        // Slowing shot aimed through getNotSlowed, so it can target an enemy other
                        // than index 0. Because only index 0 was checked, that enemy can even be
                        // of the other movement type. It sets slow from slowPow and assigns no
                        // damage.
                        if (el5 == null)
                            el5 = Resources.Load("Prefabs/Attackers/elID_5") as GameObject;
                        GameObject eff = Instantiate(el5);
                        eff.transform.position = new Vector3(gameObject.transform.position.x,
                            gameObject.transform.position.y + 1, gameObject.transform.position.z);
                        eff.transform.localScale = new Vector3(.5f, .5f, .5f);
                        eff.GetComponent<Attacker>().startFly(getNotSlowed());
                        eff.GetComponent<Attacker>().shooter = gameObject;
                        eff.GetComponent<Attacker>().isSlow = true;
                        eff.GetComponent<Attacker>().ms = 3f;
                        eff.GetComponent<Attacker>().slow = ti.slowPow;
                    }
                    else if (ti.elID == 7)
                    {
                        // Radius effect with a fixed stanChance of 20 and stan from stanDur. No
                        // damage value is set.
                        if (el7 == null)
                            el7 = Resources.Load("Prefabs/Attackers/elID_7") as GameObject;
                        GameObject eff = Instantiate(el7);
                        eff.transform.position = transform.position;
                        eff.transform.SetParent(transform);
                        eff.transform.localScale = new Vector3(0f, 0f, 0f);
                        eff.GetComponent<Attacker>().isRad = true;
                        eff.GetComponent<Attacker>().maxRad = GetComponent<CircleCollider2D>().radius;
                        eff.GetComponent<Attacker>().shooter = gameObject;
                        eff.GetComponent<Attacker>().stanChance = 20;
                        eff.GetComponent<Attacker>().stan = ti.stanDur;
                        eff.GetComponent<Attacker>().startRadius();
                    }
                    else if (ti.elID == 8)
                    {
                        // Like elID 7, except that damageRad is on, damage comes from attack and
                        // no stanChance is assigned.
                        if (el8 == null)
                            el8 = Resources.Load("Prefabs/Attackers/elID_8") as GameObject;
                        GameObject eff = Instantiate(el8);
                        eff.transform.position = transform.position;
                        eff.transform.SetParent(transform);
                        eff.transform.localScale = new Vector3(0f, 0f, 0f);
                        eff.GetComponent<Attacker>().isRad = true;
                        eff.GetComponent<Attacker>().damageRad = true;
                        eff.GetComponent<Attacker>().maxRad = GetComponent<CircleCollider2D>().radius;
                        eff.GetComponent<Attacker>().shooter = gameObject;
                        eff.GetComponent<Attacker>().stan = ti.stanDur;
                        eff.GetComponent<Attacker>().damage = ti.attack;
                        eff.GetComponent<Attacker>().startRadius();
                    }
                    else if (ti.elID == 9)
                    {
                        // Reuses the elID 8 prefab and cache, but sets defReduce with
                        // defReduceValue taken from ti.defReduce instead of damage or stan.
                        if (el8 == null)
                            el8 = Resources.Load("Prefabs/Attackers/elID_8") as GameObject;
                        GameObject eff = Instantiate(el8);
                        eff.transform.position = transform.position;
                        eff.transform.SetParent(transform);
                        eff.transform.localScale = new Vector3(0f, 0f, 0f);
                        eff.GetComponent<Attacker>().isRad = true;
                        eff.GetComponent<Attacker>().defReduce = true;
                        eff.GetComponent<Attacker>().defReduceValue = ti.defReduce;
                        eff.GetComponent<Attacker>().maxRad = GetComponent<CircleCollider2D>().radius;
                        eff.GetComponent<Attacker>().startRadius();
                    }
                    else if (ti.elID == 11)
                    {
                        // Same setup as elID 5, sharing its prefab cache.
                        if (el5 == null)
                            el5 = Resources.Load("Prefabs/Attackers/elID_5") as GameObject;
                        GameObject eff = Instantiate(el5);
                        eff.transform.position = new Vector3(gameObject.transform.position.x,
                            gameObject.transform.position.y + 1, gameObject.transform.position.z);
                        eff.transform.localScale = new Vector3(.5f, .5f, .5f);
                        eff.GetComponent<Attacker>().startFly(getNotSlowed());
                        eff.GetComponent<Attacker>().shooter = gameObject;
                        eff.GetComponent<Attacker>().isSlow = true;
                        eff.GetComponent<Attacker>().ms = 3f;
                        eff.GetComponent<Attacker>().slow = ti.slowPow;
                    }
                    else if (ti.elID == 12)
                    {
                        // Same setup as elID 5 and 11, sharing the el5 cache.
                        if (el5 == null)
                            el5 = Resources.Load("Prefabs/Attackers/elID_5") as GameObject;
                        GameObject eff = Instantiate(el5);
                        eff.transform.position = new Vector3(gameObject.transform.position.x,
                            gameObject.transform.position.y + 1, gameObject.transform.position.z);
                        eff.transform.localScale = new Vector3(.5f, .5f, .5f);
                        eff.GetComponent<Attacker>().startFly(getNotSlowed());
                        eff.GetComponent<Attacker>().shooter = gameObject;
                        eff.GetComponent<Attacker>().isSlow = true;
                        eff.GetComponent<Attacker>().ms = 3f;
                        eff.GetComponent<Attacker>().slow = ti.slowPow;
                    }
                    else if (ti.elID == 14)
                    {
                        // Placed through localPosition after parenting, so it sits at the tower's
                        // origin but one unit deeper in the tower's space. It is a slowing radius
                        // sized from the collider.
                        if (el14 == null)
                            el14 = Resources.Load("Prefabs/Attackers/elID_14") as GameObject;
                        GameObject eff = Instantiate(el14);
                        eff.transform.SetParent(transform);
                        eff.transform.localPosition = new Vector3(0, 0, 1);
                        eff.transform.localScale = new Vector3(0, 0, 0);
                        eff.GetComponent<Attacker>().shooter = gameObject;
                        eff.GetComponent<Attacker>().isRad = true;
                        eff.GetComponent<Attacker>().isSlow = true;
                        eff.GetComponent<Attacker>().maxRad = GetComponent<CircleCollider2D>().radius;
                        eff.GetComponent<Attacker>().slow = ti.slowPow;
                        eff.GetComponent<Attacker>().startRadius();
                    }
                    else if (ti.elID == 15)
                    {
                        // startWave receives only the first enemy's position at this tick as a 2D
                        // point, not the enemy itself. Unlike the radius effects, the scale starts
                        // at 0.5 instead of zero.
                        if (el15 == null)
                            el15 = Resources.Load("Prefabs/Attackers/elID_15") as GameObject;
                        GameObject eff = Instantiate(el15);
                        eff.transform.SetParent(transform);
                        eff.transform.localPosition = new Vector3(0, 0, 1);
                        eff.transform.localScale = new Vector3(.5f, .5f, .5f);
                        eff.GetComponent<Attacker>().shooter = gameObject;
                        eff.GetComponent<Attacker>().isRad = true;
                        eff.GetComponent<Attacker>().isSlow = true;
                        eff.GetComponent<Attacker>().slow = ti.slowPow;
                        eff.GetComponent<Attacker>().startWave(new Vector2(enemies[0].transform.position.x, enemies[0].transform.position.y));
                    }
                }
                else
                {
                    //if tower can hit only sky enemies
                    if (ti.elID == 10)
                    {
                        // Flying-branch radius effect, configured like elID 7 but without a
                        // stanChance.
                        if (el10 == null)
                            el10 = Resources.Load("Prefabs/Attackers/elID_10") as GameObject;
                        GameObject eff = Instantiate(el10);
                        eff.transform.position = transform.position;
                        eff.transform.SetParent(transform);
                        eff.transform.localScale = new Vector3(0f, 0f, 0f);
                        eff.GetComponent<Attacker>().isRad = true;
                        eff.GetComponent<Attacker>().maxRad = GetComponent<CircleCollider2D>().radius;
                        eff.GetComponent<Attacker>().shooter = gameObject;
                        eff.GetComponent<Attacker>().stan = ti.stanDur;
                        eff.GetComponent<Attacker>().startRadius();
                    }
                    else if (ti.elID == 16)
                    {
                        // Same as elID 5, except that it spawns two units above the tower and uses
                        // ms 4.
                        if (el5 == null)
                            el5 = Resources.Load("Prefabs/Attackers/elID_5") as GameObject;
                        GameObject eff = Instantiate(el5);
                        eff.transform.position = new Vector3(gameObject.transform.position.x,
                            gameObject.transform.position.y + 2, gameObject.transform.position.z);
                        eff.transform.localScale = new Vector3(.5f, .5f, .5f);
                        eff.GetComponent<Attacker>().startFly(getNotSlowed());
                        eff.GetComponent<Attacker>().shooter = gameObject;
                        eff.GetComponent<Attacker>().isSlow = true;
                        eff.GetComponent<Attacker>().ms = 4f;
                        eff.GetComponent<Attacker>().slow = ti.slowPow;
                    }
                    else if (ti.elID == 17)
                    {
                        // Mirrors elID 0 for a flying target and shares the el1 cache.
                        if (el1 == null)
                            el1 = Resources.Load("Prefabs/Attackers/elID_1") as GameObject;
                        GameObject eff = Instantiate(el1);
                        eff.transform.position = new Vector3(gameObject.transform.position.x,
                            gameObject.transform.position.y + 1, gameObject.transform.position.z);
                        eff.transform.localScale = new Vector3(12f, 1.2f, 1f);
                        eff.GetComponent<Attacker>().startFly(enemies[0]);
                        eff.GetComponent<Attacker>().ms = 3f;
                        eff.GetComponent<Attacker>().damage = ti.attack;
                    }
                    else if (ti.elID == 18)
                    {
                        if (el2 == null)
                            el2 = Resources.Load("Prefabs/Attackers/elID_2") as GameObject;
                        GameObject eff = Instantiate(el2);
                        eff.transform.position = new Vector3(gameObject.transform.position.x,
                            gameObject.transform.position.y + 2, gameObject.transform.position.z);
                        eff.transform.localScale = new Vector3(2f, 2f, 2f);
                        eff.GetComponent<Attacker>().startFly(enemies[0]);
                        eff.GetComponent<Attacker>().shooter = gameObject;
                        eff.GetComponent<Attacker>().ms = 8f;
                        eff.GetComponent<Attacker>().damage = ti.attack;
                    }
                    else if (ti.elID == 19)
                    {
                        // Radius effect sized from the collider, with isFly and stopFly set and
                        // stan taken from stanDur.
                        if (el19 == null)
                            el19 = Resources.Load("Prefabs/Attackers/elID_19") as GameObject;
                        GameObject eff = Instantiate(el19);
                        eff.transform.position = transform.position;
                        eff.transform.SetParent(transform);
                        eff.transform.localScale = new Vector3(0f, 0f, 0f);
                        eff.GetComponent<Attacker>().isRad = true;
                        eff.GetComponent<Attacker>().maxRad = GetComponent<CircleCollider2D>().radius;
                        eff.GetComponent<Attacker>().isFly = true;
                        eff.GetComponent<Attacker>().stopFly = true;
                        eff.GetComponent<Attacker>().stan = ti.stanDur;
                        eff.GetComponent<Attacker>().startRadius();
                    }
                    else if (ti.elID == 21)
                    {
                        // Same projectile as elID 17, but with a 10 by 10 scale instead of 12 by
                        // 1.2.
                        if (el1 == null)
                            el1 = Resources.Load("Prefabs/Attackers/elID_1") as GameObject;
                        GameObject eff = Instantiate(el1);
                        eff.transform.position = new Vector3(gameObject.transform.position.x,
                            gameObject.transform.position.y + 1, gameObject.transform.position.z);
                        eff.transform.localScale = new Vector3(10f, 10f, 1f);
                        eff.GetComponent<Attacker>().startFly(enemies[0]);
                        eff.GetComponent<Attacker>().ms = 3f;
                        eff.GetComponent<Attacker>().damage = ti.attack;
                    }
                }
            }
        }
    }
    //get not slowed enemy
    GameObject getNotSlowed()
    {
        // Scans in list order, so the earliest-entered enemy that is not slowed wins. Callers run
        // right after attack prunes null entries, and every enemy must carry HealthManager.
        for(int i=0;i<enemies.Count;i++)
        {
            if (!enemies[i].GetComponent<HealthManager>().isSlow)
                return enemies[i];
        }
        // Falls back to index 0 when every enemy is slowed. An empty list would throw here, but
        // attack rules that out with its Count check after pruning.
        return enemies[0];
    }
}
