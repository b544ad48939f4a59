/*
 * Runs a dropped coin, heart or item. It is thrown out under light gravity, rests at a random
 * ground height, then flies to movePosition and credits the StatManager by tag when it arrives.
 * Flight starts when the player's Pickup collider touches it, or 1 to 2.2 s after the
 * StatManager's roundOver event fires. The collider is switched on one second after spawning, and
 * hearts start the roundOver-style timer at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Drops : MonoBehaviour
{
    [SerializeField] private Vector2 movePosition;
    [SerializeField] private Vector2 sizePotential;

    private float ground;
    private float collectSpeed = 1.2f;
    private float gravityScale = 0.08f;

    private bool pickup;

    public Animator animator;
    private SpriteRenderer spriteRenderer;
    private Rigidbody2D rb;
    public StatManager statManager;

    private void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        animator = GetComponent<Animator>();
        statManager = GameObject.Find("Manager").GetComponent<StatManager>();
        statManager.roundOver.AddListener(Collect);

        rb = GetComponent<Rigidbody2D>();
        rb.gravityScale = gravityScale;
        ground = Random.Range(-3.5f, -4.5f);
        // Drops that rest lower draw in front: ground -4 gives sorting order 400, and ground -3.5
        // gives 350.
        spriteRenderer.sortingOrder = (int)(ground * -100);

        rb.velocity = new Vector2(Random.Range(-0.5f, 0.5f), Random.Range(0.1f, 0.5f));

        if (gameObject.CompareTag("Heart"))
        {
            Collect();
        }

        float size = Random.Range(sizePotential.x, sizePotential.y);
        transform.localScale = new Vector2(size, size);
        Invoke("Pickup", 1);
    }

    private void Update()
    {
       if (transform.position.y <= ground)
        {
            rb.gravityScale = 0;
            rb.velocity = new Vector2(0, 0);

            // Coins switch animation once they rest, and the trigger is set again every frame
            // while the coin stays at ground height.
            if (gameObject.CompareTag("Coin"))
            {
                animator.SetTrigger("CoinStop");
            }
        }
    }

    private void FixedUpdate()
    {
        if (pickup)
        {
            // Moves at most collectSpeed units per physics step, regardless of frame time.
            transform.position = Vector2.MoveTowards(transform.position, movePosition, collectSpeed);

            if (gameObject.CompareTag("Coin"))
            {
                animator.SetTrigger("CoinMove");
            }

            // MoveTowards lands exactly on the target once it is within one step, so this exact
            // comparison ends the flight.
            if (new Vector2(transform.position.x, transform.position.y) == movePosition)
            {
                switch (gameObject.tag)
                {
                    case "Coin":
                        statManager.ChangeCoin(1);
                        break;
                    case "Heart":
                        statManager.ChangeHealth(1);
                        break;
                    case "Item":
                        break;
                }

                // Unsubscribes before destruction so a later roundOver event does not reach this
                // drop.
                statManager.roundOver.RemoveListener(Collect);
                Destroy(gameObject);
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.name == "Pickup")
        {
            pickup = true;
            rb.gravityScale = 0;
            rb.velocity = new Vector2(0, 0);
            GetComponent<CircleCollider2D>().enabled = false;
        }

    }

    private void Pickup()
    {
        GetComponent<CircleCollider2D>().enabled = true;
    }

    private void Collect ()
    {
        StartCoroutine(WaitForPickup());
    }

    IEnumerator WaitForPickup()
    {
        yield return new WaitForSeconds(Random.Range(1.0f, 2.2f));
        pickup = true;
    }
}
