/*
 * Defines one upgrade as an editor-created asset; ShopManager wraps each one in a ShopItems, and
 * baseCost with purchaseMultiplier sets its rising price.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Upgrade", menuName = "ShopUpgrade")]
public class ShopItemsSO : ScriptableObject
{
    public string upgradeName;
    public string gunName;
    public string description;
    public string effect;
    public float quantity;
    public int baseCost;
    public int maxPurchaseable;
    public float purchaseMultiplier;
    
    public string type;
    public Sprite mainImage;
    public Sprite topRightImage;
      
}
