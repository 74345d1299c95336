using System.Collections;
using GraviJump.Gameplay.Player;
using UnityEngine;

namespace GraviJump.Gameplay.Level
{
    /// <summary>
    /// Exit zone. In the original game reaching this ended the game immediately and there were no
    /// follow-up levels; for the modern experience reaching it completes the level and advances to
    /// the next one.
    /// </summary>
    [DisallowMultipleComponent]
    [RequireComponent(typeof(Collider2D))]
    public sealed class ExitPortal : MonoBehaviour
    {
        // Orbs are non-colliding sprites, so the player reaches the
        // portal purely by overlap -> trigger. Collision handling is kept as a robustness fallback.
        private void OnTriggerEnter2D(Collider2D other)
        {
            TryComplete(other);
        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            TryComplete(collision.collider);
        }

        private void TryComplete(Collider2D other)
        {
            if (other.GetComponent<PlayerMotor>() != null && LevelManager.Instance != null &&
                !LevelManager.Instance.LevelComplete)
            {
                LevelManager.Instance.ReachExit();
                StartCoroutine(CelebrationPulse());
            }
        }

        private IEnumerator CelebrationPulse()
        {
            Vector3 baseScale = transform.localScale;

            // Quick swell...
            for (float t = 0f; t < 0.15f; t += Time.unscaledDeltaTime)
            {
                transform.localScale = baseScale * Mathf.Lerp(1f, 1.3f, t / 0.15f);
                yield return null;
            }

            // ...then a gentle huge beacon breathe while the win text is shown.
            float elapsed = 0f;
            while (true)
            {
                elapsed += Time.unscaledDeltaTime;
                transform.localScale = baseScale * (1.15f + 0.08f * Mathf.Sin(elapsed * 4f));
                yield return null;
            }
        }
    }
}
