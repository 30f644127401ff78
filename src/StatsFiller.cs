/*
 * Fills end-of-game statistic rows from PlayerPrefs keys "S0", "S1" and so on, matched by row
 * index; a row whose key is missing keeps its current text.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatsFiller : MonoBehaviour //заполняет статистику на экране конца игры
{
    private void OnEnable()
    {
        Text text;
        for (int i = 0; i < transform.GetChild(0).childCount; ++i)
        {
            text = transform.GetChild(0).GetChild(i).GetChild(1).GetComponentInChildren<Text>();
            if (PlayerPrefs.HasKey("S" + i))
            {
                if (i == 3)//если i - номер строки с временем, то заполняет наглядно
                {
                    // Row 3 holds seconds as a float, which is truncated and shown as hh:mm:ss.
                    // For example, 3725.9 gives 01:02:05; hours of 100 or more print with extra
                    // digits.
                    int seconds = (int)PlayerPrefs.GetFloat("S" + i);
                    int minutes = seconds / 60;
                    int hours = minutes / 60;
                    seconds = seconds - minutes * 60;
                    minutes = minutes - hours * 60;
                    text.text = (hours < 10 ? "0" + hours : hours + string.Empty) + ":" + (minutes < 10 ? "0" + minutes : minutes + string.Empty) + ":" + (seconds < 10 ? "0" + seconds : seconds + string.Empty);
                }
                else
                {
                    text.text = PlayerPrefs.GetFloat("S" + i) + string.Empty;
                }
            }
        }
    }
}
