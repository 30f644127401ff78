/*
 * Saves the run's wave count and name under the first free index in PlayerPrefs, then loads the
 * Menu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class Writer : MonoBehaviour
{
    public InputField inputField;

    public void writeLine()
    {
        var i = 0;
        // Scans Wave0, Wave1 and so on until a key is missing.
        for (; PlayerPrefs.HasKey("Wave" + i); i++) { }
        PlayerPrefs.SetInt("Wave" + i, FindObjectOfType<EndGame>().wavesCounter);
        // An empty name gets a random numbered default.
        PlayerPrefs.SetString("Name" + i, inputField.text == "" ? "builder №" + Random.Range(0, 10000) : inputField.text);
        SceneManager.LoadScene("Menu");
    }
}
