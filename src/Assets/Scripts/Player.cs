/*
 * Drives one player. Each frame it reads three configurable keys, sets horizontal velocity and
 * jumps, flips the sprite to face movement, feeds the Animator and sizes a progress bar from
 * points. Trigger callbacks track grounded and spawn a landing puff. Bumping a crown carrier asks
 * Crown.instance to drop the crown. The crown schedules AddPoint on its carrier, which adds points
 * until the threshold, then freezes time and shows Victory.
 */
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
    public float points = 0f;

    public bool randomColorOnLoad = true;

    public float speed = 6.0F;
    public float dashSpeed = 12.0F;
    public float jumpSpeed = 10.0F;

    public KeyCode leftButton = KeyCode.A;
    public KeyCode rightButton = KeyCode.D;
    public KeyCode jumpButton = KeyCode.Space;

    public GameObject landingPoof;
    public RawImage progressBar;

    public SpriteRenderer bodyImage;
    public SpriteRenderer faceImage;
    public SpriteRenderer jumpFaceImage;

    public int playerId = 1;

    public PhysicsMaterial2D slippyMat;

    Rigidbody2D rb;
    Collider2D col;
    Animator anim;

    public bool grounded;
    public bool wasGrounded;
    public bool hasCrown = false;

    public Vector3 moveDirection = Vector3.zero;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        col = GetComponent<Collider2D>();
        anim = GetComponent<Animator>();

        // Appearance comes from Game's static lists at playerId, as CharacterSelect stored it.
        bodyImage.sprite = Game.bodies[playerId];
        faceImage.sprite = Game.faces[playerId];
        jumpFaceImage.sprite = Game.jumpFaces[playerId];

        if (randomColorOnLoad)
        {
            var color = Game.colors[playerId];
            var images = GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer image in images)
            {
                if (!image.gameObject.GetComponent<IgnoreColorChange>())
                {
                    image.color = color;
                }
            }
        }
    }

    void Update()
    {
        // Trace: left alone gives 0 + -1 = -1, right alone gives 1 + 0 = 1, and neither or both
        // give 0. With speed 6, holding left sets x to -6.
        var leftVar = Input.GetKey(leftButton) ? 0 : 1;
        var rightVar = Input.GetKey(rightButton) ? 0 : -1;
        moveDirection.x = (leftVar + rightVar) * speed;
        // Keeps the current vertical velocity so gravity and jumps carry over between frames.
        moveDirection.y = rb.velocity.y;
        moveDirection.z = 0;

        anim.SetFloat("walkSpeed", Mathf.Abs(moveDirection.x));
        anim.SetBool("grounded", grounded);
        anim.ResetTrigger("jump");

        // Moving left forces a positive x scale and moving right a negative one. At zero speed the
        // last facing stays.
        if (moveDirection.x < 0)
        {
            transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
        }
        else if (moveDirection.x > 0)
        {
            transform.localScale = new Vector3(-Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
        }

        if (grounded)
        {
            col.sharedMaterial = null;
        }
        else
        {
            col.sharedMaterial = slippyMat;
        }

        // GetKeyDown fires once per press, and only while grounded.
        if (Input.GetKeyDown(jumpButton) && grounded)
        {
            moveDirection.y = jumpSpeed;
            anim.SetBool("grounded", false);
            anim.SetTrigger("jump");
        }

        // Horizontal velocity is overwritten every frame, so outside forces cannot keep a sideways
        // push.
        rb.velocity = moveDirection;

        if (progressBar != null)
        {
            RectTransform rt = progressBar.rectTransform;
            // The fill is points / (pointsToWin + tickRate). With 10 and 0.1, 5 points fills 5 /
            // 10.1, about 0.495, and the bar nears full only as the win triggers.
            rt.anchorMax = new Vector2(points / (Game.pointsToWin + Game.tickRate), rt.anchorMax.y);
            rt.offsetMax = new Vector2(0, 0);

            progressBar.uvRect = new Rect(0, 0, points / (Game.pointsToWin + Game.tickRate), 1);
        }
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (!grounded)
        {
            // Any trigger overlap counts as ground. The puff spawns 0.25 above the collider's
            // bottom and is destroyed after one second.
            var poof = Instantiate(landingPoof, new Vector3(transform.position.x, col.bounds.min.y + 0.25f, 0f), Quaternion.identity);
            Destroy(poof, 1f);
        }
        grounded = true;
    }

    private void OnTriggerStay2D(Collider2D collider)
    {
        if (!grounded)
        {
            var poof = Instantiate(landingPoof, new Vector3(transform.position.x, col.bounds.min.y + 0.25f, 0f), Quaternion.identity);
            Destroy(poof, 1f);
        }
        grounded = true;
    }

    private void OnTriggerExit2D(Collider2D collider)
    {
        // Leaving any trigger clears grounded. OnTriggerStay2D sets it again if another trigger
        // still overlaps.
        grounded = false;
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player" && collision.gameObject != gameObject)
        {
            if (collision.gameObject.GetComponent<Player>().hasCrown)
            {
                Crown.instance.GetDropped();
                // hasCrown copies pickedUp, so if the drop was refused in the first 0.5 seconds
                // after pickup, the carrier keeps the crown.
                collision.gameObject.GetComponent<Player>().hasCrown = Crown.instance.pickedUp;
            }
        }
    }

    void AddPoint()
    {
        // The comparison is strict, so with the defaults points must exceed 10 before the win
        // fires.
        if (points > Game.pointsToWin)
        {
            print("YOU WON!");
            Time.timeScale = 0;
            // FindObjectsOfTypeAll also finds inactive objects, so the hidden victory screen is
            // found and the first match is used.
            var victoryScreen = Resources.FindObjectsOfTypeAll<Victory>()[0];
            victoryScreen.gameObject.SetActive(true);
            // The shown number is playerId + 1, so player 0 appears as 1.
            victoryScreen.VictoryWasHad(playerId + 1);
        }
        else
        {
            points += Game.tickRate;
        }
    }
}
