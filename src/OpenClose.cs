using UnityEngine;

/// <summary>
/// Toggles a panel, swapping child 0 and child 1 (the open and closed icons) so they show opposite
/// states.
/// </summary>
public class OpenClose : MonoBehaviour//плавно открывает\закрывает панельки из экранного интерфейса
{
    /// <summary>
    /// tag main = основное меню в экранном интерфейсе
    /// tag build = меню строительства
    /// </summary>
    public GameObject panel;

    private bool panelIsActive;

    public void setPanel()
    {
        panelIsActive = !panelIsActive;//переключает понятно
        // Child 0 is shown only while the panel is hidden; child 1 only while it is visible.
        transform.GetChild(0).gameObject.SetActive(!panelIsActive);
        transform.GetChild(1).gameObject.SetActive(panelIsActive);
        panel.SetActive(panelIsActive);
    }
}
