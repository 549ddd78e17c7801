/*
 * The first Instance read builds the only GameManager, whose constructor parses the
 * GameConfiguration text asset with JsonUtility.
 */
using UnityEngine;

namespace CCGKit
{
    /// <summary>
    /// Holds the game's configuration, read once from Resources/GameConfiguration.json.
    /// </summary>
    public class GameManager
    {
        private static GameManager instance;

        public static GameManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameManager();
                }
                return instance;
            }
        }

        public GameConfiguration config;

        public GameManager()
        {
            // A missing asset makes this throw; instance then stays null and the next read
            // retries.
            config = JsonUtility.FromJson<GameConfiguration>(Resources.Load<TextAsset>("GameConfiguration").text);
        }
    }
}
