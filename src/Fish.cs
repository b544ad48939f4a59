/*
 * Controls one swimming fish from spawn to death. Start sizes it and places it at a random height
 * on the right edge, or, half the time, mirrored on the left. Outside the menu, its speed and
 * health scale with the StatManager's day, week and round. Gun damage lowers health and can create
 * a health bar that follows the fish. Die runs once: it charges the player a life for escapes,
 * spawns drops and XP for kills, and lowers the FishSpawner's live count.
 */
using UnityEngine;
using TMPro;

public class Fish : MonoBehaviour
{
    public FishSpawner fishSpawner;
    public StatManager statManager;

    public GameObject drop;
    public GameObject healthBar;
    public GameObject healthBarInstance;

    public GameObject healthBarFill;

    [SerializeField] private Vector2 minMaxSpeed;
    [SerializeField] private Vector2 minMaxScale;

    public string type;

    public int coinValue;
    public int baseMaxHealth;
    public int xpValue;
    public int maxDropCount;
    public float extraHealthMultiplier;
    public float healthBarHeight;

    public float maxHealth;
    public float health;

    private float speed;
    private float scale;

    private int dropCount;

    void Start()
    {
        GetComponent<SpriteRenderer>().sortingOrder = Random.Range(0, 4);

        fishSpawner = GameObject.Find("Spawner").GetComponent<FishSpawner>();

        if (!fishSpawner.menu)
        {
            statManager = GameObject.Find("Manager").GetComponent<StatManager>();
            healthBar = statManager.HealthBar;

            // With week 0 the multiplier is day/8 + 1, so on day 4 fish swim 1.5 times their
            // rolled speed.
            speed = Random.Range(minMaxSpeed.x, minMaxSpeed.y) * ((statManager.day * (statManager.week / 4 + 1)) / 8f + 1);

            scale = Random.Range(minMaxScale.x, minMaxScale.y);

            // With week 0 the multiplier is 1, which leaves maxHealth at baseMaxHealth; the int
            // cast drops any fraction of the scaled value.
            maxHealth = (int)(baseMaxHealth * ((statManager.round * (statManager.week / 6)) / 12f + 1));

            health = maxHealth;
        }
        else
        {
            speed = Random.Range(minMaxSpeed.x, minMaxSpeed.y) * 1.0833333f;
            scale = Random.Range(minMaxScale.x, minMaxScale.y);
        }
        transform.localScale = new Vector2(scale, scale);
        transform.position = new Vector2(9.7f, Random.Range(-4f, 3.8f));

        if (fishSpawner.credits)
        {
            transform.position = new Vector2(9.7f, Random.Range(-15f, 3.2f));
        }

        // The int overload excludes 3, so this is a 1-in-2 roll that mirrors the sprite, reverses
        // speed and moves the spawn to x = -9.7.
        if (Random.Range(1, 3) == 1)
        {
            transform.localScale = new Vector2(transform.localScale.x * -1, transform.localScale.y);
            speed *= -1;
            transform.position = new Vector2(transform.position.x * -1, transform.position.y);
        }
    }


    private void Update()
    {
        // A positive speed swims left, and the mirrored fish carry a negative speed and swim
        // right.
        transform.Translate(Vector3.left * Time.deltaTime * speed);

        if (fishSpawner.credits)
        {
            transform.Translate(Vector3.up * Time.deltaTime / 2.5f);
        }

        if (healthBarInstance != null)
        {
            // The bar is moved every frame so it sits healthBarHeight above the fish.
            healthBarInstance.transform.position = new Vector2(transform.position.x, transform.position.y + healthBarHeight);
        }

    }

    private void FixedUpdate()
    {
        if (healthBarInstance != null)
        {
            // Eases the bar toward health/maxHealth, closing a third of the gap each physics
            // step.
            healthBarFill.GetComponent<UnityEngine.UI.Image>().fillAmount = ((healthBarFill.GetComponent<UnityEngine.UI.Image>().fillAmount - (health/maxHealth))/1.5f) + (health/maxHealth);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("FishDeleter"))
        {
            Die(false);
        }
    }

    public void Damage(bool shot, float amount)
    {
        if (shot)
        {
            Instantiate(statManager.bloodParticles, transform.position, transform.rotation);

            gameObject.GetComponent<SpriteRenderer>().color = new Color(0.6f, 0.6f, 0.6f);
            Invoke("ColourBright", 0.07f);
        }

        // Only a first hit from full health that leaves the fish alive creates a bar, so a one-hit
        // kill never gets one.
        if (health == maxHealth && health - amount > 0)
        {
            healthBarInstance = Instantiate(healthBar);
            healthBarInstance.transform.SetParent(GameObject.Find("HealthBars").transform);
            healthBarInstance.transform.localScale = new Vector3(1, 1, 1);
            healthBarFill = healthBarInstance.transform.Find("HealthBar").gameObject;
        }

        health -= amount;

        if (health <= 0)
        {
            Die(shot);
        }
    }

    public void Die(bool shot)
    {
        // A fish dies once: disabling it turns away later hits and deleters until it is destroyed
        // at the end of the frame.
        if (!enabled)
        {
            return;
        }
        enabled = false;

        if (!fishSpawner.menu)
        {
            // A death that is not a shot, such as touching a FishDeleter, costs the player one
            // health unless the fish is a HeartFish.
            if (shot == false && type != "HeartFish")
            {
                statManager.ChangeHealth(-1);
            }

            if (drop != null)
            {
                if (shot == true)
                {
                    // The int overload rolls 1 through maxDropCount, so a maxDropCount of 3 gives
                    // 1, 2 or 3 drops.
                    dropCount = Random.Range(1, maxDropCount + 1);

                    for (int i = 0; i < dropCount; i++)
                    {
                        Instantiate(drop, transform.position, transform.rotation);
                    }

                    // XP is granted only inside the drop branch, so a shot fish with no drop
                    // prefab gives no score.
                    statManager.ChangeScore(xpValue);
                }
            }

            if (healthBarInstance != null)
            {
                Destroy(healthBarInstance);
            }
        }

        // Decremented for every death, in the menu too, which balances the increment the spawner
        // makes when it instantiates a fish.
        fishSpawner.spawnedFishCount--;
        Destroy(gameObject);
    }

    private void ColourBright()
    {
        gameObject.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f);
    }
}
