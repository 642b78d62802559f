/*
 * When a Player-tagged collider enters the trigger, forwards this object to that collider's
 * CubeController as a coin pickup.
 */
using UnityEngine;

public class CoinCollider : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    void OnTriggerEnter(Collider collision)
    {
        if (gameObject == null)
        {
            return;
        }
        if (collision.gameObject.tag.CompareTo("Player") == 0)
        {
            CubeController cube = collision.gameObject.GetComponent<CubeController>();
            cube.CollisionCoin(gameObject);
        }
    }
}
