using UnityEngine;

// Coin dropped by a dying enemy (ELEnemise takes it from CoinsPool); the hero picks it up by touching it.
public class Coin : MonoBehaviour
{
    public Transform tr;

    void Awake()
    {
        tr = transform;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<ESPlayer>())
        {
            Money.Shared().collectCoin();
            // Inactive again means free in CoinsPool.
            gameObject.SetActive(false);
        }
    }
}
