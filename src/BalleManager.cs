/*
 * Keeps a ball resting above the player's pad until the Launch input fires it, then drives its
 * flight and brings it back when it leaves the play area. Awake wires the input callback, Start
 * caches the ball's Rigidbody2D, and each Update snaps an unfired ball to the pad, checks the
 * vertical bounds and matches Time.timeScale to the game's pause flag. FixedUpdate holds a fired
 * ball at launchSpeed with a minimum vertical speed, and hits on the pad redirect it by impact
 * point. The isFired flag is the shared state that gates all of this.
 */
using TMPro;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.InputSystem;

public class BalleManager : MonoBehaviour
{
    public float launchSpeed = 5f;
    public float minYVelocity = 2f; // More noticeable vertical motion
    public GameObject ball;
    public Transform padplayer;
    private Rigidbody2D ballRb;
    private bool isFired;
    private InputSystem controls;

    // ------------------- Effets pouvoirs -------------------
    public IEnumerator SizeBallPowerUp(float duration)
    {
        Vector3 initialSize = ball.transform.localScale;
        ball.transform.localScale = new Vector3(initialSize.x * 2, initialSize.y * 2, initialSize.z * 2);
        yield return new WaitForSeconds(duration);
        // Halving the current scale instead of restoring initialSize means overlapping power-ups
        // stack (2x then 4x) and unwind back to 1x in turn.
        ball.transform.localScale *= 0.5f;
    }

    public IEnumerator SpeedballePowerUp(float duration)
    {
        launchSpeed *= 1.5f; 
        yield return new WaitForSeconds(duration);
        // Dividing instead of restoring a saved value lets overlapping speed boosts compound and
        // unwind symmetrically.
        launchSpeed /= 1.5f;
    }

    private void Awake()
    {
        Application.targetFrameRate = 60;
        controls = new InputSystem();
        // OnFire checks context.performed again and also ignores the launch while the game is
        // paused.
        controls.Player.Launch.performed += ctx => OnFire(ctx);

    }

    void Start()
    {
        isFired = false;
        ballRb = ball.GetComponent<Rigidbody2D>();
        // Kinematic keeps physics from moving the ball while it rides on the pad.
        ballRb.isKinematic = true;
        ResetBall();
    }
    private void OnEnable()
    {
        controls.Player.Enable();
    }

    private void OnDisable()
    {
        controls.Player.Disable();
    }
    public void OnFire(InputAction.CallbackContext context)
    {
        if (context.performed && !Game.Instance.isPaused)
        {
            FireBalle();
        }
    }


    void FireBalle()
    {
        if (!isFired)
        {
            isFired = true;
            ballRb.isKinematic = false;
           
            // Ajoute de la variabilité dans la direction verticale
            Vector2 direction = new Vector2(Random.Range(-0.5f, 0.5f), 1.2f).normalized;
            // With x in [-0.5, 0.5] and y 1.2, the worst case (0.5, 1.2) normalizes to about
            // (0.385, 0.923), roughly 23 degrees off vertical.
            ballRb.velocity = direction * launchSpeed;
            FindObjectOfType<Audio>().PlayShootSound();
        }
    }

    void Update()
    {
        if (!isFired)
        {
            ballRb.isKinematic = true;
            ResetBall();
        }

        // Clearing isFired makes the next Update snap the ball back to the pad at once;
        // RespawnBall resets it again after 2 s only if it is still unfired. Only the bottom exit
        // costs a life.
        if (ball.transform.position.y <= -7.5f) // Bottom boundary
        {
            isFired = false;
            StartCoroutine(RespawnBall());
            Game.Instance.LoseLife();
        }
        if (ball.transform.position.y > 10) // Top boundary
        {
            isFired = false;
            StartCoroutine(RespawnBall());
        }
        
        // GameOver is called on every frame while lives stays at zero.
        if(Game.Instance.lives == 0)
        {
            Game.Instance.GameOver();
        }

        if (Game.Instance.isPaused)
        {
            // A zero time scale also freezes physics and WaitForSeconds, so respawn delays and
            // power-up timers pause too.
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }

    IEnumerator RespawnBall()
    {
        yield return new WaitForSeconds(2f);
        if (!isFired) ResetBall();
    }

    void ResetBall()
    {
        ballRb.velocity = Vector2.zero;
        ball.transform.position = padplayer.position + Vector3.up * 0.8f;

    }

    void FixedUpdate()
    {
        if (isFired)
        {
            // Ensure the velocity magnitude remains constant
            ballRb.velocity = ballRb.velocity.normalized * launchSpeed;

            // Force minimum vertical velocity to prevent horizontal-only motion
            if (Mathf.Abs(ballRb.velocity.y) < minYVelocity)
            {
                // Example with launchSpeed 5: velocity (4.9, 0.5) normalizes to about (4.97,
                // 0.51); y is below 2, so it becomes (4.97, 2). Mathf.Sign(0) is 1, so a zero y is
                // pushed upward.
                ballRb.velocity = new Vector2(ballRb.velocity.x, Mathf.Sign(ballRb.velocity.y) * minYVelocity);
            }
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject == padplayer.gameObject)
        {
            HandlePadCollision(collision);
            collision.transform.DOPunchPosition(Vector2.up * 0.2f, 0.3f);
            collision.transform.GetComponent<SpriteRenderer>()
                      .DOColor(Random.ColorHSV(0f, 1f, 0.5f, 1f, 0.7f, 1f), 1f);
        }
    }

    void HandlePadCollision(Collision2D collision)
    {
        float padWidth = padplayer.GetComponent<Collider2D>().bounds.size.x;
        // Gives -1 at the pad's left edge, 0 at its centre and +1 at its right edge, beyond that
        // if the ball is past the edge. Example: width 2, ball 0.5 right of centre gives 0.5, and
        // (0.5, 1.1) normalizes to about (0.41, 0.91).
        float relativeImpactX = (ball.transform.position.x - padplayer.position.x) / (padWidth / 2);

        // Calculate dynamic direction
        Vector2 direction = new Vector2(relativeImpactX, 1.1f).normalized;
        ballRb.velocity = direction * launchSpeed;
    }
}
