using GraviJump.Gameplay.Level;
using GraviJump.Gameplay.Player;
using UnityEngine;

namespace GraviJump.Gameplay.Hazards
{
    /// <summary>
    /// A blob that flies with its velocity and kills the player it touches. LevelManager removes
    /// every blob in flight when the world resets after a death.
    /// </summary>
    [DisallowMultipleComponent]
    [RequireComponent(typeof(Collider2D))]
    public sealed class Projectile : MonoBehaviour
    {
        [SerializeField] private Vector2 _velocity = new Vector2(-1f, 0f);

        private void Update()
        {
            transform.position = (Vector2)transform.position + _velocity * Time.deltaTime;
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.GetComponent<PlayerMotor>() != null && LevelManager.Instance != null)
            {
                LevelManager.Instance.KillPlayer();
            }
        }
    }
}
