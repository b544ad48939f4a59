/*
 * Shows one shop button's upgrade and keeps the values that ShopManager reads back when that
 * button is clicked. ShopManager passes the drawn ShopItems to RefreshShop. The display then
 * copies the asset's gun name, effect and quantity into its own fields and stores the current
 * price in fullCost. OnItemButtonClick uses those fields to charge coins and apply the upgrade.
 */
using UnityEngine;
using TMPro;

public class ShopItemDisplay : MonoBehaviour
{
    public StatManager statManager;
    public ShopItemsSO itemsSO;
    public ShopItems item;
    public ShopManager shopManager;
    public UnityEngine.UI.Image upgradeImage;
    public UnityEngine.UI.Image topRightImage;
    public TextMeshProUGUI upgradeName;
    public TextMeshProUGUI description;
    //per purchase
    public TextMeshProUGUI cost;
    public int fullCost;
    public float quantity;
    //             | fire speed | reload speed | damage | max ammo

    public string gunName;

    public string effect;
    //             | shootSpeed | reloadSpeed  | damage | maxAmmo |

    public bool hasItem = false;
    public bool isCommon;
    /// <summary>
    /// Finds its labels and images by child name, so every button needs children named
    /// UpgradeImage, TopRightImage, Name, Description and Cost.
    /// </summary>
    void Awake()
    {
        statManager = GameObject.Find("Manager").GetComponent<StatManager>();
        shopManager = GameObject.Find("Shop").GetComponent<ShopManager>();
        upgradeImage = transform.Find("UpgradeImage").GetComponent<UnityEngine.UI.Image>();
        topRightImage = transform.Find("TopRightImage").GetComponent<UnityEngine.UI.Image>();
        upgradeName = transform.Find("Name").GetComponent<TextMeshProUGUI>();
        description = transform.Find("Description").GetComponent<TextMeshProUGUI>();
        cost = transform.Find("Cost").GetComponent<TextMeshProUGUI>();
    }

    /// <summary>
    /// Called for every button on each redraw, so item.purchaseCount must already include the
    /// latest purchase for the shown price to be the next one.
    /// </summary>
    public void RefreshShop(ShopItems itemIn, bool isCommonIn)
    {
        item = itemIn;
        isCommon = isCommonIn;

        if (item != null)
        {
            itemsSO = item.scriptableObject;
            fullCost = CalculateCost();

            upgradeImage.sprite = itemsSO.mainImage;
            topRightImage.sprite = itemsSO.topRightImage;
            upgradeName.text = itemsSO.upgradeName;
            description.text = itemsSO.description;
            cost.text = fullCost.ToString();

            gunName = itemsSO.gunName;
            effect = itemsSO.effect;
            quantity = itemsSO.quantity;
        }
        else
        {
            // With no item, the visuals are emptied but gunName, effect, quantity and fullCost
            // keep their previous values.
            upgradeImage.sprite = null;
            topRightImage.sprite = null;
            upgradeName.text = null;
            description.text = null;
            cost.text = null;
        }
    }

    /// <summary>
    /// The price grows linearly with past purchases as baseCost × (purchaseMultiplier ×
    /// purchaseCount + 1), truncated to int; for example, baseCost 15, multiplier 0.3 and one
    /// purchase give 15 × 1.3 = 19.5, which becomes 19.
    /// </summary>
    private int CalculateCost()
    {
        return (int)(itemsSO.baseCost * ((itemsSO.purchaseMultiplier * item.purchaseCount) + 1));
    }
}
