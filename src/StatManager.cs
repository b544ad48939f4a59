/*
 * Drives the round loop and the player's stats. Each round sets the week and day, starts the
 * spawner and schedules RoundEnd. RoundEnd either spawns the week's boss or waits for the fish to
 * clear, and then opens the shop; leaving the shop starts the next round. The class also holds
 * coins, score and health with their HUD hearts, and handles pause, game over and the return to
 * the main menu.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using TMPro;

public class StatManager : MonoBehaviour
{
    [SerializeField] private int roundLength;

    public int coinCount = 0;

    public int healthCount = 3;
    public int maxHealthCount = 3;
    private int maxPossibleHealth = 8;

    public int round;
    public int score;

    public int week;
    public int day;

    public FishSpawner fishSpawner;
    public GunSystems gunSystems;
    public ShopManager shopManager;

    public UnityEvent roundOver;

    public AudioManager audioManager;

    public TextMeshProUGUI coinTextHUD;
    public TextMeshProUGUI coinTextShop;
    public TextMeshProUGUI roundText;
    public TextMeshProUGUI roundTextPause;
    public TextMeshProUGUI scoreTextPause;
    public Animator coinAnimatorHUD;
    public Animator coinAnimatorShop;
    public Animator heartAnimator;

    /// <summary>
    /// Each of the eight heart slots stores its container in [i, 0] and that container's first
    /// child, the filled heart, in [i, 1].
    /// </summary>
    public GameObject[,] hearts = new GameObject[8, 2];
    public GameObject emptyHeart;
    public GameObject Shop;
    public GameObject HUD;
    public GameObject HealthBar;
    public GameObject GameOverMenu;
    public GameObject DebugMenu;
    public GameObject bloodParticles;
    public GameObject EscapeMenu;
    public GameObject[] bosses;

    private string[] weekNames = { "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday", "Sunday" };

    private bool pauseMenu;
    private bool spawnBoss;
    public bool spawnBossManual;
    
    void Awake()
    {
        Cursor.lockState = CursorLockMode.Confined;
        roundOver = new UnityEvent();
        roundText = GameObject.Find("RoundText").GetComponent<TextMeshProUGUI>();
        fishSpawner = GameObject.Find("Spawner").GetComponent<FishSpawner>();
        gunSystems = GameObject.Find("Gun").GetComponent<GunSystems>();
        shopManager = Shop.GetComponent<ShopManager>();
        audioManager = FindObjectOfType<AudioManager>();
        
        // Activating Shop here lets its ShopManager run Awake before Start hides the Shop again.
        Shop.SetActive(true);
    }

    private void Start()
    {
        Shop.SetActive(false);
        SetHealthStart();
        round = 0;
        // Passing zero draws the hearts for the starting health without playing the collect
        // animation.
        ChangeHealth(0);
        RoundStart();
    }

    /// <summary>
    /// SetParent keeps world scale by default, which can change the local scale, so each heart is
    /// reset to scale 1 after it is parented under HeartGrid.
    /// </summary>
    private void SetHealthStart()
    {
        for (int i = 0; i < maxPossibleHealth; i++)
        {
            var x = Instantiate(emptyHeart);
            x.transform.SetParent(GameObject.Find("HeartGrid").transform);
            hearts[i,0] = x;
            hearts[i,1] = x.transform.GetChild(0).gameObject;
            hearts[i, 0].transform.localScale = new Vector3(1f, 1f, 1f);
            hearts[i, 1].transform.localScale = new Vector3(1f, 1f, 1f);
        }
        healthCount = maxHealthCount;
    }

    public void ChangeMaxHealth(int extraHealth)
    {
        // The clamp to 1–8 matches the eight heart slots; for example, raising max health from 3
        // to 4 activates the container at hearts[3, 0].
        maxHealthCount = Mathf.Clamp(maxHealthCount + extraHealth, 1, maxPossibleHealth);
        hearts[maxHealthCount - 1, 0].SetActive(true);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F3))
        {
            DebugMenu.SetActive(!DebugMenu.activeSelf);
        }
        if (Input.GetKeyDown(KeyCode.Escape)) //Pauses the game by opening the pause menu
        {
            PauseMenu();
        }
    }

    void RoundStart()
    {
        gunSystems.ReloadAll(round);
        // The week advances before round is raised: round 0 starts week 1 on day 1, and round 7
        // starts week 2.
        if (round % 7 == 0)
        {
            week++;
            spawnBoss = true;
        }
        round++;
        // Day 0 is mapped to 7, so rounds 7 and 14 both fall on Sunday, weekNames[6].
        day = round % 7;

        if (day == 0)
        {
            day = 7;
        }

        gunSystems.gameObject.SetActive(true);
        gunSystems.gunActive = true;
        Cursor.visible = false;
        roundText.text = string.Format("Week {0}, {1}", week, weekNames[day - 1]);

        //start fish spawner
        fishSpawner.StartRound();
        // This timer is what ends the round; ChangeHealth cancels it on game over so the shop
        // never opens.
        Invoke("RoundEnd", roundLength);
        Invoke("ClearRoundText", 2);
        Invoke("MusicStart", 0.1f);
    }
    void MusicStart()
    {
        //Calls the music script to start the day number song
        FindObjectOfType<AudioManager>().PlaySound(string.Format("Day{0}Song", day));
    }
    void RoundEnd()
    {
        fishSpawner.fishSpawningActive = false;

        // On a boss day the round does not end here; BossDie calls RoundEnd again, and spawnBoss
        // is false by then, so the fish check runs.
        if (day == 7 && spawnBoss && spawnBossManual)
        {
            Invoke("SpawnBoss", 2f);
        }
        else if (fishSpawner.spawnedFishCount == 0)
        {
            roundOver.Invoke();
            roundText.text = string.Format("Week {0}, {1} Complete", week, weekNames[day - 1]);
            Invoke("ClearRoundText", 2);
            Invoke("OpenShopMenu", 3);
        }
        else
        {
            // The round polls once per second until every spawned fish is gone.
            Invoke("RoundEnd", 1f);
        }
    }

    void SpawnBoss()
    {
        // One boss is picked per week, so week 1 uses bosses[0] and bosses needs an entry for each
        // week that is reached.
        Instantiate(bosses[week-1]);
        spawnBoss = false;
    }

    void OpenShopMenu()
    {
        shopManager.OpenShop();
        gunSystems.gunActive = false;
        gunSystems.gameObject.SetActive(false);
        Cursor.visible = true;
        HUD.SetActive(false);
        Shop.SetActive(true);
    }

    public void ExitShopMenu() //handled by buttons
    {
        //exit shop menu
        Cursor.visible = false;
        HUD.SetActive(true);
        Shop.SetActive(false);
        gunSystems.ChangeGun(gunSystems.currentGunNum);
        //start new round
        RoundStart();
    }

    public void PauseMenu()
    {
        pauseMenu = !pauseMenu;
        // Time.timeScale 0 also stalls scaled Invoke timers such as RoundEnd until the game is
        // unpaused.
        if (pauseMenu && !GameOverMenu.activeSelf) //if pause and if not game over then open pause menu
        {
            scoreTextPause.text = string.Format("Score: {0}", score);
            roundTextPause.text = string.Format("Week {0}, {1}", week, weekNames[day - 1]);
            Cursor.visible = true;
            EscapeMenu.SetActive(true);
            Time.timeScale = 0f;
            gunSystems.gunActive = false;


        }
        else if (pauseMenu && GameOverMenu.activeSelf)
        {
            // While the game-over menu is open, the flag is reset so Escape never leaves the game
            // paused.
            pauseMenu = false;
        }
        else if (!pauseMenu)//unpause the game
        {
            EscapeMenu.SetActive(false);
            Time.timeScale = 1f;
            gunSystems.gunActive = true;
            // The cursor stays visible when unpausing inside the shop.
            if (!shopManager.gameObject.activeSelf)
            {
                Cursor.visible = false;
            }
        }
    }

    public void ChangeHealth(int x)
    {
        // Gains are capped at maxHealthCount, and damage comes in as a negative x.
        if (healthCount + x <= maxHealthCount)
        {
            healthCount += x;
        }
        else
        {
            healthCount = maxHealthCount;
        }

        for (int i = 0; i < maxPossibleHealth; i++)
        {

            //Animating the heart icons based on health count
            if (i > (maxHealthCount - 1))
                hearts[i, 0].SetActive(false);
            else
                hearts[i, 1].SetActive(true);


            // Filled hearts are shown for indexes below healthCount; for example, health 2 of 3
            // fills slots 0 and 1 and leaves slot 2 empty.
            if (i <= (healthCount - 1))
                hearts[i, 1].SetActive(true);
            else
                hearts[i, 1].SetActive(false);
        }

        if (x > 0)
        {
            // After a gain, the top filled heart plays the collect animation.
            hearts[healthCount - 1, 1].gameObject.GetComponent<Animator>().SetTrigger("CollectHeart");
        }
        if (healthCount <= 0)
        { 
            //game over
            FindObjectOfType<AudioManager>().StopSound(string.Format("Day{0}Song", day));
            GameOverMenu.SetActive(true);
            fishSpawner.fishSpawningActive = false;
            CancelInvoke("RoundEnd");
            gunSystems.gunActive = false;
            gunSystems.gameObject.SetActive(false);
            Cursor.visible = true;
            HUD.SetActive(false);
            GameOverMenu.transform.Find("ScoreText").gameObject.GetComponent<TextMeshProUGUI>().text = string.Format("Score: {0}", score);
            GameOverMenu.transform.Find("DayText").gameObject.GetComponent<TextMeshProUGUI>().text = string.Format("Week {0}, {1}", week, weekNames[day - 1]);
        }
    }

    public void ChangeCoin(int x)
    {
        // Spending also goes through here, so both coin labels stay in sync, and the animation
        // plays on whichever panel, Shop or HUD, is open.
        coinCount += x;
        coinTextHUD.text = coinCount.ToString();
        coinTextShop.text = coinCount.ToString();
        //update string in hub
        if (Shop.activeSelf)
        {
            coinAnimatorShop.SetTrigger("CollectCoin");
        } 
        else
        {
            coinAnimatorHUD.SetTrigger("CollectCoin");
        }
        
    }

    void ClearRoundText()
    {
        roundText.text = "";
    }

    public void MainMenu()
    {
        FindObjectOfType<AudioManager>().StopSound(string.Format("Day{0}Song", day));
        // timeScale is restored because a pause may have left it at 0, and the value carries over
        // into the loaded scene.
        Time.timeScale = 1f;
        SceneManager.LoadScene("MainMenu");
    }
    public void ChangeScore(int x)
    {
        score += x;
    }

    public void BossDie() {
        RoundEnd();
    }
}
