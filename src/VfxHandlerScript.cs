using System.Collections.Generic;
using CCGKit;
using UnityEngine;

/// <summary>
/// Shared state of the fight and ability effects: the cards involved, the effect prefabs by card
/// type, kind and family, and the camera shake.
/// </summary>
public class VfxHandlerScript : MonoBehaviour
{
    public static VfxHandlerScript Instance;

    public CameraShake cameraShake;
    public Transform attackerpos, defenderpos, abilityAttackerpos, abilityDefenderpos, cardpreviewPopupParent;
    public bool vfxdone, _isattackDone;
    public List<RuntimeCard> vfxAffectedCardId = new List<RuntimeCard>();
    public List<CardTypeVfx> cardTypeVfxList;

    private void Awake()
    {
        Instance = this;
    }
}
