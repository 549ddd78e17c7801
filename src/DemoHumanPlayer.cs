using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CCGKit
{
    public class DemoHumanPlayer : MonoBehaviour
    {
        public static DemoHumanPlayer Instance;

        public bool isActivePlayer;
        public EffectSolver effectSolver = new EffectSolver();
        public List<GameObject> playerBoardCards;
        public ServerRpcManager manager;
        // Whether the player takes input now.
        public bool isInputEnabled = true;

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Blocks input now and gives it back after seconds.
        /// </summary>
        public void waitforvfx(float seconds)
        {
            isInputEnabled = false;
            StartCoroutine(EnableInputAfter(seconds));
        }

        /// <summary>
        /// Gives input back after seconds.
        /// </summary>
        public void truebeforevfx(float seconds)
        {
            StartCoroutine(EnableInputAfter(seconds));
        }

        private IEnumerator EnableInputAfter(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            isInputEnabled = true;
        }
    }
}
