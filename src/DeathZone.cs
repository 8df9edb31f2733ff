/*
 * Destroys any object entering this trigger, without checking its tag.
 */
using UnityEngine;

public class DeathZone : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        Destroy(collision.gameObject); // Détruit  l'objet
    }
}
