/*
 * Spawns fish on a timer that reschedules itself, choosing each fish by weighted random pick from
 * the current table. StartRound selects table1 and weight1, sums the weights and starts the loop,
 * at once in the menu or after two seconds in a game. Each SpawnFish call instantiates one fish
 * and schedules the next call. When fishSpawningActive is false, a call spawns nothing and
 * schedules nothing, so the loop stops.
 */
using System.Collections;
using UnityEngine;

public class FishSpawner : MonoBehaviour
{
    //timers
    public float roundSpeed = 10;

    //container classes
    public ArrayList[] tables;
    public ArrayList[] weights;

    public GameObject[] currentTable;
    public GameObject[] table1;
    public GameObject[] table2;

    public GameObject coin;

    public StatManager statManager;

    public int[] currentWeight;
    public int[] weight1;
    public int[] weight2;

    public int spawnedFishCount;

    private int tempWeight;
    private int totalWeight;
    private int totalSubtractableWeight;
    private int fishNumber;

    public bool fishPicked;
    public bool fishSpawningActive;
    public bool menu;
    public bool credits;

    private void Start()
    {
        if (menu)
        {
            StartRound();
        }
    }

    public void StartRound()
    {
        statManager = GameObject.Find("Manager").GetComponent<StatManager>();

        spawnedFishCount = 0;
        currentTable = table1;
        currentWeight = weight1;
        fishSpawningActive = true;
        fishPicked = false;

        totalWeight = 0;
        tempWeight = currentWeight.Length;

        // Sums every weight from the last index down, so weights 3 and 1 give totalWeight 4.
        while (tempWeight > 0)
        {
            totalWeight += currentWeight[tempWeight - 1];
            tempWeight -= 1;
        }

        if (menu)
        {
            SpawnFish();
        }
        else
        {
            Invoke("SpawnFish", 2);
        }
    }

    private void SpawnFish()
    {
        totalSubtractableWeight = totalWeight;
        fishPicked = false;
        fishNumber = 0;

        while (fishNumber != currentTable.Length && fishPicked == false)
        {
            // Each entry is tested against its share of the weight not yet passed, which makes the
            // overall odds proportional to weight. With weights 3 and 1, the first wins 3/4 of the
            // time; otherwise the second is tested at 1/1.
            if (Random.Range(0f, 1f) <= (float)currentWeight[fishNumber] / totalSubtractableWeight)
            {
                fishPicked = true;
                if (fishSpawningActive)
                {
                    spawnedFishCount += 1;

                    Instantiate(currentTable[fishNumber]);

                    if (menu)
                    {
                        // A fixed menu interval of about 1.05 s.
                        Invoke("SpawnFish", (6 * Mathf.Exp(-1.74f)));
                    }
                    else
                    {
                        // The delay shrinks with day and week: day 0, week 0 gives 8 s, and day 1
                        // gives about 5.87 s. The next call then jitters by up to 20 percent each
                        // way, so 8 s becomes 6.4 to 9.6 s.
                        float delay = (8 * Mathf.Exp(-0.31f * statManager.day) * (1 * Mathf.Exp(-0.18f * statManager.week)));

                        Invoke("SpawnFish", Random.Range(delay - delay / 5, delay + delay / 5));
                    }
                }
            }
            else
            {
                fishNumber += 1;

                totalSubtractableWeight -= currentWeight[fishNumber - 1];
            }
        }
    }
}
