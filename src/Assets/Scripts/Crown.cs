/*
 * A single crown that players pick up by touching it, then knock off one another. Picking it up
 * parents it to the toucher's "Head" child and starts repeated AddPoint calls on that Player. A
 * drop flings it off in a random diagonal. Two timed flags gate these steps: canGetDropped turns
 * on 0.5 seconds after pickup, and canCollide turns on disabledAfterRemoval seconds after a drop.
 * Update applies canCollide to every Player collider each frame.
 */
using UnityEngine;

public class Crown : MonoBehaviour
{
    public float maxPopOffSpeed = 40f;
    public float disabledAfterRemoval = 2f;

    public bool canCollide = true;
    public bool pickedUp = false;
    public bool canGetDropped = false;

    public static Crown instance;

    Rigidbody2D rb;
    Collider2D col;

    void Start()
    {
        if (instance == null)
        {
            // The first crown to start becomes the static instance. Later ones destroy themselves
            // and return before caching components.
            instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        rb = GetComponent<Rigidbody2D>();
        col = GetComponent<Collider2D>();
    }

    private void Update()
    {
        var players = FindObjectsOfType<Player>();
        foreach (Player player in players)
        {
            // While canCollide is false, physics ignores contacts between the crown and each
            // player, so a freshly dropped crown passes through them.
            Physics2D.IgnoreCollision(col, player.GetComponent<Collider2D>(), !canCollide);
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player" && canCollide)
        {
            print(collision.gameObject.name + ": " + collision.gameObject.tag);
            DoPickup(collision);
        }
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player" && canCollide)
        {
            // Also picking up on Stay lets a player who is already touching the crown get it once
            // canCollide turns true.
            DoPickup(collision);
        }
    }

    public void DoPickup(Collision2D collision)
    {
        pickedUp = true;
        collision.gameObject.GetComponent<Player>().hasCrown = true;
        transform.parent = collision.gameObject.transform.Find("Head");
        canCollide = false;
        rb.isKinematic = true;
        // Kinematic, so it rides the head instead of falling. It sits 0.5 above the head at a
        // random horizontal offset between -0.5 and 0.5.
        transform.localPosition = new Vector3(Random.Range(-0.5f, 0.5f), 0.5f, 0f);

        col.enabled = false;

        Invoke("EnableGettingDropped", 0.5f);
        // The first point comes after one tickRate and then one every tickRate seconds, until
        // GetDropped cancels AddPoint.
        collision.gameObject.GetComponent<Player>().InvokeRepeating("AddPoint", Game.tickRate, Game.tickRate);
    }

    public void GetDropped()
    {
        if (canGetDropped)
        {
            pickedUp = false;
            canGetDropped = false;
            // The parent is the Head child, so the Player is found on it or on an ancestor.
            transform.parent.GetComponentInParent<Player>().CancelInvoke("AddPoint");
            transform.parent = null;
            rb.isKinematic = false;
            // Each axis gets a magnitude of 0.5 to 1, and about half the time its sign is flipped.
            // For example, 0.8 and -0.6 with maxPopOffSpeed 40 give a velocity of (32, -24).
            var randXforward = Random.Range(0.5f, 1);
            if (Random.Range(0f, 1f) >= 0.5f)
            {
                randXforward = -randXforward;
            }
            var randYforward = Random.Range(0.5f, 1);
            if (Random.Range(0f, 1f) >= 0.5f)
            {
                randYforward = -randYforward;
            }
            rb.velocity = new Vector2(randXforward * maxPopOffSpeed, randYforward * maxPopOffSpeed);
            col.enabled = true;
            Invoke("EnableCollision", disabledAfterRemoval);
        }
    }

    public void EnableCollision()
    {
        canCollide = true;
    }

    public void EnableGettingDropped()
    {
        canGetDropped = true;
    }
}
