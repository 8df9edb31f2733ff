/*
 * Starts the background music when the scene begins and plays one-shot shooting or
 * brick-destruction clips at this object's position.
 */
using UnityEngine;

public class Audio : MonoBehaviour
{
    public AudioSource backgroundMusic; 
    public AudioClip shootSound;       
    public AudioClip brickDestroyedSound;

    private void Start()
    {
        backgroundMusic.Play();
    }
    public void PlayShootSound()
    {
        AudioSource.PlayClipAtPoint(shootSound, transform.position);
    }
    public void PlayBrickDestroyedSound()
    {
        AudioSource.PlayClipAtPoint(brickDestroyedSound, transform.position);
    }
}
