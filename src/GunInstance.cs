/*
 * Holds one gun's settings and state. Awake resets the working stats to the prefab's base stats
 * and fills the magazine. It also holds the common and rare shop upgrades that GunSystems
 * registers when the gun is added.
 */
using UnityEngine;

public class GunInstance : MonoBehaviour
{
    public string gunName;
    public bool holdToFire;

    public int baseMaxAmmo;
    public int maxAmmo;
    public int ammo;
    public int baseDamage;

    public float baseShotDelay;
    public float shotDelay;
    public float baseSpread;
    public float spread;
    public float baseReloadSpeed;
    public float reloadSpeed;

    public float damage;

    public Sprite crossHair;

    public Vector2 distanceFromMouse;

    public ShopItemsSO[] gunCommonShopItems;
    public ShopItemsSO[] gunRareShopItems;

    void Awake()
    {
        damage = baseDamage;
        maxAmmo = baseMaxAmmo;
        ammo = maxAmmo;
        shotDelay = baseShotDelay;
        spread = baseSpread;
        reloadSpeed = baseReloadSpeed;
    }
}
