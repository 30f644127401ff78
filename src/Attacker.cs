/*
 * Drives one tower shot from spawn to removal: startFly homes it onto a target and applies slow or
 * damage on arrival, startRadius grows it so its trigger collider sweeps nearby enemies, and
 * startWave pushes it away from the shooter for about a second. The flags set on the instance
 * choose what OnTriggerEnter2D does to each enemy it touches, while laser instances start and stop
 * continuous damage on HealthManager as enemies enter and leave. Each of the three coroutines
 * destroys the object when it ends, so callers set the fields before calling the start method.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Attacker : MonoBehaviour
{
    public Transform target;
    public Vector2 targetPos;
    /// <summary>
    /// Speed factor: each flight step moves ms * Time.deltaTime * 20 world units toward the target.
    /// </summary>
    public float ms = 1;
    public int damage;
    /// <summary>
    /// Area growth stops once localScale.x passes maxRad / 2, so maxRad is the final diameter in
    /// local scale.
    /// </summary>
    public float maxRad;
    public float stan;
    /// <summary>
    /// Object the area trigger ignores; bursts spawned on a hit set it to the struck target, which
    /// already receives the projectile's own effect.
    /// </summary>
    public GameObject dontReact;
    public float slow;
    /// <summary>
    /// The last area branch stuns when Random.Range(0, stanChance) returns 0, a 1 in stanChance
    /// chance: 15 gives 1/15, and 1 makes the stun certain.
    /// </summary>
    public int stanChance = 15;
    public int defReduceValue;
    /// <summary>
    /// In OnTriggerEnter2D only one of isSlow, defReduce, periodic and damageRad applies, checked
    /// in that order, and the random stun runs only when none of them is set; stopFly applies on
    /// top of any of them.
    /// </summary>
    public bool isSlow;
    public bool isRad;
    public bool isLaser;
    public bool periodic;
    public bool damageRad;
    public bool defReduce;
    /// <summary>
    /// Area and laser effects touch only enemies whose Movement.isFly equals this value.
    /// </summary>
    public bool isFly;
    public bool stopFly;
    private Transform t;
    /// <summary>
    /// Tower that fired; it can be null by the time the shot lands, so fly and the burst branches
    /// check it before use.
    /// </summary>
    public GameObject shooter;
    /// <summary>
    /// A null target destroys the shot at once and no coroutine starts.
    /// </summary>
    public void startFly(GameObject target)
    {
        if (target == null)
        {
            Destroy(gameObject);
            return;
        }
        this.target = target.transform;
        if (target == null || this.target == null)
        {
            Destroy(gameObject);
        }
        StartCoroutine(fly());
    }
    IEnumerator fly()//полет к цели
    {
        t = transform;
        // Flight ends within about 0.55 units of the target (squared distance 0.3), or early when
        // the target is destroyed.
        while (target != null && (t.position - target.position).sqrMagnitude > 0.3f)
        {
            yield return new WaitForSeconds(0.02f);
            if (target == null)
            {
                break;
            }
            // Facing uses the vector from the target back to the shooter, or to the shot's own
            // position when the shooter is gone.
            Vector2 dir = (shooter == null ? (Vector2)t.position : (Vector2)shooter.transform.position) - (Vector2)target.position;
            t.position = Vector2.MoveTowards(t.position, target.position, ms * Time.deltaTime * 20);
            transform.eulerAngles = new Vector3(0, 0, Mathf.Atan2(dir.y, dir.x) * 180 / Mathf.PI);
        }
        // A target that vanished during flight receives nothing; the shot is only destroyed.
        if (target != null)//если снаряд попал в цель
        {
            if (isSlow)//если замедлит снаряд, спавним дополнительные снаряды
            {
                //если одна из апргейдованных башен, устанавливаем им необхоимый префаб
                // A tower sold while the projectile flies leaves no shooter: the slow still lands.
                if (shooter != null && shooter.GetComponent<TowerInfo>().elID == 5)
                {
                    // The burst starts at zero scale under the shooter so radius() grows it from
                    // nothing at the hit point.
                    GameObject damageMini = Instantiate(Resources.Load("Prefabs/Attackers/elID_4") as GameObject);
                    damageMini.transform.position = t.position;
                    damageMini.transform.SetParent(shooter.transform);
                    damageMini.transform.localScale = new Vector3(0, 0, 0);
                    damageMini.GetComponent<Attacker>().dontReact = target.gameObject;
                    damageMini.GetComponent<Attacker>().isRad = true;
                    damageMini.GetComponent<Attacker>().damageRad = true;
                    damageMini.GetComponent<Attacker>().maxRad = 1;
                    // Burst damage is stats5lvl times 6.
                    damageMini.GetComponent<Attacker>().damage = shooter.GetComponent<TowerInfo>().stats5lvl * 6;
                    damageMini.GetComponent<Attacker>().startRadius();
                }
                else if (shooter != null && shooter.GetComponent<TowerInfo>().elID == 11)
                {
                    // Stun burst: with stanChance 1 the final stun branch always fires, stunning
                    // each matching enemy it touches for 2 seconds unless the prefab sets a flag
                    // that takes priority.
                    GameObject stanMini = Instantiate(Resources.Load("Prefabs/Attackers/elID_7") as GameObject);
                    stanMini.transform.position = t.position;
                    stanMini.transform.SetParent(shooter.transform);
                    stanMini.transform.localScale = new Vector3(0, 0, 0);
                    stanMini.GetComponent<Attacker>().isRad = true;
                    stanMini.GetComponent<Attacker>().stan = 2;
                    stanMini.GetComponent<Attacker>().stanChance = 1;
                    stanMini.GetComponent<Attacker>().maxRad = 1;
                    stanMini.GetComponent<Attacker>().dontReact = target.gameObject;
                    stanMini.GetComponent<Attacker>().startRadius();
                }
                // The slow lands on the struck target after any burst is spawned.
                target.GetComponent<HealthManager>().slow(slow);
            }
            else
            {
                target.GetComponent<HealthManager>().hurt(damage);
            }
        }
        Destroy(gameObject);
    }
    public void startRadius()
    {
        StartCoroutine(radius());
    }
    IEnumerator radius()//если аттакер должен стать больше и нанести урон по области
    {
        Transform t = transform;
        // Each frame adds 0.1 * 20 * deltaTime = 2 * deltaTime to every axis; at 60 fps that is
        // about 0.033, so maxRad 1 reaches 0.5 in roughly 15 frames.
        while (t.localScale.x <= maxRad / 2)
        {
            float time = 0.1f * Time.deltaTime * 20;
            t.localScale = t.localScale + new Vector3(time, time, time);
            yield return new WaitForEndOfFrame();
        }
        Destroy(gameObject);
    }
    public void startWave(Vector2 dir)
    {
        StartCoroutine(wave(dir));
    }
    IEnumerator wave(Vector2 dir)//если нанснт урон по области в несколько метров впереди
    {
        float timer = 0;
        Transform t = transform;
        // dir2 is not normalized, so the wave travels 4 * dir2 per second for about one second,
        // about four times the shooter-to-point distance.
        Vector2 dir2 = dir - (Vector2)shooter.transform.position;
        while (timer <= 1)
        {
            timer += Time.deltaTime;
            // The -90 turns the sprite so its up axis follows dir2.
            t.eulerAngles = new Vector3(0, 0, Mathf.Atan2(dir2.y, dir2.x) * 180 / Mathf.PI - 90);
            t.position += (Vector3)dir2 * Time.deltaTime * 4;
            yield return new WaitForEndOfFrame();
        }
        Destroy(gameObject);
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (isRad)//если радиус, по нему видимо колайдер и вешаем урон
        {
            if (collision.gameObject != dontReact && collision.gameObject.CompareTag("Enemy"))
            {
                if ((isFly && collision.GetComponent<Movement>().isFly) || (!isFly && !collision.GetComponent<Movement>().isFly))
                {
                    if (stopFly)
                    {
                        collision.GetComponent<HealthManager>().stopFly(stan);
                    }
                    if (isSlow)
                    {
                        collision.GetComponent<HealthManager>().slow(slow);
                    }
                    else if (defReduce)
                    {
                        // Defense may go negative here; HealthManager.hurt resets it to 0 on the
                        // next hit.
                        collision.GetComponent<HealthManager>().def -= defReduceValue;
                    }
                    else if (periodic)
                    {
                        collision.GetComponent<HealthManager>().periodic(damage);
                    }
                    else if (damageRad)
                    {
                        //для одной из башен рандомно ставим стан
                        if (shooter != null)
                        {
                            if (shooter.GetComponent<TowerInfo>() != null)
                            {
                                // Shots from a tower with elID 8 add a 1 in 5 stun before dealing
                                // damage.
                                if (shooter.GetComponent<TowerInfo>().elID == 8 && Random.Range(0, 5) == 0)
                                {
                                    collision.GetComponent<HealthManager>().stan(stan);
                                }
                            }
                        }
                        collision.GetComponent<HealthManager>().hurt(damage);
                    }
                    else if (Random.Range(0, stanChance) == 0)
                    {
                        collision.GetComponent<HealthManager>().stan(stan);
                    }
                }
            }
        }
        else if (isLaser && collision.gameObject.CompareTag("Enemy") && isFly == collision.GetComponent<Movement>().isFly)//если лазер, запускаем урон
        {
            // The laser's parent must carry TowerInfo; damage keeps ticking until the enemy leaves
            // the trigger. Only enemies of the laser's own fly layer, the ones OnTriggerExit2D
            // stops, are hurt.
            collision.GetComponent<HealthManager>().startLaserDamage((int)transform.parent.GetComponent<TowerInfo>().lasetAttack(), transform.parent.GetComponent<TowerInfo>().attackSpeed);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        // Only lasers react on exit, and only for enemies on the same fly layer, matching the
        // enemies that entry started damaging.
        if (isLaser && collision.gameObject.CompareTag("Enemy"))
        {
            if ((isFly && collision.GetComponent<Movement>().isFly) || (!isFly && !collision.GetComponent<Movement>().isFly))
            {
                collision.GetComponent<HealthManager>().stopLaserDamage();
            }
        }
    }
}
