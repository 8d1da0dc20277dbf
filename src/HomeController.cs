using UnityEngine;

/// <summary>
/// The home scene (build scene 0). Hands the shared top bar, end dialog, loading screen and button
/// sprites on to the level scenes, which show and hide them until SceneController.BackToHome
/// destroys them, and starts a level from the level buttons.
/// </summary>
public class HomeController : MonoBehaviour
{
    public static int currentLevel;
    public static GameObject dialogGameObject;
    public static GameObject LoadingCanvas;
    public static GameObject TopGameObject;
    public static Sprite[] buttonsSprites;
    public GameObject topBar;
    public GameObject endDialog;
    public GameObject loadingScreen;
    public Sprite[] sprites;
    /// <summary>
    /// The scene that holds each level's layout, indexed by level minus one; the same scenes that
    /// SceneController.nextpage loads.
    /// </summary>
    private static string[] levelScenes = { "Level1", "Level3", "Level3", "Level4", "Level5", "Level6", "Level7",
        "Level4", "Level9", "Level10", "Level1", "Level3", "Level3", "Level14", "Level5", "Level6", "Level10",
        "Level9", "Level4", "Level4" };

    void Start()
    {
        TopGameObject = topBar;
        dialogGameObject = endDialog;
        LoadingCanvas = loadingScreen;
        buttonsSprites = sprites;
        DontDestroyOnLoad(TopGameObject);
        DontDestroyOnLoad(dialogGameObject);
        DontDestroyOnLoad(LoadingCanvas);
    }

    /// <summary>
    /// Level 1 is always open, level N once showDialog has saved "LevelNLock" as 0.
    /// </summary>
    public void levelButtonClick(int level)
    {
        if (level > 1 && PlayerPrefs.GetInt("Level" + level + "Lock", 1) != 0)
        {
            return;
        }
        currentLevel = level;
        PlayerPrefs.SetInt("CurrentLevel", level);
        LoadingCanvas.SetActive(true);
        Application.LoadLevel(levelScenes[level - 1]);
    }

    /// <summary>
    /// Turns the saved "Sound" that SceneController reads between 1 (on) and 0 (off).
    /// </summary>
    public void soundButtonClick()
    {
        PlayerPrefs.SetInt("Sound", PlayerPrefs.GetInt("Sound", 1) == 1 ? 0 : 1);
    }
}
