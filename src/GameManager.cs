/*
 * Runs the game's pause and end states through a first-assigned static instance. Escape toggles
 * the menu and freezes time, while loss and victory play a clip, freeze time and lock the menu
 * open. It also holds per-quest-slot target and caught counts with their HUD texts, which Mission
 * fills and PlayerMovement updates.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public int[] questItemsGet;
    //lo que has cogido del inventario
    public int[] items;


    public TextMeshProUGUI[] textQuestItemsGet;
    public TextMeshProUGUI[] textItems;

    [Space]
    public GameObject menuPanel;

    public bool isMenuOpen;
    public bool isLoose;

    public static GameManager instance;
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }
    void Start()
    {
        // Time.timeScale survives scene loads, so without this a reload after a loss or a pause
        // would start frozen.
        Time.timeScale = 1;
        menuPanel.SetActive(false);
        isMenuOpen = false;
        isLoose = false;
    }
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OpenMenu();
        }
    }

    public void Loose()
    {
        menuPanel.SetActive(true);
        isLoose = true;
        SoundsManager.instance.audioSource.PlayOneShot(SoundsManager.instance.audios[3]);
        Time.timeScale = 0;
    }
    public void Victory()
    {
        SoundsManager.instance.audioSource.PlayOneShot(SoundsManager.instance.audios[2]);
        Time.timeScale = 0;
        menuPanel.SetActive(true);
        // Victory also sets isLoose, which blocks the Escape toggle and keeps Mission from calling
        // Victory again.
        isLoose = true;
    }

    public void OpenMenu()
    {
        if (!isLoose)
        {
            if (!isMenuOpen)
            {
                menuPanel.SetActive(true);
                Time.timeScale = 0;
                isMenuOpen = true;
            }
            else
            {
                menuPanel.SetActive(false);
                Time.timeScale = 1;
                isMenuOpen = false;
            }
        }
    }

}
