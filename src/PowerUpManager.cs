/*
 * Spawns a random power-up prefab at a random point in a rectangle centered on the origin, first
 * after two seconds and then every spawnInterval seconds.
 */
using UnityEngine;

public class PowerUpManager : MonoBehaviour
{
    public GameObject[] powerUpPrefabs;
    public float spawnInterval = 5f; // Temps entre deux apparitions
    public Vector2 spawnArea = new Vector2(6f, 3f); // Zone de spawn

    void Start()
    {
        InvokeRepeating(nameof(SpawnPowerUp), 2f, spawnInterval);
    }

    void SpawnPowerUp()
    {
        int randomIndex = Random.Range(0, powerUpPrefabs.Length);
        // With spawnArea (6, 3), x falls between -6 and 6 and y between -3 and 3.
        Vector2 randomPos = new Vector2(
            Random.Range(-spawnArea.x, spawnArea.x),
            Random.Range(-spawnArea.y, spawnArea.y)
        );
        Instantiate(powerUpPrefabs[randomIndex], randomPos, Quaternion.identity);
    }
}
