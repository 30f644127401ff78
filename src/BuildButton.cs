using UnityEngine;

/// <summary>
/// Handlers for build-panel buttons that forward to the scene's TowerBuilder; most ignore the press
/// while the button's Animator has "close" set, and the stat and element handlers add one to
/// PlayerPrefs counters.
/// </summary>
public class BuildButton : MonoBehaviour
{
    /// <summary>
    /// Looked up on first use and reused by the laser and stat handlers.
    /// </summary>
    TowerBuilder tb;
    
    public void laser(int dir)
    {
        if (tb == null)
        {
            tb = FindObjectOfType<TowerBuilder>(); 
        }
        if (!GetComponent<Animator>().GetBool("close"))
        {
            tb.drawLaser(dir);
        }
    }
    public void stats1()
    {
        if (tb == null)
        {
            tb = FindObjectOfType<TowerBuilder>();
        }
        if (!GetComponent<Animator>().GetBool("close"))
        {
            tb.getTI().stats1LvlUp();
        }
        // The counter rises even when the close check skipped the upgrade.
        PlayerPrefs.SetFloat("S9", PlayerPrefs.GetFloat("S9") + 1);
    }
    public void stats3()
    {
        if (tb == null)
        {
            tb = FindObjectOfType<TowerBuilder>();
        }
        if (!GetComponent<Animator>().GetBool("close"))
        {
            tb.getTI().stats2LvlUp();
        }
        PlayerPrefs.SetFloat("S9", PlayerPrefs.GetFloat("S9") + 1);
    }
    public void stats2()
    {
        if (tb == null)
        {
            tb = FindObjectOfType<TowerBuilder>();
        }
        if (!GetComponent<Animator>().GetBool("close"))
        {
            tb.getTI().stats3LvlUp();
        }
        PlayerPrefs.SetFloat("S9", PlayerPrefs.GetFloat("S9") + 1);
    }
    /// <summary>
    /// build, elUp and stats run without the close check.
    /// </summary>
    public void build()
    {
        FindObjectOfType<TowerBuilder>().build();
    }
    public void destroy()
    {
        if (!GetComponent<Animator>().GetBool("close"))
        {
            FindObjectOfType<TowerBuilder>().destroyTower();
        }
    }
    public void elUp()
    {
        FindObjectOfType<TowerBuilder>().elUp();
        PlayerPrefs.SetFloat("S10", PlayerPrefs.GetFloat("S10") + 1);
    }
    public void stats()
    {
        FindObjectOfType<TowerBuilder>().stats();
    }
    /// <summary>
    /// Blocks camera dragging so a press that starts on this UI does not pan the view.
    /// </summary>
    public void dddd()
    {
        FindObjectOfType<CamController>().canMoveCam = false;
    }
}
