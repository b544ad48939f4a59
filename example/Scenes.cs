// The scenes and prefabs, built in code as scene loading would leave them: the plainest set that
// lets every part of the game run. Private [SerializeField] fields are set by reflection.
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// These are static, so every scene built in one run shares this mixer and these groups, and
    /// values set on the mixer survive scene loads.
    /// </summary>
    static readonly AudioMixer mixer = new AudioMixer { name = "Mixer" };
    /// <summary>
    /// The order matters: Common hands these out as the main, music and weapons groups.
    /// </summary>
    static readonly AudioMixerGroup[] groups = { new AudioMixerGroup { name = "Master" }, new AudioMixerGroup { name = "Music" }, new AudioMixerGroup { name = "Weapons" } };

    /// <summary>
    /// Each builder runs inside Engine.Load while Awake is held back, so no script wakes until the
    /// whole scene exists. Load then wakes every active behaviour.
    /// </summary>
    public static void Register()
    {
        Engine.scenes["MainMenu"] = MainMenu;
        Engine.scenes["Credits"] = Credits;
        Engine.scenes["SampleScene"] = SampleScene;
        Engine.scenes["Samples"] = Samples;
    }

    static void MainMenu()
    {
        Common();
        var menu = Obj("Manager").AddComponent<MenuManager>();
        var main = Obj("MainCanvas");
        var settings = Obj("SettingsCanvas");
        // This is deactivated before anything wakes, so the settings sliders stay asleep and
        // GameObject.Find cannot reach them until the canvas is active again.
        settings.SetActive(false);
        menu.canvasses = new[] { main, settings };
        menu.mainVolumeMixer = mixer;
        Button("Play", main, menu.PlayButton);
        // The lambdas capture the canvas objects built here, so each button switches to its own
        // canvas.
        Button("Settings", main, () => menu.SwitchMenu(settings));
        Button("Credits", main, menu.LoadCredits);
        Button("Quit", main, menu.QuitButton);
        Button("Back", settings, () => menu.SwitchMenu(main));
        // The order main, music, weapons pairs each slider with its own volume callback.
        menu.sliders = new[] { Slider("MainSlider", settings, menu.UpdateMainVolume), Slider("MusicSlider", settings, menu.UpdateMusicVolume), Slider("WeaponsSlider", settings, menu.UpdateWeaponsVolume) };
        Spawner(true, false, Fish("Fish", null, 1));
    }

    static void Credits()
    {
        Common();
        var manager = Obj("Manager");
        var scroll = manager.AddComponent<CreditScroll>();
        // The field is private, hence the reflection; 2f is boxed as a float.
        Set(scroll, "divider", 2f);
        // Local heights 2, 0 and -4 put the title above the art line and the closing text four
        // units below the manager.
        Text("Title", manager, "Credits", 2);
        Text("Art", manager, "Art, code and sound: the fish team", 0);
        scroll.bottomText = Text("BottomText", manager, "Thanks for playing!", -4).gameObject;
        Spawner(true, true, Fish("Fish", null, 1));
    }

    static void SampleScene()
    {
        Common();
        // The Manager comes first, so that StatManager.Start hides the Shop before its ShopManager
        // would start.
        var stat = Obj("Manager").AddComponent<StatManager>();
        Set(stat, "roundLength", 10);
        stat.spawnBossManual = true;

        // The coin and heart prefabs differ only in tag and in movePosition, which are 0.7 apart
        // on y.
        var coin = Drop("Coin", new Vector2(-8.5f, 4.7f));
        var heart = Drop("Heart", new Vector2(-8.5f, 4f));
        // With two entries, Spawner gives them the weights 4 and 1 in order. Fish carries coins
        // and two health; HeartFish carries a heart and one health.
        Spawner(false, false, Fish("Fish", coin, 2), Fish("HeartFish", heart, 1));
        stat.bloodParticles = Prefab("Blood");
        stat.bloodParticles.AddComponent<SpriteRenderer>();
        // The blood prefab carries its own Destroy component with a half-second waitTime.
        stat.bloodParticles.AddComponent<Destroy>().waitTime = 0.5f;
        stat.HealthBar = Prefab("HealthBar");
        // The fill Image sits on a child that is also named HealthBar, under the prefab root.
        Obj("HealthBar", stat.HealthBar).AddComponent<Image>();
        stat.emptyHeart = Prefab("EmptyHeart");
        stat.emptyHeart.AddComponent<Image>();
        // Likewise, the filled Heart is a child of EmptyHeart, with its own Image and Animator.
        var filled = Obj("Heart", stat.emptyHeart);
        filled.AddComponent<Image>();
        filled.AddComponent<Animator>();

        var boss = Prefab("Crab");
        // This position stays in the prefab, so the one-argument Instantiate, which copies the
        // original's position, places a clone at (0, -2).
        boss.transform.position = new Vector3(0, -2);
        boss.AddComponent<SpriteRenderer>();
        boss.AddComponent<Boss>().maxHealth = 5;
        boss.AddComponent<Crab>();
        var shell = Obj("Shell", boss);
        // The tag and the 1.5 collider are on the Shell child, not on the Crab root that holds the
        // Boss script.
        shell.tag = "Boss";
        shell.AddComponent<CircleCollider2D>().radius = 1.5f;
        // These are a hundred references to the one prefab, so any index gives the same crab.
        stat.bosses = Enumerable.Repeat(boss, 100).ToArray();

        var pistol = Prefab("Pistol");
        pistol.AddComponent<SpriteRenderer>();
        pistol.AddComponent<Animator>();
        var gun = pistol.AddComponent<GunInstance>();
        gun.gunName = "Pistol";
        gun.baseMaxAmmo = 8;
        gun.baseDamage = 1;
        gun.baseShotDelay = 0.25f;
        gun.baseSpread = 0.3f;
        gun.baseReloadSpeed = 1.2f;
        gun.crossHair = new Sprite { name = "PistolCrossHair" };
        gun.distanceFromMouse = new Vector2(0.6f, -0.3f);
        // The arguments are, in order: name, description, type, effect, quantity, base cost,
        // purchase multiplier and most purchases. For example, Quick Trigger has effect
        // shootSpeed, quantity 0.9, cost 15, multiplier 0.3 and a limit of 5.
        gun.gunCommonShopItems = new[]
        {
            Upgrade("Quick Trigger", "Shoots a tenth faster", "gun", "shootSpeed", 0.9f, 15, 0.3f, 5),
            Upgrade("Fast Hands", "Reloads faster", "gun", "reloadSpeed", 0.85f, 20, 0.3f, 5),
            Upgrade("Hollow Points", "Half again the damage", "gun", "damage", 1.5f, 25, 0.4f, 3),
            Upgrade("Extended Mag", "Two more rounds", "gun", "maxAmmo", 2, 20, 0.3f, 4)
        };
        // There is a single rare item, and it can be bought once.
        gun.gunRareShopItems = new[] { Upgrade("Golden Pistol", "A pistol fit for a king", "gunRare", "golden", 1, 50, 0.5f, 1) };

        var gunSystems = Obj("Gun").AddComponent<GunSystems>();
        // This collider and the one on its Pickup child never touch each other, because the engine
        // skips pairs where one object lies under the other.
        gunSystems.gameObject.AddComponent<CircleCollider2D>();
        gunSystems.gunList = new[] { pistol };
        gunSystems.crossHair = Obj("CrossHair", gunSystems.gameObject);
        gunSystems.crossHair.AddComponent<SpriteRenderer>();
        Obj("Pickup", gunSystems.gameObject).AddComponent<CircleCollider2D>();
        gunSystems.reloadBar = Obj("ReloadBar");
        // The reload bar's Image goes into the field named slider, and the bar starts inactive.
        gunSystems.slider = gunSystems.reloadBar.AddComponent<Image>();
        gunSystems.reloadBar.SetActive(false);

        stat.HUD = Obj("HUD");
        // RoundText and AmmoTextHUD exist only in the hierarchy; no field set here holds them.
        Text("RoundText", stat.HUD);
        Text("AmmoTextHUD", stat.HUD);
        stat.coinTextHUD = Text("CoinTextHUD", stat.HUD, "0");
        stat.coinAnimatorHUD = stat.coinTextHUD.gameObject.AddComponent<Animator>();
        Obj("HeartGrid", stat.HUD);
        Obj("HealthBars");

        stat.Shop = Obj("Shop");
        var shop = stat.Shop.AddComponent<ShopManager>();
        gunSystems.shopManager = shop;
        shop.speech = Text("Speech", stat.Shop);
        // This is a private array, so it is set by reflection like the other private fields.
        Set(shop, "thingsToSayBefore", new[] { "Welcome back, diver!", "Fresh stock today.", "Coins first, questions later." });
        shop.rarePercent = 25;
        shop.commonShopItemsSO = new[] { Upgrade("Extra Heart", "One more heart to fill", "health", "health", 1, 30, 0.5f, 5) };
        // The blank item has a null type, so Upgrade gives it an empty gunName, along with zero
        // cost and a zero limit.
        Set(shop, "blankItemSO", Upgrade("Sold Out", "Nothing left", null, "blank", 0, 0, 0, 0));
        stat.coinTextShop = Text("CoinTextShop", stat.Shop, "0");
        stat.coinAnimatorShop = stat.coinTextShop.gameObject.AddComponent<Animator>();
        shop.buttons = new GameObject[3];
        for (int i = 0; i < shop.buttons.Length; i++)
        {
            // Each pass takes its own copy because the lambda would otherwise capture i itself.
            // The loop ends with i at 3, so all three buttons would then call
            // OnItemButtonClick(3).
            var index = i;
            // The buttons are named Item1 to Item3, and each gets the display script and the five
            // children below.
            var item = shop.buttons[i] = Button("Item" + (i + 1), stat.Shop, () => shop.OnItemButtonClick(index));
            item.AddComponent<ShopItemDisplay>();
            Obj("UpgradeImage", item).AddComponent<Image>();
            Obj("TopRightImage", item).AddComponent<Image>();
            Text("Name", item);
            Text("Description", item);
            Text("Cost", item);
        }
        Button("Reroll", stat.Shop, shop.RerollShopItems);
        Button("Continue", stat.Shop, stat.ExitShopMenu);
        // The shop is built while Awake is held back, so the inactive shop's scripts stay asleep
        // until it is shown.
        stat.Shop.SetActive(false);

        stat.GameOverMenu = Obj("GameOverMenu");
        Text("ScoreText", stat.GameOverMenu);
        Text("DayText", stat.GameOverMenu);
        // Both menus have a button named Menu. GameObject.Find returns the first active one in
        // creation order, so "press Menu" reaches whichever menu is open, or GameOverMenu's if
        // both are.
        Button("Menu", stat.GameOverMenu, stat.MainMenu);
        stat.GameOverMenu.SetActive(false);

        stat.EscapeMenu = Obj("EscapeMenu");
        stat.roundTextPause = Text("PauseRoundText", stat.EscapeMenu);
        stat.scoreTextPause = Text("PauseScoreText", stat.EscapeMenu);
        Button("Resume", stat.EscapeMenu, stat.PauseMenu);
        Button("Menu", stat.EscapeMenu, stat.MainMenu);
        stat.EscapeMenu.SetActive(false);

        stat.DebugMenu = Obj("DebugMenu");
        stat.DebugMenu.AddComponent<DebugMenu>().FPS = Text("FPS", stat.DebugMenu);
        stat.DebugMenu.SetActive(false);
    }

    // The TextMeshPro sample scripts, which no game scene uses.
    static void Samples()
    {
        // Common is not called here, so this scene has no AudioManager and no FishDeleter edges.
        var sample = Obj("DropdownSample").AddComponent<DropdownSample>();
        Set(sample, "text", Text("Label", sample.gameObject));
        Set(sample, "dropdownWithoutPlaceholder", Obj("Dropdown").AddComponent<TMP_Dropdown>());
        var placeholder = Obj("DropdownPlaceholder").AddComponent<TMP_Dropdown>();
        // Only the placeholder dropdown starts at -1; the other keeps 0.
        placeholder.value = -1;
        Set(sample, "dropdownWithPlaceholder", placeholder);
        Button("Submit", sample.gameObject, sample.OnButtonClick);
        // Typing into Digits or Phone runs each character through these validators.
        Obj("Digits").AddComponent<TMP_InputField>().inputValidator = ScriptableObject.CreateInstance<TMP_DigitValidator>();
        Obj("Phone").AddComponent<TMP_InputField>().inputValidator = ScriptableObject.CreateInstance<TMP_PhoneNumberValidator>();
    }

    // What MainMenu, Credits and SampleScene share: the AudioManager and the FishDeleter edges.
    static void Common()
    {
        var audio = Obj("AudioManager").AddComponent<AudioManager>();
        (audio.mainGroup, audio.musicGroup, audio.weaponsGroup) = (groups[0], groups[1], groups[2]);
        // There are nine sounds. Only PistolShoot has type Weapons, the rest are Music, and only
        // MenuMusic1 loops. Each clip is named after its sound.
        audio.sounds = new[] { "MenuMusic1", "Day1Song", "Day2Song", "Day3Song", "Day4Song", "Day5Song", "Day6Song", "Day7Song", "PistolShoot" }
            .Select(n => new Sound { name = n, type = n == "PistolShoot" ? "Weapons" : "Music", clip = new AudioClip { name = n }, volume = 1, pitch = 1, loop = n == "MenuMusic1" })
            .ToArray();
        // Circles so large that their inner edges, at x = -10.6 and 10.6, stand nearly straight.
        foreach (var x in new[] { -110.6f, 110.6f })
        {
            // With a fish collider's default radius of 0.5, contact starts once a centre passes x
            // = -10.1 or 10.1. At x = -10.2 the gap is 100.4, which is under 100.5.
            var edge = Obj("FishDeleter", null, x);
            edge.tag = "FishDeleter";
            edge.AddComponent<CircleCollider2D>().radius = 100;
        }
    }

    static void Spawner(bool menu, bool credits, params GameObject[] table)
    {
        var spawner = Obj("Spawner").AddComponent<FishSpawner>();
        spawner.menu = menu;
        spawner.credits = credits;
        spawner.table1 = table;
        // A single fish gets weight 1, and two fish get 4 and 1 in table order.
        spawner.weight1 = table.Length == 1 ? new[] { 1 } : new[] { 4, 1 };
    }

    /// <summary>
    /// The fish's name is also its type. Its collider keeps the default radius of 0.5.
    /// </summary>
    static GameObject Fish(string name, GameObject drop, int health)
    {
        var prefab = Prefab(name);
        prefab.tag = "Fish";
        prefab.AddComponent<SpriteRenderer>();
        prefab.AddComponent<CircleCollider2D>();
        var fish = prefab.AddComponent<Fish>();
        fish.type = name;
        fish.drop = drop;
        fish.baseMaxHealth = health;
        fish.xpValue = 10;
        fish.coinValue = 1;
        fish.maxDropCount = 3;
        fish.healthBarHeight = 0.8f;
        Set(fish, "minMaxSpeed", new Vector2(2, 3));
        Set(fish, "minMaxScale", new Vector2(0.8f, 1.2f));
        return prefab;
    }

    static GameObject Drop(string tag, Vector2 movePosition)
    {
        var prefab = Prefab(tag);
        prefab.tag = tag;
        prefab.AddComponent<SpriteRenderer>();
        prefab.AddComponent<Rigidbody2D>();
        prefab.AddComponent<Animator>();
        var collider = prefab.AddComponent<CircleCollider2D>();
        collider.radius = 0.3f;
        // The collider starts disabled, so a drop triggers nothing until a script enables it. Its
        // Rigidbody2D falls under gravity only once a clone is active.
        collider.enabled = false;
        var drops = prefab.AddComponent<Drops>();
        Set(drops, "movePosition", movePosition);
        Set(drops, "sizePotential", new Vector2(0.8f, 1));
        return prefab;
    }

    static ShopItemsSO Upgrade(string name, string description, string type, string effect, float quantity, int cost, float multiplier, int max)
    {
        var item = ScriptableObject.CreateInstance<ShopItemsSO>();
        // The name becomes both the asset's name and its upgradeName, and the sprite below is
        // named after it too.
        item.name = item.upgradeName = name;
        // Only gun and gunRare items are tied to the Pistol; other types get an empty gunName.
        item.gunName = type == "gun" || type == "gunRare" ? "Pistol" : "";
        item.description = description;
        item.type = type;
        item.effect = effect;
        item.quantity = quantity;
        item.baseCost = cost;
        item.purchaseMultiplier = multiplier;
        item.maxPurchaseable = max;
        item.mainImage = new Sprite { name = name };
        return item;
    }

    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        var o = new GameObject(name);
        // A null parent makes a root. SetParent keeps the world position, and the next line then
        // places x and y relative to the parent.
        o.transform.SetParent(parent?.transform);
        o.transform.localPosition = new Vector3(x, y);
        return o;
    }

    // Prefabs are built inactive, so they never wake and are never found.
    static GameObject Prefab(string name)
    {
        var o = Obj(name);
        o.SetActive(false);
        return o;
    }

    static TextMeshProUGUI Text(string name, GameObject parent, string text = "", float y = 0)
    {
        // The y position is local to the parent.
        var label = Obj(name, parent, 0, y).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    static GameObject Button(string name, GameObject parent, UnityAction onClick)
    {
        var button = Obj(name, parent);
        // Returns the GameObject rather than the Button, so callers can hang children on it.
        button.AddComponent<Button>().onClick.AddListener(onClick);
        return button;
    }

    static GameObject Slider(string name, GameObject parent, UnityAction<float> onValueChanged)
    {
        var slider = Obj(name, parent);
        slider.AddComponent<Slider>().onValueChanged.AddListener(onValueChanged);
        return slider;
    }

    /// <summary>
    /// A misspelled name, a public field or a private field of a base class makes GetField return
    /// null, and SetValue is then called on null and throws.
    /// </summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}
