// Stand-in for the Invector third-person controller asset: the player's health and the
// third-person camera that the mission camera takes over from.
using UnityEngine;

namespace Invector.CharacterController
{
    public class vThirdPersonController : MonoBehaviour
    {
        public float currentHealth = 100f;

        public void TakeDamage(float damage) { currentHealth -= damage; }
    }
}

public class vThirdPersonCamera : MonoBehaviour
{
    public static vThirdPersonCamera instance;

    void Awake() { instance = this; }
}
