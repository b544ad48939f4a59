/*
 * Tracks a boss's health and applies scaled health changes. Two seconds after health reaches zero
 * it notifies the manager's StatManager and removes the boss.
 */
using UnityEngine;

public class Boss : MonoBehaviour
{
    public float health;
    public float maxHealth;

    [SerializeField] private string[] attacks;

    private float damageMultiplier = 1;

    private bool immortal = false;

    private void Awake()
    {
        health = maxHealth;

        Invoke("SpawnLandingParticles", 0.14f);
    }

    private void SpawnLandingParticles()
    {
        Debug.Log("Boom");
    }

    public void ChangeHealth(float ammount)
    {
        if (!immortal)
        {
            // Negative amounts deal damage. The multiplier scales heals and damage alike, and the
            // clamp keeps health between 0 and maxHealth: health 10, amount -4 and multiplier 2
            // give 2.
            health = Mathf.Clamp(health + ammount * damageMultiplier, 0, maxHealth);

            Debug.Log(health);

            if (health <= 0)
            {
                Invoke("Die", 2);
            }
        }
    }

    private void Die()
    {
        GameObject.Find("Manager").GetComponent<StatManager>().BossDie();

        Destroy(gameObject);
    }

    public void SetDamageMultiplier(float input)
    {
        damageMultiplier = input;
    }
}
