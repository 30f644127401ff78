/*
 * Tracks an enemy's health and applies the effects shots deliver: damage reduced by defense, stun,
 * slow, grounding, damage over time and laser ticks, each timed by its own coroutine that restores
 * Movement state when it ends. Reaching zero health plays the death animation, pays the reward
 * through Money and destroys the object 0.625 seconds later. OnDestroy then counts the kill on
 * SpawnController and either starts the next wave or, on the last company wave, pauses and shows
 * the victory screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HealthManager : MonoBehaviour
{
    public Transform healthPoint;
    /// <summary>
    /// Reward passed to Money.add when this enemy dies.
    /// </summary>
    public int value;
    /// <summary>
    /// The health bar is created on the first hit, so undamaged enemies show none.
    /// </summary>
    public bool sliderCreated;
    public float curHealth;
    public float maxHealth;//хп
    public int def;//защита
    private GameObject slider;
    private Animator anim;
    private Movement mov;
    private Money money;
    public bool isSlow;
    private bool isPeriodic;
    private bool islaser;
    private SpawnController sc;

    void Start()
    {
        anim = GetComponent<Animator>();
        mov = GetComponent<Movement>();
        curHealth = maxHealth;
        money = FindObjectOfType<Money>();
    }
    public void hurt(float value)//получение урона
    {
        if (!sliderCreated)
        {
            createSlider();
        }
        if(def < 0)
        {
            def = 0;
        }
        // value 20 against def 5 deals 15; value 3 against def 5 still deals the minimum of 1.
        int dmg = (int)value - def;
        if(dmg <= 0)
        {
            dmg = 1;
        }
        curHealth -= dmg;
        PlayerPrefs.SetFloat("S11", PlayerPrefs.GetFloat("S11") + dmg);
        slider.GetComponent<Slider>().value = curHealth;
        // The Death check stops hits landing during the 0.625 s animation from paying the reward
        // or scheduling destruction again.
        if (curHealth <= 0 && !anim.GetBool("Death"))//если хп меньше или равно 0, удаляем обьект
        {
            anim.SetBool("Death", true);
            StartCoroutine(destr(0.625f));
            StartCoroutine(money.add(this.value));
        }
    }
    public void stan(float timing)//обездвиживает
    {
        // Stuns do not stack or extend: calls during a stun are ignored.
        if (!mov.stanned)
        {
            mov.stanned = true;
            StartCoroutine(unstan(timing));
        }
    }
    public void slow(float slowPow)//замедляет
    {
        // One slow at a time for 4 seconds: moveSpeed 2 slowed by 0.5 becomes 1.5, while a slow of
        // 3 bottoms out at 0.1; unslow restores startms rather than the speed before the slow.
        if (!isSlow)
        {
            mov.moveSpeed -= slowPow;
            if (mov.moveSpeed <= 0)
            {
                mov.moveSpeed = 0.1f;
            }
            isSlow = true;
            StartCoroutine(unslow(4));
        }
    }
    public void stopFly(float timing)//устанавливает на землю, если была на высоте
    {
        // Only flying enemies are grounded; unstopfly sets isFly back to true after the timing.
        if (mov.isFly)
        {
            mov.isFly = false;
            StartCoroutine(unstopfly(timing));
        }
    }
    public void periodic(int damage)//периодический урон
    {
        // Five hits, one per second; calls while a run is active are ignored rather than
        // restarted.
        if (!isPeriodic)
        {
            StartCoroutine(periodicDamage(damage));
        }
    }
    IEnumerator periodicDamage(int damage)//урон каждую секунду
    {
        isPeriodic = true;
        for (int i = 0; i < 5; i++)
        {
            yield return new WaitForSeconds(1);
            hurt(damage);
        }
        isPeriodic = false;
    }
    IEnumerator unstan(float timing)
    {
        while (timing > 0)
        {
            timing -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        mov.stanned = false;
    }
    IEnumerator unstopfly(float timing)
    {
        while (timing > 0)
        {
            timing -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        mov.isFly = true;
    }
    IEnumerator unslow(float timing)
    {
        while (timing > 0)
        {
            timing -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        isSlow = false;
        mov.moveSpeed = mov.startms;
    }
    IEnumerator destr(float timing)
    {
        while (timing > 0)
        {
            timing -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        Destroy(gameObject);
    }

    public void startLaserDamage(int damage, float attackSpeed)//нанести урон, если лазер
    {
        // Each call starts another coroutine, and all of them read the one islaser flag, so one
        // stop ends every tick loop on this enemy.
        islaser = true;
        StartCoroutine(laserDamage(damage, attackSpeed));
    }
    public void stopLaserDamage()//остановить урон если лазер
    {
        islaser = false;
    }
    IEnumerator laserDamage(int damage, float attackSpeed)//лазер
    {
        while (islaser)
        {
            // attackSpeed 2 gives a hit every 0.5 s; the flag is checked only before each wait, so
            // a stop during a wait still lets that tick's hit land.
            yield return new WaitForSeconds(1 / attackSpeed);
            hurt(damage);
        }
    }

    private void OnDestroy()
    {
        // No SpawnController found means no kill is counted and no wave logic runs.
        if (sc == null)
        {
            sc = FindObjectOfType<SpawnController>();
        }
        if (sc == null)
        {
            return;
        }
        sc.killed += 1;
        PlayerPrefs.SetFloat("S4", PlayerPrefs.GetFloat("S4") + 1);
        // Every destruction counts as a kill, and the wave ends once killed reaches waveAmount.
        if (sc.killed >= sc.waveAmount)//проверяем, если все заспаунилось и умерло, запускаем новую волну
        {
            if (StartGame.isCompany)
            {
                // When the current wave is the last company wave, the game pauses and shows
                // victory instead of starting another wave.
                if (sc.waveCounter == StartGame.waveCount)//проверяем, есть ли еще волны
                {
                    TimeScaleSlider.isPause = true;
                    FindObjectOfType<EndGame>().showCompleted();
                    return;
                }
            }
            sc.unshadeButton();
            sc.startNewWave();
        }
    }
    private void createSlider()//создаем хп бар
    {
        sliderCreated = true;
        slider = Instantiate(Resources.Load("Prefabs/slider") as GameObject);
        slider.transform.SetParent(transform);
        // The bar sits at healthPoint's local position at 0.4 scale, and its range is set to
        // maxHealth.
        slider.transform.localPosition = healthPoint.localPosition;
        slider.transform.localScale = new Vector2(0.4f, 0.4f);
        slider.GetComponent<Slider>().maxValue = maxHealth;
        slider.GetComponent<Slider>().value = curHealth;
    }
}
