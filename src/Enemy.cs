/*
 * Gives a target a health pool filled to maxHealth on Start; damage to zero or below marks it dead
 * and deactivates it.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    [Tooltip("Health of the Enemys")]
    public float maxHealth = 50f;
    [HideInInspector]
    public float currentHealth;
    public bool dead = false;

    private void Start()
    {
        currentHealth = maxHealth;
    }

    public void TakeDamage(float amount)
    {
        currentHealth -= amount;

        if (currentHealth <= 0)
        {
            Die();
        }
    }

    private void Die()
    {
        dead = true;
        // EnemySpawn later finds the inactive object and restores it.
        this.gameObject.SetActive(false);
    }
}
