using System.Collections;
using CCGKit;
using Fusion;
using UnityEngine;

[RequireComponent(typeof(NetworkObject))]
public class ServerRpcManager : NetworkBehaviour
{
    public bool canUseAbility;
    public bool isAbilityRunning;

    /// <summary>
    /// The player may use an ability again.
    /// </summary>
    public void canAbility()
    {
        canUseAbility = true;
    }

    /// <summary>
    /// The running ability is over.
    /// </summary>
    [Rpc]
    public void Rpc_AbilityDone()
    {
        isAbilityRunning = false;
    }

    /// <summary>
    /// After delay, the active player's playable hand cards can be clicked again: the reverse of
    /// the lock in DamageEffectController.waitforbothSide.
    /// </summary>
    [Rpc]
    public void Rpc_PlayerResumeInteraction(float delay)
    {
        StartCoroutine(ResumeInteraction(delay));
    }

    private IEnumerator ResumeInteraction(float delay)
    {
        yield return new WaitForSeconds(delay);
        if (DemoHumanPlayer.Instance != null && DemoHumanPlayer.Instance.isActivePlayer)
        {
            foreach (HandCard card in ItemsGenerator.instance.playerCreatureCards)
            {
                if (card.isPlayable)
                {
                    card.cardSelectionSprite.enabled = false;
                    card.gameObject.GetComponent<BoxCollider2D>().enabled = true;
                }
            }
        }
    }
}
