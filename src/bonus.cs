/*
 * A power-up that applies its effect when the ball touches it, then removes itself. The effect is
 * chosen by powerUpType and goes to the paddle movement script, the ball script or the Game lives
 * count; each timed effect lasts effectDuration seconds.
 */
using UnityEngine;

public class bonus : MonoBehaviour
{
    public enum PowerUpType
    {
        Speed,
        Size,
        ExtraLife,
        balleSize,
        ballespeed

    }

    public PowerUpType powerUpType; // Type de power-up
    public float effectDuration = 5f; // Durée de l'effet
    private GameObject player;

    void Start()
    {
        // Looked up once by tag; if nothing is found, a touch destroys the power-up without any
        // effect.
        player = GameObject.FindWithTag("player");
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Balle"))
        {
            if (player != null)
            {
                Debug.Log("PowerUp Collecté");
                ApplyEffect(player);

            }

            Destroy(gameObject); // Détruire le power-up après collecte
        }
    }

    void ApplyEffect(GameObject player)
    {
        PlayerMouvement playerMovement = FindObjectOfType<PlayerMouvement>();
        BalleManager balle = FindAnyObjectByType<BalleManager>();
        // Every effect, including ExtraLife and the ball effects, runs only when a PlayerMouvement
        // exists; otherwise an error is logged.
        if(playerMovement != null)
        {
            switch (powerUpType) // Récupérer le type de power-up
            {
                case PowerUpType.Speed:
                    // The coroutine runs on the target script, so it keeps going after this
                    // power-up is destroyed.
                    playerMovement.StartCoroutine(playerMovement.SpeedPowerUp(effectDuration));
                    break;
                case PowerUpType.Size:
                    playerMovement.StartCoroutine(playerMovement.SizePowerUp(effectDuration));
                    break;
                case PowerUpType.ExtraLife:
                    Game.Instance.ADDlife();
                    break;
                case PowerUpType.balleSize:                    
                    balle.StartCoroutine(balle.SizeBallPowerUp(effectDuration));
                    break;
                case PowerUpType.ballespeed:                     
                    balle.StartCoroutine(balle.SpeedballePowerUp(effectDuration));
                    break;            
            }
        }
        else
        {
            Debug.LogError("PlayerMouvement not found!");
        }
    }

}
