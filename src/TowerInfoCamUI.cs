/*
 * Shows the selected tower's stats panel. fill sets the "show" animator flag and writes three
 * label and value rows. It also dims each upgrade button in tb's found-tower UI to half opacity
 * when Money.value is below that stat's next cost. close hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class TowerInfoCamUI : MonoBehaviour
{
    private TowerBuilder tb;

    public void fill(string vs1, float vi1, string vs2, float vi2, string vs3, float vi3)
    {
        GetComponent<Animator>().SetBool("show", true);
        tb = FindObjectOfType<TowerBuilder> ();
        // tb must have a selected tower here, since its costs and buttons are read from it.
        TowerInfo ti = tb.getTI();
        bool notenough = false;
        transform.GetChild(0).GetChild(0).GetComponent<Text>().text = vs1;
        transform.GetChild(0).GetChild(1).GetComponent<Text>().text = vi1 + "";
        // For stun and slow, a zero is prefixed below 1 because "#.##" drops the leading zero, so
        // 0.5 shows as "0.5".
        if (vs1 == "длительность оглушения" || vs1 == "замедление")
        {
            transform.GetChild(0).GetChild(1).GetComponent<Text>().text = (vi1 < 1 ? "0" : "") + vi1.ToString("#.##");
        }
        // Prices the level that stats1LvlUp would charge for this kind.
        notenough = ti.getStatsLvlValue(ti.getStatsLvl(), 1) > Money.value;
        tb.getTowerFound().transform.GetChild(0).GetChild(0).GetComponent<Image>().color = new Color(1f, 1f, 1f, notenough ? 0.5f : 1f);
        tb.getTowerFound().transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Image>().color = new Color(1f, 1f, 1f, notenough ? 0.5f : 1f);
        transform.GetChild(1).GetChild(0).GetComponent<Text>().text = vs2;
        // Attack speed is shown with one decimal, so 1.2 stays "1.2" and 0.5 becomes "0.5".
        transform.GetChild(1).GetChild(1).GetComponent<Text>().text = (vi2 < 1 ? "0" : "") + vi2.ToString("#.#");
        // The attack-speed button always uses multiplier 1.
        notenough = ti.getStatsLvlValue(ti.stats2lvl, 1) > Money.value;
        tb.getTowerFound().transform.GetChild(0).GetChild(1).GetComponent<Image>().color = new Color(1f, 1f, 1f, notenough ? 0.5f : 1f);
        tb.getTowerFound().transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<Image>().color = new Color(1f, 1f, 1f, notenough ? 0.5f : 1f);
        transform.GetChild(2).GetChild(0).GetComponent<Text>().text = vs3;
        transform.GetChild(2).GetChild(1).GetComponent<Text>().text = vi3 + "";
        // Uses multiplier 5 for lasers, as stats8LvlUp charges, so 150 is needed at level 1.
        notenough = ti.getStatsLvlValue(ti.getStatsLvl_2(), ti.isLaser() ? 5 : 1) > Money.value;
        tb.getTowerFound().transform.GetChild(0).GetChild(2).GetComponent<Image>().color = new Color(1f,1f,1f,notenough ? 0.5f : 1f);
        tb.getTowerFound().transform.GetChild(0).GetChild(2).GetChild(0).GetComponent<Image>().color = new Color(1f, 1f, 1f, notenough ? 0.5f : 1f);
    }

    public void close()
    {
        GetComponent<Animator>().SetBool("show", false);
    }
}
