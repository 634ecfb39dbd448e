/*
 * Settings asset with a game version and a base nickname that gains a new random suffix on every
 * read.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Manager/GameSettings")]
public class GameSettings : ScriptableObject
{
    [SerializeField]
    private string gameVersion = "v0.1";
    public string GameVersion { get { return gameVersion; } }

    [SerializeField]
    private string nickName = "Player";
    public string NickName
    {
        get
        {
            // Int Range excludes the top value, so the suffix runs from 0 to 9998.
            int randomizerCounter = Random.Range(0, 9999);
            return nickName + randomizerCounter.ToString();
        }
    }
}
