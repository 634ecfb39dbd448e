/*
 * Places prefab copies under the first children of spawns, one per child, up to numberOfEnemys,
 * and brings back any copy that becomes inactive. Each slot has its own timer, which counts only
 * while that copy is inactive. After GameController.respawnTimer seconds the copy is reactivated
 * with full health and its dead flag cleared.
 */
using UnityEngine;

public class EnemySpawn : MonoBehaviour
{
    public GameObject spawns, prefab;
    [Tooltip("Number of Enemy's being Placed in Scene, is depending on how many Spawns available")]
    public int numberOfEnemys = 1;
    private GameObject[] child;
    private Transform tf;

    private Enemy enemy;
    private float[] timeSinceDeath;
    // Start is called before the first frame update
    void Start()
    {
        tf = spawns.GetComponent<Transform>();
        // The arrays are sized by numberOfEnemys even when there are fewer spawns; extra slots
        // stay null and Update skips them. Example: 3 enemies and 2 spawn points leave child[2]
        // null.
        child = new GameObject[numberOfEnemys];
        timeSinceDeath = new float[numberOfEnemys];
        if (tf.childCount != 0)
        {
            if (tf.childCount >= numberOfEnemys)
            {
                for (int i = 0; i < numberOfEnemys; i++)
                {
                    timeSinceDeath[i] = 0;
                    // Each copy becomes a child of the i-th spawn point.
                    child[i] = Instantiate(prefab, tf.GetChild(i));
                }
            }
            else
            {
                Debug.Log("Number of Enemys zu Hoch, zu wenige Spawns");
                for (int i = 0; i < tf.childCount; i++)
                {
                    timeSinceDeath[i] = 0;
                    child[i] = Instantiate(prefab, tf.GetChild(i));
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

        for (int i = 0; i < numberOfEnemys; i++)
        {
            if (child[i] != null)
            {
                if (!child[i].activeSelf)
                {
                    Respawn(child[i], i);
                }
            }
        }
    }


    private void Respawn(GameObject enemyObject, int index)
    {
        timeSinceDeath[index] += Time.deltaTime;
        // The test is strict, so with a timer of 2 the copy returns only after more than 2
        // seconds. It comes back in place without being moved.
        if (timeSinceDeath[index] > GameController.instance.respawnTimer)
        {
            enemyObject.SetActive(true);
            enemyObject.GetComponent<Enemy>().dead = false;
            enemyObject.GetComponent<Enemy>().currentHealth = enemyObject.GetComponent<Enemy>().maxHealth;
            timeSinceDeath[index] = 0;
        }
    }
}
