using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Base health is static, so only one base is supported per scene.
/// </summary>
public class BaseController : MonoBehaviour
{
    public static int HP;
    static GameObject slider;
    public static bool attack = true;//если спавнер все заспаунил и все только слушают, ничо не вычитаем

    private void Start()
    {
        StartCoroutine(heal());
    }
    /// <summary>
    /// Must run before add or sub, since it sets the slider they write to.
    /// </summary>
    public static void setHP(int value)//устанавливаем хп
    {
        HP = value;
        slider = FindObjectOfType<BaseController>().transform.GetChild(1).gameObject;
        slider.GetComponent<Slider>().maxValue = HP;
        slider.GetComponent<Slider>().value = HP;
    }
    public static void add(int value)//добавление хп
    {
        HP += value;
        slider.GetComponent<Slider>().value = HP;
    }
    /// <summary>
    /// Reaching 0 or below opens the defeat screen; the slider is not updated on that hit.
    /// </summary>
    public static void sub(int value)//вычитание хп
    {
        if (attack)//если спавнер все заспаунил и все только слушают, ничо не вычитаем
        {
            HP -= value;
            if (HP <= 0)
            {
                FindObjectOfType<EndGame>().showDefeated();
            }
            else
            {
                slider.GetComponent<Slider>().value = HP;
            }
        }
    }
    /// <summary>
    /// Regenerates 1 HP every 5 seconds while HP is below 1500, whatever maximum setHP set.
    /// </summary>
    IEnumerator heal()//реген базки
    {
        while (true)
        {
            if (HP < 1500)
            {
                add(1);
            }
            yield return new WaitForSeconds(5);
        }
    }
}
