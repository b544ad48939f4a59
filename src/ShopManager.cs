/*
 * Runs the between-round shop. It wraps the upgrade assets in ShopItems pools, one common and one
 * rare. On each open, purchase or reroll it draws items for the buttons from copies of those pools
 * and passes each choice to that button's ShopItemDisplay. A purchase reads the clicked display's
 * fields, charges coins through StatManager and applies the effect to owned guns or to max health.
 * Once an item reaches its purchase limit it leaves its pool for good.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class ShopManager : MonoBehaviour
{
    private StatManager statManager;
    private GunSystems gunSystems;

    //speech types
    [SerializeField] private string[] thingsToSayBefore;
    [SerializeField] private string[] thingsToSayAfter;

    //speech
    public TextMeshProUGUI speech;

    //shop upgrade scriptable objects
    public ShopItemsSO[] commonShopItemsSO;
    public ShopItemsSO[] rareShopItemsSO;

    //shop upgrades
    public ShopItems[] commonShopItems;
    public ShopItems[] rareShopItems;

    //temp lists
    private ShopItems[] commonShopItemsSubtract;
    private ShopItems[] rareShopItemsSubtract;

    //events for selecting
    public UnityEvent refreshShopItems;

    //shop display
    public GameObject[] buttons;
    public ShopItems[] shopItems;
    /// <summary>
    /// This is the chance out of 100 that a button tries the rare pool first: Random.Range(0, 100)
    /// yields 0 to 99, so a value of 25 passes on 0 to 24, a 25% chance.
    /// </summary>
    public int rarePercent;

    [SerializeField] private GunInstance[] gunInstances = new GunInstance[0];
    
    //button functions
    private ShopItems[] buttonIDs;
    /// <summary>
    /// This item is shown when both pools are empty; its null type matches none of the branches in
    /// UpgradeItem.
    /// </summary>
    private ShopItems blankItem;

    [SerializeField] private ShopItemsSO blankItemSO;

    /// <summary>
    /// areCommon records which pool each button's item came from, so a purchase removes it from the
    /// right array; both arrays have three slots, which cover buttons 0 to 2.
    /// </summary>
    private int[] index;
    private bool[] areCommon;
    void Awake()
    {
        statManager = GameObject.Find("Manager").GetComponent<StatManager>();
        gunSystems = GameObject.Find("Gun").GetComponent<GunSystems>();
        // buttonIDs holds the ShopItems chosen for each button during the latest draw.
        buttonIDs = new ShopItems[buttons.Length];

        commonShopItems = new ShopItems[0];
        rareShopItems = new ShopItems[0];

        index = new int[3];
        areCommon = new bool[3];

        blankItem = new ShopItems();
        blankItem.SetShopItems(blankItemSO.baseCost, blankItemSO.maxPurchaseable, blankItemSO, null);
    }

    private void Start()
    {
        AddItemsToShop();
    }

    public void OpenShop()
    {
        speech.text = thingsToSayBefore[UnityEngine.Random.Range(0, thingsToSayBefore.Length)];

        // Deferring the draw lets the caller finish first, so StatManager.OpenShopMenu activates
        // the Shop object before the buttons refresh.
        Invoke("ChangeShopItems", 0.0001f);
    }

    private void AddItemsToShop()
    {
        // Each loop starts at the current length, so a later call wraps only the assets that
        // AddUpgrades appended after the last call.
        for (int i = commonShopItems.Length; i < commonShopItemsSO.Length; i++)
        {
            Array.Resize(ref commonShopItems, commonShopItems.Length + 1);

            commonShopItems[i] = new ShopItems();
            commonShopItems[i].SetShopItems(commonShopItemsSO[i].baseCost, commonShopItemsSO[i].maxPurchaseable, commonShopItemsSO[i], commonShopItemsSO[i].type);

        }
        for (int i = rareShopItems.Length; i < rareShopItemsSO.Length; i++)
        {
            Array.Resize(ref rareShopItems, rareShopItems.Length + 1);

            rareShopItems[i] = new ShopItems();
            rareShopItems[i].SetShopItems(rareShopItemsSO[i].baseCost, rareShopItemsSO[i].maxPurchaseable, rareShopItemsSO[i], rareShopItemsSO[i].type);
        }
    }

    

    public void OnItemButtonClick(int x)
    {
        var y = buttons[x].GetComponent<ShopItemDisplay>();
        // Buttons whose effect is "blank" are refused, so the placeholder can't be bought.
        if (y.effect != "blank")
        {
            if (y.fullCost <= statManager.coinCount)
            {
                // Coins are taken and purchaseCount is raised before the redraw, so the refreshed
                // buttons show the next, higher price.
                statManager.ChangeCoin(-y.fullCost);

                y.item.purchaseCount++;
                UpgradeItem(y.gunName, y.effect, y.item.type, y.quantity);

                // Array.IndexOf returns -1 when the item isn't in the pool, and
                // RemoveItemFromArray ignores that case.
                if (y.item.maxPurchaseCount <= y.item.purchaseCount) RemoveItemFromArray(areCommon[x], Array.IndexOf(areCommon[x] ? commonShopItems : rareShopItems, y.item)); //removes the item on purchase

                // Every button is redrawn after a purchase, not only the one that was clicked.
                ChangeShopItems();
            }
            else
            {
                speech.text = "Ehh.. You can't afford that";
            }
        }
        else
        {
            speech.text = "Looks like i'm all out of that one!";
        }
        
    }

    /// <summary>
    /// Removes an item by moving the last item into its slot and shrinking the array, so order is
    /// not kept; for example, removing index 0 from [A, B, C] gives [C, B].
    /// </summary>
    private void RemoveItemFromArray(bool isCommon, int i)
    {
        if (i < 0) return;

        if (isCommon)
        {
            commonShopItems[i] = commonShopItems[commonShopItems.Length - 1];
            Array.Resize(ref commonShopItems, commonShopItems.Length - 1);
        }
        else
        {
            rareShopItems[i] = rareShopItems[rareShopItems.Length - 1];
            Array.Resize(ref rareShopItems, rareShopItems.Length - 1);
        }
    }

    private void UpgradeItem(string gunName, string effect, string type, float quantity)
    {
        // Every owned gun whose gunName matches receives the effect, and an effect string not
        // listed below changes nothing.
        if (type == "gun") //upgrade this specific type of gun
        {
            
            for (int i = 0; i < gunSystems.ownedGuns.Length; i++) //check all gun types in magazine
            {
                var currentGunInstance = gunSystems.ownedGuns[i].GetComponent<GunInstance>();
                if (currentGunInstance.gunName == gunName) //if names match apply the specific update
                {
                    switch (effect)
                    {
                        case "shootSpeed":
                            // The values multiply, so a quantity below 1 shortens the delay; for
                            // example, a 0.5 s delay × 0.9 becomes 0.45 s.
                            currentGunInstance.shotDelay = currentGunInstance.shotDelay * quantity;
                            break;
                        case "reloadSpeed":
                            currentGunInstance.reloadSpeed = currentGunInstance.reloadSpeed * quantity;
                            break;
                        case "damage":
                            currentGunInstance.damage = currentGunInstance.damage * quantity;
                            break;
                        case "maxAmmo":
                            // The quantity is truncated before it is added, so 2.7 adds two
                            // rounds.
                            currentGunInstance.maxAmmo = currentGunInstance.maxAmmo + (int)quantity;
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        if (type == "gunRare")
        {
            Debug.Log("Make rare gun things");
        }
        if (type == "health")
        {
            // Health upgrades always add exactly one max heart, whatever the quantity.
            statManager.ChangeMaxHealth(1);
        }
    }
    

    /// <summary>
    /// A reroll costs a flat 10 coins and redraws all buttons before the coins are taken.
    /// </summary>
    public void RerollShopItems()
    {
        if (statManager.coinCount >= 10)
        {
            ChangeShopItems();
            statManager.ChangeCoin(-10);
        }
        else
        {
            speech.text = "Ehh.. You can't afford that";
        }
        
        
    }
    /// <summary>
    /// Refills the working pools from the main pools on every call, so items shown before can be
    /// drawn again.
    /// </summary>
    public void ChangeShopItems()
    {
        //generate temp arrays
        commonShopItemsSubtract = new ShopItems[commonShopItems.Length];
        rareShopItemsSubtract = new ShopItems[rareShopItems.Length];


        //set temp array values to main array values
        Array.Copy(commonShopItems, commonShopItemsSubtract, commonShopItems.Length);
        Array.Copy(rareShopItems, rareShopItemsSubtract, rareShopItems.Length);

        for (int i = 0; i < buttons.Length; i++) //change to rare or pull from earlier numbers
        {
            // Each button rolls on its own, so one draw can mix rare and common items.
            if (UnityEngine.Random.Range(0, 100) < rarePercent) ChangeToRareItems(i);
            else ChangeToCommonItems(i, false);
        }

        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].GetComponent<ShopItemDisplay>().RefreshShop(buttonIDs[i], areCommon[i]);
        }

        
    }

    /// <summary>
    /// The fallback chain always ends: an empty rare pool passes rareEmpty = true, and an empty
    /// common pool with that flag set gives blankItem instead of recursing again.
    /// </summary>
    private void ChangeToRareItems(int i)
    {
        if (rareShopItemsSubtract.Length != 0) //if there are rare items available
        {
            var x = UnityEngine.Random.Range(0, rareShopItemsSubtract.Length);
            //Pulls a random item from the list, then sets it as an active button in the shop until its pulled
            buttonIDs[i] = rareShopItemsSubtract[x];
            // Swap-with-last removal keeps this item from being drawn for the remaining buttons.
            rareShopItemsSubtract[x] = rareShopItemsSubtract[rareShopItemsSubtract.Length - 1];
            Array.Resize(ref rareShopItemsSubtract, rareShopItemsSubtract.Length - 1);

            areCommon[i] = false;
            index[i] = x;
        }
        else //If there are no rare items available
        {
            ChangeToCommonItems(i, true);
        }
    }

    private void ChangeToCommonItems(int i, bool rareEmpty)
    {
        if (commonShopItemsSubtract.Length != 0) //if there are common items available
        {
            var x = UnityEngine.Random.Range(0, commonShopItemsSubtract.Length);
            buttonIDs[i] = commonShopItemsSubtract[x];
            commonShopItemsSubtract[x] = commonShopItemsSubtract[commonShopItemsSubtract.Length - 1];
            Array.Resize(ref commonShopItemsSubtract, commonShopItemsSubtract.Length - 1);

            areCommon[i] = true;
            index[i] = x;
        }
        else //If there are no common items available
        {
            if (rareEmpty)
            {
                buttonIDs[i] = blankItem;
                //blank item is set because all items are maxed out
            }
            else
            {
                ChangeToRareItems(i);
            }
        }
    }

    /// <summary>
    /// Appended assets are wrapped in ShopItems at once, so an upgrade added after Start is offered
    /// too.
    /// </summary>
    public void AddUpgrades(ShopItemsSO item, bool isCommon)
    {
        if (isCommon)
        {
            Array.Resize(ref commonShopItemsSO, commonShopItemsSO.Length + 1);
            commonShopItemsSO[commonShopItemsSO.Length - 1] = item;
        }
        else
        {
            Array.Resize(ref rareShopItemsSO, rareShopItemsSO.Length + 1);
            rareShopItemsSO[rareShopItemsSO.Length - 1] = item;
        }
        AddItemsToShop();
    }

    public void AddGunToArray(GunInstance gunInstance)
    {
        Array.Resize(ref gunInstances, gunInstances.Length + 1);
        gunInstances[gunInstances.Length - 1] = gunInstance;
    }
}
