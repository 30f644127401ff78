/*
 * Shows the victory or defeat screen, hides the listed UI objects and sets the static IsMenu flag
 * that CamController checks before moving the camera. The remaining handlers leave those screens
 * by starting a map through StartGame or loading the menu scene, clearing IsMenu as they go.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class EndGame : MonoBehaviour
{
    public GameObject completed;
    public GameObject defeated;
    public GameObject sandbox;
    [SerializeField]
    public List<GameObject> ui;
    public static bool IsMenu;//если true значит не работает камера и вообще ничо не работает
    public int wavesCounter;

    public void showCompleted()//экран побед
    {
        if (FindObjectOfType<BuildButton>() != null)
        {
            // The build panel is the parent of the BuildButton found, so the whole panel is
            // removed.
            Destroy(FindObjectOfType<BuildButton>().transform.parent.gameObject);
        }
        FindObjectOfType<TowerInfoCamUI>().GetComponent<Animator>().SetBool("show", false);
        if (StartGame.map == "6")
        {
            completed.transform.GetChild(0).gameObject.SetActive(false);
        }
        else
        {
            // Stores 1 under the next map number as the key: finishing map "3" writes key "4"; map
            // "6" writes nothing and hides the screen's first child instead.
            PlayerPrefs.SetInt((int.Parse(StartGame.map) + 1) + "", 1);
        }
        for (int i = 0; i < ui.Count; i++)
        {
            ui[i].SetActive(false);
        }
        IsMenu = true;
        completed.SetActive(true);
    }
    public void showDefeated()//экран поражения
    {
        if (FindObjectOfType<BuildButton>() != null)
        {
            Destroy(FindObjectOfType<BuildButton>().transform.parent.gameObject);
        }
        FindObjectOfType<TowerInfoCamUI>().GetComponent<Animator>().SetBool("show", false);
        for (int i = 0; i < ui.Count; i++)
        {
            ui[i].SetActive(false);
        }
        IsMenu = true;
        defeated.SetActive(true);
        // Outside company mode the defeat screen shows its third child, and the wave count is
        // copied before SpawnController.dontLoad is set.
        if (!FindObjectOfType<FieldCreator>().isCompany)
        {
            defeated.transform.GetChild(2).gameObject.SetActive(true);
            wavesCounter = FindObjectOfType<SpawnController>().waveCounter;
            FindObjectOfType<SpawnController>().dontLoad = true;
        }
    }
    public void exit()
    {
        SceneManager.LoadScene("Menu");
        IsMenu = false;
    }
    public void nextMap()
    {
        StartGame.startS((int.Parse(StartGame.map) + 1) + "");
        IsMenu = false;
    }
    public void restart()
    {
        if (FindObjectOfType<FieldCreator>().isCompany)
        {
            StartGame.startS(StartGame.map);
            IsMenu = false;
        }
        else
        {
            // Outside company mode a restart always loads map "0".
            StartGame.startS("0");
            IsMenu = false;
        }
    }
    public void continueGame()
    {
        // Starting at index 1 leaves ui[0] hidden after continuing.
        for (int i = 1; i < ui.Count; i++)
        {
            ui[i].SetActive(true);
        }
        IsMenu = false;
        completed.SetActive(false);
    }
}
