/*
 * Counts ball hits on a brick: each hit shakes it, and the hit that brings its count to zero plays
 * a sound, shrinks it, then scores it.
 */
using DG.Tweening;
using UnityEngine;

public class BriqueVie : MonoBehaviour
{
    public int brickvie;
    public int brickscore;


    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Balle"))
        {

            brickvie -= 1;
            if (brickvie > 0)
            {
                transform.DOPunchPosition(Vector2.up * 0.2f, 0.3f, 1, 1f);
            }
            else
            {
                FindObjectOfType<Audio>().PlayBrickDestroyedSound();
                // Score is added and the brick destroyed only after the one-second shrink
                // finishes.
                transform.DOScaleX(0, 1f).OnComplete(() => {
                    Game.Instance.AddScore(brickscore);
                    Destroy(gameObject);
                });
            }

        }
    }

}
