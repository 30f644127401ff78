using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the coin count. Changes are applied gradually by the add coroutine.
/// </summary>
public class Money : MonoBehaviour
{
    /// <summary>
    /// Setting this flag from outside starts add(moneyToAdd) on the next Update.
    /// </summary>
    public bool addMoney;
    public int moneyToAdd;

    /// <summary>
    /// Static, so the coin count is shared across scenes. Start resets it to 300.
    /// </summary>
    public static int value = 300;

    public Text text;

    private TowerBuilder tb;
    private TowerInfoCamUI ticUI;

    private TowerInfo ti;

    private void Update()
    {
        if (addMoney)//плавное начисление монет
        {
            addMoney = false;
            StartCoroutine(add(moneyToAdd));
        }
        text.text = value + string.Empty;//отображение количества монет
    }

    private void Start()
    {
        value = 300;
    }

    /// <summary>
    /// Applies value in per-frame steps of koef. A negative value exits the loop at once and only
    /// the final correction runs, so it is subtracted in a single frame.
    /// </summary>
    public IEnumerator add(int value)//плавное вычитание\прибавление монет
    {
        if (tb == null)
        {
            tb = FindObjectOfType<TowerBuilder>();
        }
        if (ticUI == null)
        {
            ticUI = FindObjectOfType<TowerInfoCamUI>();
        }

        int i = 0;
        // Example: value 250 gives koef 7. The loop runs 36 frames and reaches i = 252; the final
        // correction then takes off 2, for a net total of 250.
        int koef = value / 100 + 5;
        while (i < value)
        {
            yield return null;
            //обновление интерфейсов что бы деньги отображались моментально и правильно
            Money.value += koef;
            if (tb.getTowerFound() != null)//если есть выбранная башня или кнопка у экранного меню
            {
                if (!tb.getTowerFound().transform.GetChild(0).GetComponent<Animator>().GetBool("close"))//открыто ли
                {
                    if (tb.getTowerFound().name == "ButtonBuild")//если это кнопка, элемент в экранном меню
                    {
                        // 50 is the threshold for drawing the build button as affordable. It is
                        // only ever brightened here, never dimmed.
                        if (Money.value >= 50)//если можно купить кнопку
                        {
                            tb.getTowerFound().transform.GetChild(0).GetChild(0).GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);//иконку красит в белый
                            tb.getTowerFound().transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().color = new Color(1f, 1f, 1f, 1f);//текст тоже
                        }
                    }
                    else if (tb.getTowerFound().name == "TowerStatsMenu" || tb.getTowerFound().name == "TowerStatsMenuLaser")//если башня
                    {
                        ti = tb.getTI();

                        ticUI.fill(ti.getvs(), ti.getvi(), ti.getvs2(), ti.attackSpeed, ti.getvs_2(), ti.getvi_2());//заполнение интерфейса улучшения
                    }
                }
            }
            i += koef;
        }
        // Removes the overshoot from the last step, so the exact amount is added overall.
        Money.value -= i - value;
        // Stat S6 accumulates the total coins added, using the requested amount.
        PlayerPrefs.SetFloat("S6", PlayerPrefs.GetFloat("S6") + value);
    }
}
