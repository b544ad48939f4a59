/*
 * Tracks the runtime purchase state of one upgrade: SetShopItems resets purchaseCount to zero, and
 * each purchase in ShopManager raises it by one.
 */
using UnityEngine;

public class ShopItems
{
    public int ID;
    public int cost;
    public int maxPurchaseCount;
    public int purchaseCount;
    public ShopItemsSO scriptableObject;

    public string type;
    public void SetShopItems(int price, int maxPurchase, ShopItemsSO scriptable, string typeIn)
    {
        cost = price;
        maxPurchaseCount = maxPurchase;
        purchaseCount = 0;
        scriptableObject = scriptable;
        type = typeIn;
    }
}
