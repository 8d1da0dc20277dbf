/*
 * Runs one round of a bottle-shooting level. Start picks which content group and bottle array of
 * the loaded scene to show for the stored "CurrentLevel", and setButtlesBottles sets that level's
 * bullets, bottles and seconds. Each fire tap sphere-casts from the screen centre, hides a hit
 * bottle and starts startBottleAnimation, which scores it and counts it down after a delay. Update
 * runs the timer while flag is 1, and a loss of bullets, time or bottles calls showDialog with a
 * result string in str and sets flag to 0. The dialog buttons then restart through resetLevel,
 * play a rewarded video, go home through BackToHome or load the next level through nextpage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneController : MonoBehaviour
{
    /// <summary>
    /// Static, so it is shared by every instance; false while paused, and reset to true in Start.
    /// </summary>
    public static bool playFlag = true;
    public Button fireButton;
    public GameObject Gun;
    private Animator gunAnimation;
    private float nextFire = 0.0F;
    public Camera fpsCamera;
    private GameObject collideObject;
    private Animator bottleAnim;
    [HideInInspector()]
    public GameObject[] bottlesObject;
    private MuzzleFlash muzzleFlash;
    /// <summary>
    /// Bottles still to break. setButtlesBottles sets it, startBottleAnimation lowers it, and the
    /// round is won when it reaches zero.
    /// </summary>
    private int bottleCount;
    private int score = 0;
    [HideInInspector()]
    public string str;
    private GameObject dialogGameObject;
    [HideInInspector()]
    public GameObject TopGameObject;
    private Text timerText;
    private Text NoOfBottlesText;
    public static Text NoOfBulletsText;
    private Text scoreText1;
    [HideInInspector()]
    public float timerTime;
    [HideInInspector()]
    public static int noOfBullets;
    /// <summary>
    /// Sprite table shared from HomeController; pauseGame and showDialog pick buttons and labels
    /// from it by fixed index.
    /// </summary>
    private Sprite[] buttonsSprites;
    public GameObject[] Level20Bottles;
    public GameObject[] Level2Bottles;
    public GameObject[] Level12Bottles;
    public GameObject[] Level13Bottles;
    public GameObject[] Level15Bottles;
    public GameObject[] Level19Bottles;
    public GameObject[] Level8Bottles;
    public GameObject[] Level18Bottles;
    private Image loadingimage;
    public GameObject[] Level17Bottles;
    public GameObject[] Level11Bottles;
    public GameObject[] Level16Bottles;
    private Button pauseButton;
    [HideInInspector()]
    public GameObject LoadingCanvas;
    /// <summary>
    /// True from the hit on the final bottle until showDialog runs, so that neither the bullet
    /// check nor the timer ends the round while that bottle's break delay runs.
    /// </summary>
    private bool lastBottle;
    public AudioSource bottleAudio;
    public AudioSource gunAudio;
    [HideInInspector()]
    public AudioSource backgroundAudio;
    public GameObject ObjectivePanel;
    /// <summary>
    /// 1 while the round runs; 0 once a dialog is shown, which stops Update until resetLevel sets
    /// it back.
    /// </summary>
    private int flag = 1;
    /// <summary>
    /// Length of the fire sphere cast, in world units.
    /// </summary>
    private float weaponRange = 250f;
    AsyncOperation  async;

    /// <summary>
    /// Set in Start; showDialog reads the sprite table through it.
    /// </summary>
    public static SceneController Instance { get; set; }
    // Start is called before the first frame update
    void Start()
    {
        // Start expects HomeController's shared dialog, loading canvas and top bar to exist
        // already, and reaches their parts by fixed child index.
        Instance = this;
        GoogleMobileAdsScript.Instance.RequestInterstitial();
        playFlag = true;
        // The objective panel is the third child of the object named "Canvas".
        ObjectivePanel = GameObject.Find("Canvas").transform.GetChild(2).gameObject;
        // Time stays frozen, and so does the timer, until the OK button on the objective panel
        // sets timeScale back to 1.
        Time.timeScale = 0.0F;
        // Provisional count; setButtlesBottles below replaces it with the level's fixed count.
        bottleCount = bottlesObject.Length;
        dialogGameObject = HomeController.dialogGameObject;
        dialogGameObject.SetActive(false);
        LoadingCanvas = HomeController.LoadingCanvas;
        loadingimage = LoadingCanvas.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Image>();
        LoadingCanvas.SetActive(false);
        TopGameObject = HomeController.TopGameObject;
        TopGameObject.SetActive(true);
        backgroundAudio = TopGameObject.GetComponent<AudioSource>();
        // A stored "Sound" of 0 means muted; with no stored value it defaults to 1, so the music
        // plays.
        if (PlayerPrefs.GetInt("Sound", 1) == 0)
        {
            backgroundAudio.Stop();
        }
        // Top bar children 0 to 3 hold the timer, bottle, bullet and score texts, child 4 is the
        // pause button, and child 6 is the pause overlay whose button goes home.
        timerText = TopGameObject.transform.GetChild(0).GetChild(0).GetComponent<Text>();
        NoOfBottlesText = TopGameObject.transform.GetChild(1).GetChild(0).GetComponent<Text>();
        NoOfBulletsText = TopGameObject.transform.GetChild(2).GetChild(0).GetComponent<Text>();
        scoreText1 = TopGameObject.transform.GetChild(3).GetChild(0).GetComponent<Text>();
        pauseButton = TopGameObject.transform.GetChild(4).GetComponent<Button>();
        buttonsSprites = HomeController.buttonsSprites;
        muzzleFlash = Gun.GetComponent<MuzzleFlash>();
        setButtons();
        // One scene hosts several levels. The stored level picks which content group stays active
        // and which bottle array is used. For example, the Level1 scene with CurrentLevel 11 shows
        // Level11Content and swaps in Level11Bottles, while any other value keeps the scene's own
        // bottles. GameObject.Find returns only active objects, so every group it looks up must
        // start active in the scene.
        if (SceneManager.GetActiveScene().name == "Level1")
        {
            if (PlayerPrefs.GetInt("CurrentLevel", 1) == 11)
            {
                GameObject.Find("Level11Content").SetActive(true);
                GameObject.Find("Level1Content").SetActive(false);
                bottlesObject = Level11Bottles;
            }
            else
            {
                GameObject.Find("Level1Content").SetActive(true);
                GameObject.Find("Level11Content").SetActive(false);
            }
        }
        else if (SceneManager.GetActiveScene().name == "Level3")
        {
            if (PlayerPrefs.GetInt("CurrentLevel", 1) == 2)
            {
                GameObject.Find("Level2Content").SetActive(true);
                GameObject.Find("Level12Content").SetActive(false);
                GameObject.Find("Level13Content").SetActive(false);
                GameObject.Find("Level3Content").SetActive(false);
                GameObject.Find("Content").SetActive(false);
                bottlesObject = Level2Bottles;
            }
            else if (PlayerPrefs.GetInt("CurrentLevel", 1) == 12)
            {
                GameObject.Find("Level12Content").SetActive(true);
                GameObject.Find("Level13Content").SetActive(false);
                GameObject.Find("Level3Content").SetActive(false);
                GameObject.Find("Level2Content").SetActive(false);
                GameObject.Find("Content").SetActive(true);
                bottlesObject = Level12Bottles;
            }
            else if (PlayerPrefs.GetInt("CurrentLevel", 1) == 13)
            {
                GameObject.Find("Level13Content").SetActive(true);
                GameObject.Find("Level12Content").SetActive(false);
                GameObject.Find("Level3Content").SetActive(false);
                GameObject.Find("Level2Content").SetActive(false);
                GameObject.Find("Content").SetActive(true);
                bottlesObject = Level13Bottles;
            }
            else
            {
                GameObject.Find("Level12Content").SetActive(false);
                GameObject.Find("Level13Content").SetActive(false);
                GameObject.Find("Level3Content").SetActive(true);
                GameObject.Find("Level2Content").SetActive(false);
                GameObject.Find("Content").SetActive(true);
            }
        }
        else if (SceneManager.GetActiveScene().name == "Level4")
        {
            if (PlayerPrefs.GetInt("CurrentLevel", 1) == 19)
            {
                GameObject.Find("Level19Content").SetActive(true);
                GameObject.Find("Level8Content").SetActive(false);
                GameObject.Find("Level4Content").SetActive(false);
                GameObject.Find("Level20Content").SetActive(false);
                GameObject.Find("Level8_19Content").SetActive(true);
                bottlesObject = Level19Bottles;
            }
            else if (PlayerPrefs.GetInt("CurrentLevel", 1) == 8)
            {
                GameObject.Find("Level19Content").SetActive(false);
                GameObject.Find("Level8Content").SetActive(true);
                GameObject.Find("Level4Content").SetActive(false);
                GameObject.Find("Level20Content").SetActive(false);
                GameObject.Find("Level8_19Content").SetActive(true);
                bottlesObject = Level8Bottles;
            }
            else if (PlayerPrefs.GetInt("CurrentLevel", 1) == 20)
            {
                GameObject.Find("Level4Content").SetActive(false);
                GameObject.Find("Level8Content").SetActive(false);
                GameObject.Find("Level19Content").SetActive(false);
                GameObject.Find("Level8_19Content").SetActive(false);
                GameObject.Find("Level20Content").SetActive(true);
                bottlesObject = Level20Bottles;
            }
            else
            {
                GameObject.Find("Level20Content").SetActive(false);
                GameObject.Find("Level19Content").SetActive(false);
                GameObject.Find("Level8Content").SetActive(false);
                GameObject.Find("Level4Content").SetActive(true);
                GameObject.Find("Level8_19Content").SetActive(false);
            }
        }
        else if (SceneManager.GetActiveScene().name == "Level5")
        {
            // Level 15 keeps the scene's bottles and appends Level15Bottles after them. With 4
            // scene bottles and 4 extra ones, the new array has 8 entries, and the extra bottles
            // sit at indices 4 to 7.
            if (PlayerPrefs.GetInt("CurrentLevel", 1) == 15)
            {
                GameObject.Find("Level15Content").SetActive(true);
                GameObject[] newbottlesObject = new GameObject[bottlesObject.Length + Level15Bottles.Length];
                Array.Copy(bottlesObject, newbottlesObject, bottlesObject.Length);
                Array.Copy(Level15Bottles, 0, newbottlesObject, bottlesObject.Length, Level15Bottles.Length);
                bottlesObject = newbottlesObject;
            }
            else
            {
                GameObject.Find("Level15Content").SetActive(false);
            }
        }
        else if (SceneManager.GetActiveScene().name == "Level6")
        {
            if (PlayerPrefs.GetInt("CurrentLevel", 1) == 16)
            {
                GameObject.Find("Level16Content").SetActive(true);
                GameObject.Find("Level6Content").SetActive(false);
                bottlesObject = Level16Bottles;
            }
            else
            {
                GameObject.Find("Level16Content").SetActive(false);
                GameObject.Find("Level6Content").SetActive(true);
            }
        }
        else if (SceneManager.GetActiveScene().name == "Level9")
        {
            if (PlayerPrefs.GetInt("CurrentLevel", 1) == 18)
            {
                GameObject.Find("Level18Content").SetActive(true);
                GameObject.Find("Level9Content").SetActive(false);
                bottlesObject = Level18Bottles;
            }
            else
            {
                GameObject.Find("Level18Content").SetActive(false);
                GameObject.Find("Level9Content").SetActive(true);
            }
        }
        else if (SceneManager.GetActiveScene().name == "Level10")
        {
            if (PlayerPrefs.GetInt("CurrentLevel", 1) == 17)
            {
                GameObject.Find("Level17Content").SetActive(true);
                GameObject.Find("Level10Content").SetActive(false);
                bottlesObject = Level17Bottles;
            }
            else
            {
                GameObject.Find("Level17Content").SetActive(false);
                GameObject.Find("Level10Content").SetActive(true);
            }
        }
        // Runs after the content switch above; it sets the counts from the scene name and the
        // stored level, not from bottlesObject.
        setButtlesBottles();
        score = 0;
        scoreText1.text = "00";
        // The top bar is shared across levels, so the handlers of earlier levels are cleared first.
        pauseButton.onClick.RemoveAllListeners();
        pauseButton.onClick.AddListener(pauseGame);
        // The overlay button shown while paused leaves for the home scene.
        TopGameObject.transform.GetChild(6).GetComponent<Button>().onClick.RemoveAllListeners();
        TopGameObject.transform.GetChild(6).GetComponent<Button>().onClick.AddListener(() =>
        {
            StartCoroutine(BackToHome());
        });
        LoadingCanvas.SetActive(false);
    }
    /// <summary>
    /// Toggles pause. Because timeScale 0 also stalls WaitForSeconds, pending recoils and bottle
    /// breaks wait with the game.
    /// </summary>
    public void pauseGame()
    {
        if (playFlag)
        {
            Time.timeScale = 0.0f;
            playFlag = false;
            TopGameObject.transform.GetChild(6).gameObject.SetActive(true);
            // Sprite 6 marks the paused state and sprite 5 the running state.
            pauseButton.transform.GetComponent<Image>().sprite = HomeController.buttonsSprites[6];
        }
        else
        {
            Time.timeScale = 1.0F;
            playFlag = true;
            TopGameObject.transform.GetChild(6).gameObject.SetActive(false);
            pauseButton.transform.GetComponent<Image>().sprite = HomeController.buttonsSprites[5];
        }
    }
    public void setButtons()
    {
        // The OK handler hides the objective panel and starts time; until it runs, Update's timer
        // cannot advance.
        fireButton.onClick.AddListener(fireButtonClick);
        GameObject.Find("OKButton").GetComponent<Button>().onClick.AddListener(() =>
        {
            ObjectivePanel.SetActive(false);
            Time.timeScale = 1f;
        });
    }
    void fireButtonClick()
    {
        if (playFlag)
        {
            StartCoroutine(startAnimation());
            // The viewport centre at depth 0 gives the camera's own position, so the cast starts
            // at the camera and follows its forward axis.
            Vector3 point = fpsCamera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 0));
            muzzleFlash.Activate();
            RaycastHit hit;
            // A sphere of radius 0.2 lets near misses still hit a collider within weaponRange.
            if (Physics.SphereCast(point, 0.2f, fpsCamera.transform.forward, out hit, weaponRange))
            {
                Debug.Log("dff " + hit.collider.gameObject.tag);
                // Only objects tagged "bottle" count; other hits just use up the bullet.
                if (hit.collider.gameObject.tag == "bottle")
                {
                    collideObject = hit.collider.gameObject;
                    // The renderer and collider are turned off at once, so the same bottle can't
                    // be hit twice during its break delay and the all-broken check in
                    // startBottleAnimation sees it as gone.
                    collideObject.GetComponent<MeshRenderer>().enabled = false;
                    collideObject.GetComponent<MeshCollider>().enabled = false;
                    StartCoroutine(startBottleAnimation());
                }

            }
            // Each tap while playing uses a bullet, hit or miss.
            gunAudio.Play();
            --SceneController.noOfBullets;
            NoOfBulletsText.text = SceneController.noOfBullets.ToString("00");
            // The round is lost on the last bullet only when no dialog is open and no final bottle
            // is pending. "BulletsFail" is chosen when a rewarded video is loaded, so the dialog
            // can offer it; otherwise it is a plain "fail".
            if (SceneController.noOfBullets < 1 && dialogGameObject.active == false && !lastBottle)
            {
                if (GoogleMobileAdsScript.Instance.rewardBasedVideo.IsLoaded())
                {
                    str = "BulletsFail";
                }
                else
                {
                    str = "fail";
                }
                showDialog();
                // Stops Update's timer so that a time failure can't follow this one.
                flag = 0;
            }
        }

    }

    IEnumerator nextpage()
    {
        // WaitForSeconds runs on scaled time, so this pause also waits out any timeScale 0.
        yield return new WaitForSeconds(2f);
        // After level 20 the count wraps back to 1; below that it steps up by one.
        if (PlayerPrefs.GetInt("CurrentLevel", 1) < 20)
        {
            HomeController.currentLevel++;
        }
        else { HomeController.currentLevel = 1; }
        // Levels that share a scene load that scene; for example, 12 loads "Level3". Any other
        // number loads the scene of its own name, such as 7 loading "Level7".
        if (HomeController.currentLevel == 11)
        {
            Application.LoadLevel("Level1");
        }
        else if (HomeController.currentLevel == 2 || HomeController.currentLevel == 12 || HomeController.currentLevel == 13)
        {
            Application.LoadLevel("Level3");
        }
        else if (HomeController.currentLevel == 8 || HomeController.currentLevel == 19 || HomeController.currentLevel == 20)
        {
            Application.LoadLevel("Level4");
        }
        else if (HomeController.currentLevel == 15)
        {
            Application.LoadLevel("Level5");
        }
        else if (HomeController.currentLevel == 16)
        {
            Application.LoadLevel("Level6");
        }
        else if (HomeController.currentLevel == 18)
        {
            Application.LoadLevel("Level9");
        }
        else if (HomeController.currentLevel == 17)
        {
            Application.LoadLevel("Level10");
        }
        else
        {
            Application.LoadLevel("Level" + HomeController.currentLevel);

        }
        // The new scene's Start and setButtlesBottles read this stored value to choose the content
        // and counts.
        PlayerPrefs.SetInt("CurrentLevel", HomeController.currentLevel);
        dialogGameObject.SetActive(false);
        resetLevel();
    }

    IEnumerator startAnimation()
    {
        // Recoil: the gun tips 4.094 degrees on z, then after 0.08 s settles at an absolute
        // resting angle of -16.406.
        Gun.transform.eulerAngles = new Vector3(Gun.transform.eulerAngles.x, Gun.transform.eulerAngles.y, Gun.transform.eulerAngles.z - 4.094f);
        yield return new WaitForSeconds(0.08f);
        Gun.transform.eulerAngles = new Vector3(Gun.transform.eulerAngles.x, Gun.transform.eulerAngles.y, -16.406f);
    }
    /// <summary>
    /// Plays the break effect for the bottle in collideObject, scores 10 at once and removes the
    /// bottle after 1.1 s. The bottle is kept in a local, as a second hit within that time takes
    /// the collideObject field over.
    /// </summary>
    IEnumerator startBottleAnimation()
    {
        GameObject collideObject = this.collideObject;

        // Child 0 of a bottle is its break particle effect, tinted to the bottle's material
        // colour.
        collideObject.transform.GetChild(0).gameObject.SetActive(true);
        collideObject.transform.GetChild(0).gameObject.GetComponent<ParticleSystem>().startColor = collideObject.GetComponent<MeshRenderer>().material.color;
        playMusic();
        // Animated bottles stop moving once hit.
        if (collideObject.GetComponent<Animator>() != null)
        {
            collideObject.GetComponent<Animator>().enabled = false;
        }

        score = score + 10;
        scoreText1.text = score.ToString("00");
        // Marks the final bottle, or the hit that leaves no bottle standing while earlier breaks still
        // run, before the delay so that neither running out of shots nor running out of time ends
        // the round in the meantime.
        if (bottleCount == 1 || Array.TrueForAll(bottlesObject, bottle => !bottle.GetComponent<MeshCollider>().enabled)) { lastBottle = true; }
        // Scaled time, so the break waits while the game is paused.
        yield return new WaitForSeconds(1.1f);
        // With bottleCount at 1, this makes it 0, and the round ends below as "complete".
        bottleCount--;
        NoOfBottlesText.text = bottleCount.ToString("00");
        if (bottleCount == 0 && dialogGameObject.active == false)
        {
            str = "complete";
            showDialog();
            flag = 0;
        }
        // The bottle is only deactivated, not destroyed, so resetLevel can bring it back.
        collideObject.transform.GetChild(0).gameObject.SetActive(false);
        collideObject.SetActive(false);

    }
    public void showDialog()
    {
        // Cleared here so that the next round's bullet and timer checks work again.
        lastBottle = false;
        dialogGameObject.SetActive(true);
        pauseButton.gameObject.SetActive(false);
        // The dialog's parts are found by fixed paths under DialogPanel/Frame.
        Text scoreText = dialogGameObject.transform.Find("DialogPanel/Frame/Image1/ScoreText").GetComponent<Text>();
        Text tScoreText = dialogGameObject.transform.Find("DialogPanel/Frame/Image1/TotalScoreText").GetComponent<Text>();
        Text msgtext = dialogGameObject.transform.Find("DialogPanel/Frame/Image1/videoMsgText").GetComponent<Text>();
        scoreText.text = "Score: " + score.ToString("00");
        Button nextButton = dialogGameObject.transform.Find("DialogPanel/Frame/NextLevelButton").GetComponent<Button>();
        Button homeButton = dialogGameObject.transform.Find("DialogPanel/Frame/HomeButton").GetComponent<Button>();
        Image lable = dialogGameObject.transform.Find("DialogPanel/Frame/Lable").GetComponent<Image>();

        if (str == "complete")
        {

            // A win adds this round's score to the stored "TotleScore", which defaults to 0.
            PlayerPrefs.SetInt("TotleScore", PlayerPrefs.GetInt("TotleScore") + score);
            nextButton.gameObject.GetComponent<Image>().sprite = SceneController.Instance.buttonsSprites[4];
            // Level 20 is the last one. It gets the finished label, no next button and a centred
            // home button, and the stored level returns to 1.
            if (HomeController.currentLevel == 20)
            {
                lable.sprite = SceneController.Instance.buttonsSprites[7];
                nextButton.gameObject.SetActive(false);
                PlayerPrefs.SetInt("CurrentLevel", 1);
                homeButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 37, 0);
            }
            else
            {
                lable.sprite = SceneController.Instance.buttonsSprites[1];
                nextButton.gameObject.SetActive(true);
                homeButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(-51.50002f, 36.6f, 0);
            }
            // Unlocks the following level. With CurrentLevel 5, "Level6Lock" becomes 0.
            PlayerPrefs.SetInt("Level" + (PlayerPrefs.GetInt("CurrentLevel", 1) + 1) + "Lock", 0);
            // A rewarded video is requested now, so it can be offered if a later round runs out of
            // bullets.
            GoogleMobileAdsScript.Instance.RequestRewardBasedVideo();
            homeButton.gameObject.GetComponent<Image>().sprite = SceneController.Instance.buttonsSprites[8];
            homeButton.GetComponent<RectTransform>().sizeDelta = new Vector2(99, 99);
            msgtext.gameObject.SetActive(false);
            scoreText.gameObject.SetActive(true);
            tScoreText.gameObject.SetActive(true);


        }
        else
        {
            // Out of bullets with a video loaded, the home button shows the video sprite and a
            // message takes the place of the scores.
            if (str == "BulletsFail")
            {
                homeButton.gameObject.GetComponent<Image>().sprite = SceneController.Instance.buttonsSprites[6];
                scoreText.gameObject.SetActive(false);
                tScoreText.gameObject.SetActive(false);
                msgtext.gameObject.SetActive(true);
                homeButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(-51.50002f, 47.6f, 0);
                homeButton.GetComponent<RectTransform>().sizeDelta = new Vector2(80, 80);
            }
            else
            {
                homeButton.gameObject.GetComponent<Image>().sprite = SceneController.Instance.buttonsSprites[8];
                scoreText.gameObject.SetActive(true);
                tScoreText.gameObject.SetActive(true);
                msgtext.gameObject.SetActive(false);
                homeButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(-51.50002f, 36.6f, 0);
                homeButton.GetComponent<RectTransform>().sizeDelta = new Vector2(99, 99);
            }
            // On any loss the next button gets sprite 0 and the label sprite 2; nextButtonClick
            // then restarts the level, because str isn't "complete".
            nextButton.gameObject.GetComponent<Image>().sprite = SceneController.Instance.buttonsSprites[0];
            lable.sprite = SceneController.Instance.buttonsSprites[2];
        }
        tScoreText.text = "TotalScore: " + PlayerPrefs.GetInt("TotleScore", 0).ToString("00");
        // The dialog is shared across rounds and levels, so earlier handlers are cleared and one tap
        // runs only this round's homeButtonClick.
        homeButton.onClick.RemoveAllListeners();
        homeButton.onClick.AddListener(homeButtonClick);
        nextButton.onClick.RemoveAllListeners();
        nextButton.onClick.AddListener(nextButtonClick);
    }
    /// <summary>
    /// For "BulletsFail" this button plays the rewarded video instead of going home; otherwise it
    /// loads the home scene and resets this round.
    /// </summary>
    void homeButtonClick()
    {
        if (str == "BulletsFail")
        {
            GoogleMobileAdsScript.Instance.ShowRewardBasedVideo();
        }
        else
        {
            StartCoroutine(BackToHome());
            resetLevel();
        }
        dialogGameObject.SetActive(false);
        pauseButton.gameObject.SetActive(true);
    }
    /// <summary>
    /// A win shows an interstitial and the loading canvas, and nextpage loads the next level after
    /// its delay. Any other result retries the level through resetLevel.
    /// </summary>
    public void nextButtonClick()
    {
        dialogGameObject.SetActive(false);
        pauseButton.gameObject.SetActive(true);
        if (str == "complete")
        {
            GoogleMobileAdsScript.Instance.ShowInterstitial();
            // While the loading canvas is active, Update's timer doesn't run.
            LoadingCanvas.SetActive(true);
            StartCoroutine(nextpage());
        }
        else
        {
            resetLevel();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (flag == 1)
        {
            // The timer runs only while bottles remain and no dialog or loading screen is shown,
            // and it goes on counting until it reaches -1. Starting from 0, it takes about one
            // more second before the branch below sees it below 0 and ends the round.
            if (timerTime > -1F && bottleCount != 0 && dialogGameObject.active == false && LoadingCanvas.active == false)
            {
                timerTime = timerTime - Time.deltaTime;
                if (timerTime > 0f)
                {
                    // The text is only updated while time is above 0, so it never shows a negative
                    // value.
                    timerText.text = Mathf.Round(timerTime).ToString("00");
                }
            }
            else if (timerTime < 0f && lastBottle == false)
            {
                timeComplete();
            }
        }
    }
    private void timeComplete()
    {
        // This guard prevents a second dialog from replacing one already shown.
        if (dialogGameObject.active == false)
        {
            str = "TimeFail";
            showDialog();
            flag = 0;
        }
    }
    IEnumerator BackToHome()
    {
       
        // Music and the shared top bar are stopped first; the destroys run in the same frame as
        // the scene index 0 load starts, and the coroutine then waits for the load.
        backgroundAudio.Stop();
        TopGameObject.SetActive(false);
        async = Application.LoadLevelAsync(0);
        Destroy(TopGameObject);
        Destroy(LoadingCanvas);
        Destroy(dialogGameObject);
        yield return async;
    }
    void resetLevel()
    {
        // Camera poses are indexed by level minus 1, so level 1 uses entry 0.
        fpsCamera.transform.localPosition = RotateCam1.camPositions[HomeController.currentLevel - 1];
        fpsCamera.transform.rotation = RotateCam1.camRotations[HomeController.currentLevel - 1];
        // Restores bullets, bottles and time to the level's starting values before the texts are
        // refreshed.
        setButtlesBottles();
        score = 0;
        scoreText1.text = score.ToString("00");
        NoOfBulletsText.text = noOfBullets.ToString("00");
        NoOfBottlesText.text = bottleCount.ToString("00");
        // Every bottle is reactivated with its renderer, collider and any Animator, undoing the
        // hit and break steps.
        foreach (GameObject bottle in bottlesObject)
        {
            bottle.SetActive(true);
            bottle.GetComponent<MeshRenderer>().enabled = true;
            bottle.GetComponent<MeshCollider>().enabled = true;
            if (bottle.GetComponent<Animator>() != null)
            {
                bottle.GetComponent<Animator>().enabled = true;
            }
        }
        // Restarts Update's timer for the new round.
        flag = 1;
    }
    /// <summary>
    /// Sets the starting bullets, bottles and seconds from the active scene name and the stored
    /// level. For example, scene "Level3" with level 13 gives 20 bullets, 15 bottles and 35 s.
    /// Scenes not listed here leave the previous values unchanged.
    /// </summary>
    public void setButtlesBottles()
    {
        if (SceneManager.GetActiveScene().name == "Level1")
        {
            if (PlayerPrefs.GetInt("CurrentLevel", 1) == 11)
            {
                noOfBullets = 15;
                bottleCount = 14;
                timerTime = 30f;
            }
            else
            {
                noOfBullets = 7;
                bottleCount = 4;
                timerTime = 15f;
            }
        }
        else if (SceneManager.GetActiveScene().name == "Level6")
        {
            if (PlayerPrefs.GetInt("CurrentLevel", 1) == 16)
            {
                noOfBullets = 18;
                bottleCount = 14;
                timerTime = 35f;
            }
            else
            {
                noOfBullets = 10;
                bottleCount = 8;
                timerTime = 25f;
            }
        }
        else if (SceneManager.GetActiveScene().name == "Level3")
        {
            if (PlayerPrefs.GetInt("CurrentLevel", 1) == 2)
            {
                noOfBullets = 10;
                bottleCount = 7;
                timerTime = 18f;
            }
            else if (PlayerPrefs.GetInt("CurrentLevel", 1) == 12)
            {
                noOfBullets = 8;
                bottleCount = 6;
                timerTime = 20f;
            }
            else if (PlayerPrefs.GetInt("CurrentLevel", 1) == 13)
            {
                noOfBullets = 20;
                bottleCount = 15;
                timerTime = 35f;
            }
            else
            {
                noOfBullets = 8;
                bottleCount = 5;
                timerTime = 15f;
            }
        }
        else if (SceneManager.GetActiveScene().name == "Level4")
        {
            if (PlayerPrefs.GetInt("CurrentLevel", 1) == 19)
            {
                noOfBullets = 20;
                bottleCount = 14;
                timerTime = 60f;
            }
            else if (PlayerPrefs.GetInt("CurrentLevel", 1) == 8)
            {
                noOfBullets = 18;
                bottleCount = 10;
                timerTime = 35f;
            }
            else if (PlayerPrefs.GetInt("CurrentLevel", 1) == 20)
            {
                noOfBullets = 18;
                bottleCount = 13;
                timerTime = 45f;
            }
            else
            {
                noOfBullets = 10;
                bottleCount = 7;
                timerTime = 28f;
            }
        }
        else if (SceneManager.GetActiveScene().name == "Level5")
        {
            if (PlayerPrefs.GetInt("CurrentLevel", 1) == 15)
            {
                noOfBullets = 18;
                bottleCount = 8;
                timerTime = 50f;
            }
            else
            {
                noOfBullets = 8;
                bottleCount = 4;
                timerTime = 25f;
            }
        }
        else if (SceneManager.GetActiveScene().name == "Level7")
        {
            noOfBullets = 10;
            bottleCount = 8;
            timerTime = 25f;
        }
        else if (SceneManager.GetActiveScene().name == "Level9")
        {
            if (PlayerPrefs.GetInt("CurrentLevel", 1) == 18)
            {
                noOfBullets = 25;
                bottleCount = 12;
                timerTime = 55f;
            }
            else
            {
                noOfBullets = 12;
                bottleCount = 8;
                timerTime = 25f;
            }
        }
        else if (SceneManager.GetActiveScene().name == "Level10")
        {
            if (PlayerPrefs.GetInt("CurrentLevel", 1) == 17)
            {
                noOfBullets = 11;
                bottleCount = 10;
                timerTime = 22f;
            }
            else
            {
                noOfBullets = 8;
                bottleCount = 6;
                timerTime = 20f;
            }
        }
        else if (SceneManager.GetActiveScene().name == "Level14")
        {
            noOfBullets = 6;
            bottleCount = 6;
            timerTime = 20f;
        }
        // The objective texts are only filled while the panel is active; GameObject.Find could not
        // reach them otherwise.
        if (ObjectivePanel.active)
        {
            GameObject.Find("BottlesText").GetComponent<Text>().text = "Bottles : " + bottleCount;
            GameObject.Find("BulletsText").GetComponent<Text>().text = "Bullets : " + noOfBullets;
            GameObject.Find("TimeText").GetComponent<Text>().text = "Time : " + timerTime;
        }
        NoOfBulletsText.text = noOfBullets.ToString("00");
        NoOfBottlesText.text = bottleCount.ToString("00");
    }
    public void playMusic()
    {
        // The break sound plays only when "Sound" is 1, which is also its default.
        if (PlayerPrefs.GetInt("Sound", 1) == 1)
        {
            bottleAudio.Play();
        }
    }
}
