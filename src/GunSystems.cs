/*
 * Drives the player's weapon. The object follows the mouse, switches among owned guns by number
 * key or scroll wheel, and fires by briefly enabling its trigger collider. ChangeGun copies stats
 * from the active GunInstance, while ammo is read and written on the GunInstance itself. The shot
 * delay and reloads run on Invoke timers, and the bar under the cursor shows the time left on
 * whichever is running. AddGun instantiates a gun from gunList, makes it current and registers its
 * upgrades with the ShopManager.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class GunSystems : MonoBehaviour
{
    public Collider2D gunCollider;

    public GameObject[] gunList = new GameObject[5];
    public GameObject[] ownedGuns;
    public GameObject currentGun;
    public GameObject crossHair;
    public GameObject reloadBar;

    public TextMeshProUGUI ammoTextHUD;

    public Animator animator;

    private GunInstance gunInstance;

    public ShopManager shopManager;

    public Image slider;

    /// <summary>
    /// Alpha1 to Alpha5 select ownedGuns 0 to 4, and a key beyond the owned count is ignored.
    /// </summary>
    KeyCode[] keyCodes = {
         KeyCode.Alpha1,
         KeyCode.Alpha2,
         KeyCode.Alpha3,
         KeyCode.Alpha4,
         KeyCode.Alpha5
     };

    public bool gunActive;

    public int startingGun;

    private string gunName;

    private bool holdToFire;
    private bool coolDown;
    private bool reloading;
    private bool mouseDown;

    public int maxAmmo;
    public int currentGunNum;

    private float shotDelay;
    private float spread;
    private float reloadSpeed;
    private float damage;

    private float timeRemaining;
    private float baseTimeRemaining;

    private Vector2 distanceFromMouse;

    private void Start()
    {
        gunActive = true;

        ammoTextHUD = GameObject.Find("AmmoTextHUD").GetComponent<TextMeshProUGUI>();

        gunCollider = GetComponent<Collider2D>();
        gunCollider.enabled = false;

        AddGun(startingGun);
    }

    private void Update()
    {
        if (gunActive)
        {
            transform.position = new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y);

            reloadBar.transform.position = new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y - 0.6f);

            for (int i = 0; i < keyCodes.Length; i++)
            {
                if (Input.GetKeyDown(keyCodes[i]) && i < ownedGuns.Length && ownedGuns.Length != 0)
                {
                    ChangeGun(i);
                }
            }

            if (Input.mouseScrollDelta.y != 0)
            {
                // Scrolling wraps: with 3 guns, scrolling up from index 2 selects 0 and scrolling
                // down from 0 selects 2. Otherwise the delta is added as an int.
                if (((currentGunNum + 1) + Input.mouseScrollDelta.y) > ownedGuns.Length)
                {
                    ChangeGun(0);
                }
                else if ((currentGunNum + Input.mouseScrollDelta.y) < 0)
                {
                    ChangeGun(ownedGuns.Length - 1);
                }
                else
                {
                    ChangeGun(currentGunNum + (int)Input.mouseScrollDelta.y);
                }
            }

            // A shot needs the button held, no cooldown or reload, ammo left and mouseDown clear.
            // Single-shot guns set mouseDown, so they fire once per press until the button is
            // released; holdToFire guns fire again as soon as the delay ends.
            if (Input.GetMouseButton(0) && coolDown == false && reloading == false && mouseDown == false && currentGun.GetComponent<GunInstance>().ammo > 0)
            {
                if (mouseDown == false && holdToFire == false)
                {
                    mouseDown = true;
                }

                // The trigger stays on for at most 0.1 s, and OnTriggerStay2D turns it off sooner
                // on contact.
                gunCollider.enabled = true;

                Invoke("TriggerCooldown", 0.1f);

                animator.SetTrigger("GunShoot");

                FindObjectOfType<AudioManager>().PlaySound(gunName + "Shoot");

                currentGun.GetComponent<GunInstance>().ammo -= 1;

                ammoTextHUD.text = string.Format("{0}/{1}", currentGun.GetComponent<GunInstance>().ammo, maxAmmo);

                // After the last round no shot delay is set; the reload block below starts
                // instead, in the same frame.
                if (currentGun.GetComponent<GunInstance>().ammo > 0)
                {
                    coolDown = true;
                    Invoke("CoolDownEnd", shotDelay);

                    reloadBar.SetActive(true);
                    timeRemaining = shotDelay;
                    baseTimeRemaining = timeRemaining;
                }

            }

            if (currentGun.GetComponent<GunInstance>().ammo <= 0 && reloading == false)
            {
                reloading = true;
                Invoke("ReloadEnd", reloadSpeed);

                reloadBar.SetActive(true);
                timeRemaining = reloadSpeed;
                baseTimeRemaining = timeRemaining;
            }

            if (Input.GetMouseButtonUp(0))
            {
                mouseDown = false;
            }


            if (reloadBar.activeSelf)
            {
                timeRemaining -= Time.deltaTime;
                // The fill falls from 1 toward 0 as the timer runs, so a 2 s reload shows 0.5
                // after 1 s.
                slider.fillAmount = (timeRemaining / baseTimeRemaining);
            }


        }

        // This check sits outside the gunActive check, so R reloads even when the gun is inactive.
        // It needs a partly empty magazine and no reload already running.
        if (Input.GetKeyDown("r") && gunInstance.ammo != maxAmmo && !reloading)
        {

            reloading = true;
            Invoke("ReloadEnd", reloadSpeed);

            reloadBar.SetActive(true);
            timeRemaining = reloadSpeed;
            baseTimeRemaining = timeRemaining;
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.CompareTag("Fish"))
        {
            collision.gameObject.GetComponent<Fish>().Damage(true, damage);
        }
        else if (collision.CompareTag("Boss"))
        {
            // Boss colliders are children, so health is changed on the parent's Boss. Damage is
            // negated because ChangeHealth adds its amount.
            collision.gameObject.transform.parent.GetComponent<Boss>().ChangeHealth(-damage);
            Debug.Log("Pow");
        }

        // Any contact, tagged or not, switches the trigger off.
        TriggerCooldown();
    }

    private void TriggerCooldown()
    {
        gunCollider.enabled = false;
    }

    private void CoolDownEnd()
    {
        coolDown = false;

        if (!reloading)
        {
            reloadBar.SetActive(false);
        }
    }

    private void ReloadEnd()
    {
        // Refills the current gun to the cached maxAmmo, the value copied when the gun was
        // selected.
        currentGun.GetComponent<GunInstance>().ammo = maxAmmo;
        reloading = false;

        ammoTextHUD.text = string.Format("{0}/{1}", currentGun.GetComponent<GunInstance>().ammo, maxAmmo);

        reloadBar.SetActive(false);
    }

    private void AddGun(int x)
    {
        if (gunList.Length > x)
        {
            GameObject gun = Instantiate(gunList[x]);
            gun.transform.SetParent(gameObject.transform);
            System.Array.Resize(ref ownedGuns, ownedGuns.Length + 1);
            ownedGuns[ownedGuns.Length - 1] = gun;
            ChangeGun(ownedGuns.Length - 1);

            // This local shadows the gunInstance field only inside this block. The AddGunToArray
            // call after it passes the field, which ChangeGun has just pointed at the current gun.
            GunInstance gunInstance = gun.GetComponent<GunInstance>();

            for (int i = 0; i < gunInstance.gunCommonShopItems.Length; i++)
            {
                // The bool marks common (true) versus rare (false) upgrades.
                shopManager.AddUpgrades(gunInstance.gunCommonShopItems[i], true);
            }

            for (int i = 0; i < gunInstance.gunRareShopItems.Length; i++)
            {
                shopManager.AddUpgrades(gunInstance.gunRareShopItems[i], false);
            }
        }
        else
        {
            Debug.Log(string.Format("Gun {0} does not exist on gunList", x));
        }
        ammoTextHUD.text = string.Format("{0}/{1}", currentGun.GetComponent<GunInstance>().ammo, maxAmmo);
        shopManager.AddGunToArray(gunInstance);
    }

    public void ChangeGun(int x)
    {
        // Switching aborts a pending reload, and the new gun keeps the ammo stored on its
        // GunInstance.
        CancelInvoke("ReloadEnd");
        reloading = false;

        currentGun = ownedGuns[x];
        currentGunNum = x;
        for (int i = 0; i < ownedGuns.Length; i++)
        {
            ownedGuns[i].SetActive(false);
        }

        ownedGuns[x].SetActive(true);

        gunInstance = currentGun.GetComponent<GunInstance>();

        gunName = gunInstance.gunName;
        holdToFire = gunInstance.holdToFire;
        // Firing and reloading use these cached copies, so later changes to the GunInstance's
        // values take effect only on the next ChangeGun.
        maxAmmo = gunInstance.maxAmmo;
        shotDelay = gunInstance.shotDelay;
        spread = gunInstance.spread;
        reloadSpeed = gunInstance.reloadSpeed;
        damage = gunInstance.damage;
        distanceFromMouse = gunInstance.distanceFromMouse;
        animator = currentGun.GetComponentInChildren<Animator>(true);

        currentGun.transform.localPosition = new Vector2(distanceFromMouse.x, distanceFromMouse.y);

        crossHair.GetComponent<SpriteRenderer>().sprite = gunInstance.crossHair;

        // Spread only sets the circle collider's radius; it is not used as a random shot offset.
        GetComponent<CircleCollider2D>().radius = spread;

        ammoTextHUD.text = string.Format("{0}/{1}", currentGun.GetComponent<GunInstance>().ammo, maxAmmo);

        // Selecting an empty gun schedules a refill after reloadSpeed.
        if (gunInstance.ammo == 0)
        {
            Invoke("ReloadEnd", reloadSpeed);
        }
    }

    public void ReloadAll(int x)
    {
        for (int i = 0; i < ownedGuns.Length; i++)
        {
            // Each gun is refilled to its own maxAmmo, and the HUD is refreshed only when x is
            // nonzero.
            ownedGuns[i].GetComponent<GunInstance>().ammo = ownedGuns[i].GetComponent<GunInstance>().maxAmmo;
        }

        if (x != 0)
        {
            ammoTextHUD.text = string.Format("{0}/{1}", currentGun.GetComponent<GunInstance>().ammo, maxAmmo);
        }
    }
}
