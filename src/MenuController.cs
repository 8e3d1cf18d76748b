using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;

public class MenuController : MonoBehaviour
{
    [SerializeField]
    private GameObject gameStartPanel;//singlePlayer or Multiplayer pannel
    [SerializeField]
    private GameObject singleButton;
    [SerializeField]
    private GameObject localButton;
    [SerializeField]
    private GameObject newButton;
    [SerializeField]
    private GameObject loadButton;

    private int gameMode;//determines if it is single player or local, 0 means single, 1 means iocal

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void startGame() {
        gameStartPanel.SetActive(true);
    }

    public void closeStartGame() {
        gameStartPanel.SetActive(false);
        localButton.SetActive(true);
        singleButton.SetActive(true);
        loadButton.SetActive(false);
        newButton.SetActive(false);
    }

    /// <summary>
    /// Mode 0 hides its own button and shows the other, so the player can switch modes; the load
    /// button only appears when that mode's save file exists.
    /// </summary>
    public void singleOrLocal(int mode) {
        gameMode = mode;
        loadButton.SetActive(false);
        if (mode == 0) {
            singleButton.SetActive(false);
            localButton.SetActive(true);
            //check for file
            if (File.Exists(Application.persistentDataPath + "/savegame.dat")) {
                loadButton.SetActive(true);
            }
        }
        else {
            localButton.SetActive(false);
            singleButton.SetActive(true);
            //check for file
            if (File.Exists(Application.persistentDataPath + "/localsavegame.dat")) {
                loadButton.SetActive(true);
            }
        }
        newButton.SetActive(true);
    }

    /// <summary>
    /// The next scene reads the "Load" key to decide between a new match and restoring the save.
    /// </summary>
    public void newOrLoad(int load) {
        //use a prefs key to set if new game or load game
        PlayerPrefs.SetInt("Load",load);
        if (gameMode == 0) {
            // Single-player plays in scene 1, local two-player in scene 4.
            SceneManager.LoadScene(1);
        }
        else {
            SceneManager.LoadScene(4);
        }
    }
}
