/*
 * Moves the pad left and right from the Move input, clamped to a world-space limit taken from the
 * camera's width. Awake builds the input, caches the Rigidbody2D and computes the limit once. The
 * input callbacks set currentSpeed, which FixedUpdate applies through MovePosition. Coroutines
 * temporarily double the speed or the pad's width.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerMouvement : MonoBehaviour
{
    [Range(0f, 1f)]
    public float boundaryPercentage = 0.8f;
    public float boundary;
    public float speed = 5f;
    public GameObject padPlayer;

    private Rigidbody2D rb;
    private InputSystem controls;
    private Vector2 MoveInput;
    private float currentSpeed;

    private void Awake()
    {
        controls = new InputSystem();
        rb = GetComponent<Rigidbody2D>();
        controls.Player.Move.performed += ctx => HandleMovePressed(ctx);
        controls.Player.Move.canceled += ctx => HandleMoveReleased();
        CalculateBoundary();
    }

    public IEnumerator SpeedPowerUp(float duration)
    {
        speed *= 2;
        yield return new WaitForSeconds(duration);
        speed /= 2;
    }

    public IEnumerator SizePowerUp(float duration)
    {
        Vector3 initialSize = padPlayer.transform.localScale;
        padPlayer.transform.localScale = new Vector3(initialSize.x * 2, initialSize.y, initialSize.z);
        yield return new WaitForSeconds(duration);
        // Halves the widened x scale and resets y and z to their saved values.
        padPlayer.transform.localScale = new Vector3(padPlayer.transform.localScale.x / 2, initialSize.y, initialSize.z);
    }

    private void OnEnable()
    {
        controls.Player.Enable();

    }

    private void OnDisable()
    {
        controls.Player.Disable();

    }

    private void HandleMovePressed(InputAction.CallbackContext ctx)
    {
        // Example: full right input x = 1 with speed 5 gives 5. A later change to speed only
        // applies at the next performed event.
        currentSpeed = Mathf.Clamp(ctx.ReadValue<Vector2>().x * speed, -speed, speed);
    }

    private void HandleMoveReleased()
    {
        currentSpeed = 0;
    }

    private void CalculateBoundary()
    {
        Vector3 bottomRightInWorld = Camera.main.ViewportToWorldPoint(new Vector3(1, 0, 0));
        // Viewport (1, 0) is the screen's right edge. If that edge is at x = 9, the limit is 7.2,
        // used as both +7.2 and -7.2 about world x = 0.
        boundary = bottomRightInWorld.x * boundaryPercentage;
    }

    private void FixedUpdate()
    {

        currentSpeed = Mathf.Lerp(currentSpeed, currentSpeed, 0.1f);
        float newX = rb.position.x + currentSpeed * Time.fixedDeltaTime;
        if (newX <= -boundary || newX >= boundary)
        {
            // The pad stays stopped at the edge until the next Move performed event sets a new
            // speed.
            currentSpeed = 0;
            newX = Mathf.Clamp(newX, -boundary, boundary);
        }
        rb.MovePosition(new Vector2(newX, rb.position.y));
    }
}
