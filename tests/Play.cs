using System;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the example's own scenes and commands, as a player at the console would.
static class Play
{
    public static StringWriter Output;

    public static void Start(string scene, params string[] commands)
    {
        Output = new StringWriter();
        Console.SetOut(Output);
        Example.Start(scene);
        Run(commands);
    }

    public static void Run(params string[] commands) => Array.ForEach(commands, Example.Run);

    public static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
    public static string Text(string name) => Find<TextMeshProUGUI>(name).text;
    public static StatManager Stat => Find<StatManager>("Manager");
    public static AudioSource Song(string name) => Array.Find(AudioManager.instance.sounds, s => s.name == name).source;

    public static void Aim(Vector3 world) =>
        Run(string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", world.x * 100 + 960, world.y * 100 + 540));

    // A day on which only the fish that a test spawns come.
    public static StatManager Quiet()
    {
        Start("SampleScene", "wait 0.5");
        Find<FishSpawner>("Spawner").fishSpawningActive = false;
        return Stat;
    }

    // A fish from the spawner's table, counted as FishSpawner.SpawnFish counts it.
    public static Fish Spawn(int index)
    {
        var spawner = Find<FishSpawner>("Spawner");
        spawner.spawnedFishCount++;
        var fish = UnityEngine.Object.Instantiate(spawner.table1[index]).GetComponent<Fish>();
        Run("wait 0.02");
        return fish;
    }

    // Shoots every fish that has started until done() holds, so that none gets away.
    public static void Hunt(Func<bool> done)
    {
        for (int i = 0; i < 120 && !done(); i++)
        {
            Run("wait 0.25");
            foreach (var fish in UnityEngine.Object.FindObjectsOfType<Fish>())
            {
                if (fish.statManager != null)
                {
                    fish.Damage(true, 1000);
                }
            }
        }
        Assert.True(done());
    }

    // Plays the first day to the shop, whose items are drawn a moment after it opens.
    public static ShopManager ToShop()
    {
        Start("SampleScene", "wait 0.1");
        Hunt(() => GameObject.Find("Shop") != null);
        Run("wait 0.1");
        return Find<ShopManager>("Shop");
    }

    public static ShopItemDisplay Item(int button) => Find<ShopItemDisplay>("Item" + button);
    public static string[] ItemNames() => new[] { Item(1), Item(2), Item(3) }.Select(i => i.upgradeName.text).ToArray();
}
