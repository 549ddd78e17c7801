/*
 * Plays the on-board attack and ability animations for creature cards. It flies a projectile
 * prefab along a curve from attacker to defender, spawns hit effects and pops up floating damage
 * numbers, then hands control back to gameplay and the network. waitforbothSide starts a creature
 * fight through VfxHitDefence, which can include a counter-attack; vfxCreatureablilityAttack and
 * waitforbothSide2 start an ability hit through VfxHitDefence2. Both entry points raise the
 * sorting order of the two cards and start Ressetsorting, which lowers the order again four
 * seconds later and sends ability-done RPCs. Attacker and defender transforms travel through
 * fields on VfxHandlerScript.Instance, while projectile paths are sampled into the shared
 * positions array and damage numbers come from pooled TextMeshPro objects.
 */
using System.Collections;
using System.Collections.Generic;
using CCGKit;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// Scene component reached through the static Instance; its public methods are the entry points and
/// its coroutines run the timed animation steps.
/// </summary>
public class DamageEffectController : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake to run; a later instance leaves it unchanged.
    /// </summary>
    public static DamageEffectController Instance;



    float maxFontSize = 1.35f;
    float minFontSize = 1f;
    /// <summary>
    /// Lower bound used both in the factorValue formula and in the font-size branches of the popup
    /// methods.
    /// </summary>
    int minDamageValue = 40;
    /// <summary>
    /// Filled in OnEnable from the maxValue of the "Attack" stat on the "Creature" card type; it
    /// stays 0 if no such card type exists.
    /// </summary>
    private int maxdamageValue;
    /// <summary>
    /// Computed in int arithmetic before it is stored, so remainders are dropped: with min 40 and
    /// max 95, (95 - 40) / 10 = 5, plus 1 gives 6.
    /// </summary>
    float factorValue;


    /// <summary>
    /// Pool of damage-number texts. An entry counts as free while its GameObject is inactive in the
    /// hierarchy, and DisableText deactivates its parent to return it to the pool.
    /// </summary>
    public List<TextMeshPro> healthTextDamages;
    /// <summary>
    /// Second pool, used only for the attack number when an ability changes both stats at once.
    /// </summary>
    public List<TextMeshPro> attackTextDamages;
    [HideInInspector] public int damagevalue1, damagevalue2;
    /// <summary>
    /// Holds the start, control and end points. SetProjectilePath clears and rebuilds it on every
    /// call.
    /// </summary>
    List<Vector3> controlPoints = new List<Vector3>();
    /// <summary>
    /// Number of curve samples. It must not exceed the length of positions, because
    /// SetProjectilePath writes positions[i - 1] for i up to this value.
    /// </summary>
    int SEGMENT_COUNT = 10;
    /// <summary>
    /// Flipped at the start of every SetProjectilePath call, so paths between vertically aligned
    /// cards bend to alternating sides.
    /// </summary>
    private bool isFirstAttack = false;
    private Transform oldCardTransform;
    private TextMeshPro tempText;
    /// <summary>
    /// Shared by both hit coroutines. Their LookAt loops read it step by step, so a
    /// SetProjectilePath call made during an animation changes the points those loops aim at.
    /// </summary>
    Vector3[] positions = new Vector3[10];
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }
    /// <summary>
    /// Requires GameManager.Instance and its config to exist before this component is enabled. The
    /// Creature card type is expected to define an Attack stat.
    /// </summary>
    private void OnEnable()
    {
        foreach (var item in GameManager.Instance.config.cardTypes)
        {
            if (item.name == "Creature")
            {

                DefinitionStat attack = item.stats.Find(s => s.name == "Attack");
                maxdamageValue = attack.maxValue;
                break;
            }
        }
        // Example: with an Attack maxValue of 100, (100 - 40) / 10 + 1 = 7.
        factorValue = ((maxdamageValue - minDamageValue) / 10) + 1;


    }
    private void OnDisable()
    {

    }

    /// <summary>
    /// Shows a fight damage number over a creature. It shakes the camera on the creature, takes the
    /// first inactive text from healthTextDamages, writes the absolute value and hands the text to
    /// SetupAnimation. If every pooled text is active, temp stays null and no number is shown.
    /// </summary>
    void waitforDamageTxt(Transform CreatureTransform, int DammageValue)
    {
        // A hit above the configured maximum sets the factor from the hit itself: with min 40 and
        // hit 130, (130 - 40) / 10 + 1 = 10.
        if (DammageValue > maxdamageValue)
        {
            factorValue = ((DammageValue - minDamageValue) / 10) + 1;
        }
        else
        {
            factorValue = ((maxdamageValue - minDamageValue) / 10) + 1;
        }

        VfxHandlerScript.Instance.cameraShake.cameraShakem(CreatureTransform.gameObject);
        TextMeshPro temp = null;
        foreach (var item in healthTextDamages)
        {
            if (!item.gameObject.activeInHierarchy && temp == null)
            {
                // Starts at zero scale; SetupAnimation then sets the visible scale of 5.
                item.transform.localScale = Vector3.zero;
                temp = item;
                // Every branch sets font size 0.8. The first two also turn off word wrapping, so
                // values of 40 and above stay on one line.
                if (DammageValue >= minDamageValue && DammageValue < 100)
                {
                    temp.enableWordWrapping = false;
                    temp.fontSize = 0.8f;
                }
                else if (DammageValue >= 100)
                {
                    temp.enableWordWrapping = false;
                    temp.fontSize = 0.8f;
                }
                else
                {
                    temp.fontSize = 0.8f;
                }

                // Mathf.Abs drops any minus sign, so the number shown is always non-negative.
                temp.text = Mathf.Abs(DammageValue).ToString();
                SetupAnimation(temp, CreatureTransform, false);
                break;
            }
        }
        // SetupAnimation moved the parent onto the creature, so a local position of zero centres
        // the text on the creature, including its z.
        SetPositionForDamageText(temp, null, 0);
    }
    /// <summary>
    /// Ability version of the popup. With effectBoth false it shows one number from the health
    /// pool. With effectBoth true it takes an attack number from attackTextDamages and a health
    /// number from healthTextDamages. Green marks an increase and red a decrease in both cases.
    /// </summary>
    void waitforDamageTxt2(Transform CreatureTransform, int DammageValue, bool incressValue, bool effectBoth, int attackValue = 0)
    {
        Debug.Log("DammageValue=" + DammageValue);
        Debug.Log("attackValue=" + attackValue);
        if (!effectBoth)
        {
            if (DammageValue > maxdamageValue)
            {
                factorValue = ((DammageValue - minDamageValue) / 10) + 1;
            }
            else
            {
                factorValue = ((maxdamageValue - minDamageValue) / 10) + 1;
            }

            VfxHandlerScript.Instance.cameraShake.cameraShakem(CreatureTransform.gameObject);
            TextMeshPro temp = null;
            foreach (var item in healthTextDamages)
            {
                if (!item.gameObject.activeInHierarchy && temp == null)
                {
                    item.transform.localScale = Vector3.zero;
                    temp = item;
                    if (DammageValue >= minDamageValue && DammageValue < 100)
                    {
                        temp.enableWordWrapping = false;
                        temp.fontSize = 0.8f;
                    }
                    else if (DammageValue >= 100)
                    {
                        temp.enableWordWrapping = false;
                        temp.fontSize = 0.8f;
                    }
                    else
                    {
                        temp.fontSize = 0.8f;
                    }
                    if (incressValue)
                    {
                        temp.color = Color.green;
                    }
                    else
                    {
                        temp.color = Color.red;
                    }
                    temp.text = Mathf.Abs(DammageValue).ToString();
                    SetupAnimation(temp, CreatureTransform, true);
                    break;
                }
            }
            SetPositionForDamageText(temp, null, 0);
        }
        else if (effectBoth)
        {
            // In the two-stat case the factor follows attackValue rather than DammageValue.
            if (attackValue > maxdamageValue)
            {
                factorValue = ((attackValue - minDamageValue) / 10) + 1;
            }
            else
            {
                factorValue = ((maxdamageValue - minDamageValue) / 10) + 1;
            }

            VfxHandlerScript.Instance.cameraShake.cameraShakem(CreatureTransform.gameObject);
            TextMeshPro attacktxt = null;
            TextMeshPro healthTxt = null;

            foreach (var item in attackTextDamages)
            {
                if (!item.gameObject.activeInHierarchy && attacktxt == null)
                {
                    item.transform.localScale = Vector3.zero;
                    attacktxt = item;
                    if (attackValue >= minDamageValue && attackValue < 100)
                    {
                        attacktxt.enableWordWrapping = false;
                        attacktxt.fontSize = 0.8f;
                    }
                    else if (attackValue >= 100)
                    {
                        attacktxt.enableWordWrapping = false;
                        attacktxt.fontSize = 0.8f;
                    }
                    else
                    {
                        attacktxt.fontSize = 0.8f;
                    }
                    if (incressValue)
                    {
                        attacktxt.color = Color.green;
                    }
                    else
                    {
                        attacktxt.color = Color.red;
                    }
                    attacktxt.text = Mathf.Abs(attackValue).ToString();
                    SetupAnimation(attacktxt, CreatureTransform, true);
                    break;
                }
            }
            {
                foreach (var item in healthTextDamages)
                {
                    if (!item.gameObject.activeInHierarchy && healthTxt == null)
                    {
                        item.transform.localScale = Vector3.zero;
                        healthTxt = item;
                        if (DammageValue >= minDamageValue && DammageValue < 100)
                        {
                            healthTxt.enableWordWrapping = false;
                            healthTxt.fontSize = 0.8f;
                        }
                        else if (DammageValue >= 100)
                        {
                            healthTxt.enableWordWrapping = false;
                            healthTxt.fontSize = 0.8f;
                        }
                        else
                        {
                            healthTxt.fontSize = 0.8f;
                        }
                        if (incressValue)
                        {
                            healthTxt.color = Color.green;
                        }
                        else
                        {
                            healthTxt.color = Color.red;
                        }
                        healthTxt.text = Mathf.Abs(DammageValue).ToString();
                        SetupAnimation(healthTxt, CreatureTransform, true);
                        break;
                    }
                }
                // The attack text is passed as the first argument, so with type 1 it is placed
                // 0.22 above and the health text 0.22 below. If either pool had no free entry,
                // neither text is moved.
                SetPositionForDamageText(attacktxt, healthTxt, 1);
            }
        }
    }


    /// <summary>
    /// Type 0 centres the first text on its parent. Any other type stacks the first text above the
    /// second, and only when both are present.
    /// </summary>
    public void SetPositionForDamageText(TextMeshPro itemhealth, TextMeshPro itemattack, int type)
    {
        if (type == 0)
        {
            if (itemhealth != null)
            {
                itemhealth.transform.localPosition = new Vector3(0f, 0f, 0f);
            }
        }
        else
        {
            if (itemhealth != null && itemattack != null)
            {
                itemhealth.transform.localPosition = new Vector3(0f, 0.22f, 0f);
                itemattack.transform.localPosition = new Vector3(0f, -0.22f, 0f);
            }
        }
    }



    /// <summary>
    /// Entry point for an ability hit. It raises both cards' sorting order, schedules Ressetsorting
    /// and, while the human is the active player, shows the selection sprite and disables the
    /// collider on each playable hand creature. It then asks the player to wait 4 s against the AI
    /// or 3 s otherwise, clears the card preview popups and starts VfxHitDefence2 with the
    /// projectile prefab for the attacker's Cardtypeint. An exception inside the try block sets
    /// vfxdone, the same flag VfxHitDefence2 sets when it finishes.
    /// </summary>
    public void waitforbothSide2(GameObject parent, GameObject target, GameObject VFX, int value, bool incressValue, bool effectBoth, int attackValue = 0)
    {
        print("..............................................wait for both side2222");
        // Any null parent or target is logged here. The code below still dereferences the parent,
        // and a failure inside the try block is caught; a null target plays without a hit.
        DemoHumanPlayer human = FindObjectOfType<DemoHumanPlayer>();
        BoardCreature attacker = parent.GetComponent<BoardCreature>();
        if (parent != null)
        {
            VfxHandlerScript.Instance.attackerpos = parent.transform;
            parent.GetComponent<SortingGroup>().sortingOrder = 1;
        }
        else
        {
            Debug.LogError("parent  Null");
        }


        if (target != null)
        {
            target.GetComponent<SortingGroup>().sortingOrder = 1;
            VfxHandlerScript.Instance.defenderpos = target.transform;
        }
        else
        {
            Debug.LogError("Target  Null");
        }




        // Runs alongside the hit coroutine; the sorting reset and the RPCs fire four seconds from
        // here whatever the animation is doing.
        StartCoroutine(Ressetsorting(parent, target));


        for (int i = 0; i < ItemsGenerator.instance.playerCreatureCards.Count; i++)
        {
            if (human.isActivePlayer && ItemsGenerator.instance.playerCreatureCards[i].isPlayable)
            {

                ItemsGenerator.instance.playerCreatureCards[i].cardSelectionSprite.enabled = true;
                ItemsGenerator.instance.playerCreatureCards[i].gameObject.GetComponent<BoxCollider2D>().enabled = false;

            }
        }
        if (PhotonNetworkManager.Instance.AI)
        {
            human.waitforvfx(4f);
        }
        else
        {
            human.waitforvfx(3f);
        }



        try
        {
            // Destroy is deferred to the end of the frame, so iterating the children while
            // destroying them does not skip any.
            foreach (Transform removeItem in VfxHandlerScript.Instance.cardpreviewPopupParent)
            {
                Destroy(removeItem.gameObject);
            }
            GameUI firegui = FindObjectOfType<GameUI>();
            VfxHandlerScript.Instance.abilityAttackerpos = parent.transform;
            // A missing target is stored as null; VfxHitDefence2 then skips the hit effect and the
            // damage number.
            VfxHandlerScript.Instance.abilityDefenderpos = target != null ? target.transform : null;
            GameObject Pvfx = VfxHandlerScript.Instance.cardTypeVfxList[parent.GetComponent<BoardCreature>().Cardtypeint].VfxProjectileMotion;
            StartCoroutine(VfxHitDefence2(VFX, Pvfx, target, parent, value, incressValue, effectBoth, attackValue));
        }
        catch (System.Exception e)
        {
            VfxHandlerScript.Instance.vfxdone = true;
            Debug.LogError("Exception  " + e);
        }
    }

    /// <summary>
    /// Entry point for a creature fight. It clears vfxdone, locks the hand as waitforbothSide2
    /// does, clears preview popups, stores attacker and defender transforms on VfxHandlerScript and
    /// starts VfxHitDefence. It records both cards in vfxAffectedCardId and schedules
    /// Ressetsorting.
    /// </summary>
    public void waitforbothSide(GameObject parent, GameObject target, GameObject VFX, GameObject Dvfx, int attackvalue, int backAttackValue, RuntimeCard attacked, RuntimeCard attacking)

    {
        print("..............................................wait for both side");
        VfxHandlerScript.Instance.vfxdone = false;
        DemoHumanPlayer human = FindObjectOfType<DemoHumanPlayer>();
        BoardCreature attacker = parent.GetComponent<BoardCreature>();


        for (int i = 0; i < ItemsGenerator.instance.playerCreatureCards.Count; i++)
        {
            if (human.isActivePlayer && ItemsGenerator.instance.playerCreatureCards[i].isPlayable)
            {
                ItemsGenerator.instance.playerCreatureCards[i].cardSelectionSprite.enabled = true;
                ItemsGenerator.instance.playerCreatureCards[i].gameObject.GetComponent<BoxCollider2D>().enabled = false;
            }
        }
        human.waitforvfx(3f);
        foreach (Transform removeItem in VfxHandlerScript.Instance.cardpreviewPopupParent)
        {
            Destroy(removeItem.gameObject);
        }



        if (parent != null)
        {
            VfxHandlerScript.Instance.attackerpos = parent.transform;
            parent.GetComponent<SortingGroup>().sortingOrder = 1;
        }
        else
        {
            Debug.LogError("parent  Null");
        }


        if (target != null)
        {
            target.GetComponent<SortingGroup>().sortingOrder = 1;
            VfxHandlerScript.Instance.defenderpos = target.transform;
        }
        else
        {
            Debug.LogError("Target  Null");
        }
        GameObject Pvfx = VfxHandlerScript.Instance.cardTypeVfxList[parent.GetComponent<BoardCreature>().Cardtypeint].VfxProjectileMotion;


        // Whether the defender can counter-attack decides if VfxHitDefence plays the return
        // projectile and the damage on the attacker.
        if (!target.GetComponent<BoardCreature>().card.cardDisadvantageStates.canCounterAttack)
        {
            Debug.Log("Cant Counter Attack");
            StartCoroutine(VfxHitDefence(VFX, Dvfx, Pvfx, attackvalue, backAttackValue, false, attacked, attacking));
        }
        else
        {
            StartCoroutine(VfxHitDefence(VFX, Dvfx, Pvfx, attackvalue, backAttackValue, true, attacked, attacking));
        }

        // StartCoroutine runs VfxHitDefence up to its first yield before returning, so the
        // projectile is already spawned and moving when the cards are recorded here.
        if (target.GetComponent<BoardCreature>() != null)
        {
            // The Contains check keeps each card in the list at most once. VfxHitDefence clears
            // the list after the exchange, and DisableText clears it 0.5 s after each popup.
            if (!VfxHandlerScript.Instance.vfxAffectedCardId.Contains(target.GetComponent<BoardCreature>().card))
            {
                VfxHandlerScript.Instance.vfxAffectedCardId.Add(target.GetComponent<BoardCreature>().card);
            }
        }
        if (parent.GetComponent<BoardCreature>() != null)
        {
            if (!VfxHandlerScript.Instance.vfxAffectedCardId.Contains(parent.GetComponent<BoardCreature>().card))
            {
                VfxHandlerScript.Instance.vfxAffectedCardId.Add(parent.GetComponent<BoardCreature>().card);
            }
        }

        StartCoroutine(Ressetsorting(parent, target));



    }
    /// <summary>
    /// Builds a quadratic Bezier from the attacker to the defender and samples it at t = 0.1 to
    /// 1.0, so positions[9] equals defenderpos. The control point sits at the attacker's x, the
    /// defender's y and z -5. When both x values match, it is shifted 2 units sideways. Example:
    /// attacker (0,0,0), defender (0,4,0), first call gives midpoint (2,4,-5), and t = 0.5 gives
    /// 0.25*(0,0,0) + 0.5*(2,4,-5) + 0.25*(0,4,0) = (1,3,-2.5), stored in positions[4].
    /// </summary>
    private void SetProjectilePath(Vector3 defenderpos, Vector3 attackerpos)
    {
        // Flipped before use, so the first call after start uses the +2 side.
        isFirstAttack = !isFirstAttack;
        controlPoints.Clear();
        Vector3 midpoint;

        if (defenderpos.x == attackerpos.x)
        {
            if (isFirstAttack)
            {
                midpoint = new Vector3(attackerpos.x + 2f, defenderpos.y, -5f);
            }
            else
            {
                midpoint = new Vector3(attackerpos.x - 2f, defenderpos.y, -5f);
            }
        }
        else
        {
            midpoint = new Vector3(attackerpos.x, defenderpos.y, -5f);
        }

        controlPoints.Add(attackerpos);
        controlPoints.Add(midpoint);
        controlPoints.Add(defenderpos);
        for (int i = 1; i < SEGMENT_COUNT + 1; i++)
        {
            float t = (float)i / SEGMENT_COUNT;
            positions[i - 1] = CalculateQuadraticBezierPoint(t, controlPoints[0], controlPoints[1], controlPoints[2]);
        }
    }
    /// <summary>
    /// Evaluates (1-t)^2 p0 + 2(1-t)t p1 + t^2 p2; t = 0 returns p0 and t = 1 returns p2.
    /// </summary>
    private Vector3 CalculateQuadraticBezierPoint(float t, Vector3 p0, Vector3 p1, Vector3 p2)
    {
        float u = 1 - t;
        float tt = t * t;
        return (u * u * p0) + (2 * u * t * p1) + (tt * p2);
    }
    /// <summary>
    /// After four seconds it sets both cards back to sorting order 0. Each ServerRpcManager whose
    /// Fusion NetworkObject has input authority then sends Rpc_AbilityDone and
    /// Rpc_PlayerResumeInteraction(0).
    /// </summary>
    public IEnumerator Ressetsorting(GameObject parent, GameObject target)
    {
        yield return new WaitForSeconds(4f);
        if (parent != null)
        {
            parent.GetComponent<SortingGroup>().sortingOrder = 0;
        }
        else
        {
            Debug.LogError("parent  Null");
        }
        if (target != null)
        {
            target.GetComponent<SortingGroup>().sortingOrder = 0;
        }
        else
        {
            Debug.LogError("target  Null");
        }
        ServerRpcManager[] manager = FindObjectsOfType<ServerRpcManager>();
        foreach (ServerRpcManager item in manager)
        {
            if (item.gameObject.GetComponent<Fusion.NetworkObject>().HasInputAuthority)
            {
                item.Rpc_AbilityDone();
                item.Rpc_PlayerResumeInteraction(0f);
            }
        }

    }


    /// <summary>
    /// Fight timeline. The projectile goes from attacker to defender, then the hit effect and the
    /// defender's number appear. If canCounter, a return projectile, a hit effect and Dvfx play on
    /// the attacker with the attacker's number. Next come the events, removal of targeting arrows
    /// and timed clean-up of the effects. After 2 s the fight is resolved through
    /// effectSolver.FightCreature2, and every board card's selection state is reset.
    /// </summary>
    public IEnumerator VfxHitDefence(GameObject Vfx, GameObject Dvfx, GameObject vfxProjection, int attackvalue, int backAttackValue, bool canCounter, RuntimeCard attacked, RuntimeCard attacking)
    {
        GameObject vfxInstance = null;
        GameObject vfxInstance2 = null;

        vfxInstance = Instantiate(vfxProjection);
        SortingGroup sortingGroup = vfxInstance.AddComponent(typeof(SortingGroup)) as SortingGroup;
        // Indexes the project's sorting layer list, so at least five sorting layers must exist.
        // All effects in this class use the fifth one.
        sortingGroup.sortingLayerName = SortingLayer.layers[4].name;
        sortingGroup.sortingOrder = 5;
        vfxInstance.transform.position = VfxHandlerScript.Instance.attackerpos.position;
        vfxInstance.transform.eulerAngles = VfxHandlerScript.Instance.attackerpos.localEulerAngles;
        // Arguments are defender first and attacker second, so the path runs from the attacker
        // toward the defender.
        SetProjectilePath(VfxHandlerScript.Instance.defenderpos.position, VfxHandlerScript.Instance.attackerpos.position);
        vfxInstance.transform.DOPath(positions, 0.4f, PathType.Linear);
        // Turns the projectile's first child toward each sample in turn, with a short wait per
        // step; the projectile is destroyed once the ten steps are done.
        for (int x = 0; x < SEGMENT_COUNT; x++)
        {
            vfxInstance.transform.GetChild(0).transform.LookAt(positions[x]);
            yield return new WaitForSeconds(0.01f);
        }
        Destroy(vfxInstance);
        VfxHandlerScript.Instance.defenderpos.GetComponent<BoardCreature>().StopSleepingParticles();
        vfxInstance2 = Instantiate(Vfx, VfxHandlerScript.Instance.defenderpos);
        SortingGroup sortingGroup2 = vfxInstance2.AddComponent(typeof(SortingGroup)) as SortingGroup;
        sortingGroup2.sortingLayerName = SortingLayer.layers[4].name;
        sortingGroup2.sortingOrder = 5;
        // SetParent keeps the world position, so the effect spawns on the defender but no longer
        // follows the card's own transform.
        vfxInstance2.transform.SetParent(VfxHandlerScript.Instance.defenderpos.parent.transform);
        EventManager.OnInvokeCardAttackExpo();
        yield return new WaitForSeconds(0.2f);
        Debug.Log("====Attack Value : " + attackvalue);
        Debug.Log("====Back Attack Value : " + backAttackValue);
        // Zero or negative values produce no number.
        if (attackvalue > 0)
        {
            waitforDamageTxt(VfxHandlerScript.Instance.defenderpos, attackvalue);
        }
        GameObject vfxInstance3 = null;
        if (canCounter)
        {
            vfxInstance3 = Instantiate(vfxProjection);
            vfxInstance3.transform.position = VfxHandlerScript.Instance.defenderpos.position;
            vfxInstance3.transform.eulerAngles = VfxHandlerScript.Instance.defenderpos.localEulerAngles;
            SortingGroup sortingGroup3 = vfxInstance3.AddComponent(typeof(SortingGroup)) as SortingGroup;
            sortingGroup3.sortingLayerName = SortingLayer.layers[4].name;
            sortingGroup3.sortingOrder = 5;
            // Arguments swapped, so the return shot flies from defender to attacker. isFirstAttack
            // flips again, so a same-column counter-shot bends to the opposite side.
            SetProjectilePath(VfxHandlerScript.Instance.attackerpos.position, VfxHandlerScript.Instance.defenderpos.position);
            vfxInstance3.transform.DOPath(positions, 0.4f, PathType.Linear);
            for (int x = 0; x < SEGMENT_COUNT; x++)
            {
                vfxInstance3.transform.GetChild(0).transform.LookAt(positions[x]);
                yield return new WaitForSeconds(0.01f);
            }
            Destroy(vfxInstance3);
            vfxInstance3 = null;
        }

        GameObject vfxInstance4 = null;
        if (canCounter)
        {
            vfxInstance4 = Instantiate(Vfx, VfxHandlerScript.Instance.attackerpos);
            SortingGroup sortingGroup4 = vfxInstance4.AddComponent(typeof(SortingGroup)) as SortingGroup;
            sortingGroup4.sortingLayerName = SortingLayer.layers[4].name;
            sortingGroup4.sortingOrder = 5;
            vfxInstance4.transform.SetParent(VfxHandlerScript.Instance.attackerpos.parent.transform);
            if (backAttackValue > 0)
            {
                waitforDamageTxt(VfxHandlerScript.Instance.attackerpos, backAttackValue);
            }
        }
        VfxHandlerScript.Instance.attackerpos.GetComponent<BoardCreature>().StopSleepingParticles();
        GameObject vfxInstance5 = null;
        if (canCounter)
        {
            vfxInstance5 = Instantiate(Dvfx, VfxHandlerScript.Instance.attackerpos);
            SortingGroup sortingGroup5 = vfxInstance5.AddComponent(typeof(SortingGroup)) as SortingGroup;
            sortingGroup5.sortingLayerName = SortingLayer.layers[4].name;
            sortingGroup5.sortingOrder = 5;
            vfxInstance5.transform.SetParent(VfxHandlerScript.Instance.attackerpos.parent.transform);
        }
        EventManager.OnInvokeCardAttackExpo();
        EventManager.OnInvokeReturnAttackEvent();

        // The targeting arrows are found by their instantiated clone names.
        if (GameObject.Find("SpellTargetingArrow(Clone)") != null)
        {
            Destroy(GameObject.Find("SpellTargetingArrow(Clone)"));
        }
        if (GameObject.Find("FightTargetingArrow(Clone)") != null)
        {
            Destroy(GameObject.Find("FightTargetingArrow(Clone)"));
        }
        if (vfxInstance4 != null)
        {
            // This named effect variant is kept for 4 s; other counter-hit effects are kept for 2
            // s.
            if (vfxInstance4.name == "Fire x1 Variant 1(Clone)")
            {
                Destroy(vfxInstance4, 4f);
            }
            else
            {
                Destroy(vfxInstance4, 2f);
            }
        }
        if (vfxInstance2 != null)
        {
            Destroy(vfxInstance2, 1f);
        }
        VfxHandlerScript.Instance._isattackDone = false;
        VfxHandlerScript.Instance.vfxAffectedCardId.Clear();
        if (canCounter && vfxInstance5 != null)
        {
            Destroy(vfxInstance5, 1.5f);
        }
        yield return new WaitForSeconds(2f);
        // Game state changes only after the animation. The arguments go attacking, attacked,
        // backAttackValue, attackvalue.
        DemoHumanPlayer.Instance.effectSolver.FightCreature2(0, attacking, attacked, backAttackValue, attackvalue);
        for (int i = 0; i < DemoHumanPlayer.Instance.playerBoardCards.Count; i++)
        {
            if (DemoHumanPlayer.Instance.playerBoardCards[i] != null)
            {
                DemoHumanPlayer.Instance.playerBoardCards[i].GetComponent<BoardCreature>().SelctionTime(true, -1, SelectingPriority.None);
            }
        }
        yield break;
    }

    /// <summary>
    /// Ability timeline. A projectile flies from parent to target, then the hit effect and a damage
    /// popup through waitforDamageTxt2 appear; there is no counter-attack. Without a target it
    /// spawns an empty GameObject in place of the hit effect and calls truebeforevfx instead of
    /// showing a number. vfxdone is set once the popup has started.
    /// </summary>
    public IEnumerator VfxHitDefence2(GameObject Vfx, GameObject vfxProjection, GameObject target, GameObject parent, int value, bool incressValue, bool effectBoth, int attackValue = 0)
    {
        GameObject vfxInstance = null;
        GameObject vfxInstance2 = null;
        vfxInstance = Instantiate(vfxProjection);
        SortingGroup sortingGroup = vfxInstance.AddComponent(typeof(SortingGroup)) as SortingGroup;
        sortingGroup.sortingLayerName = SortingLayer.layers[4].name;
        sortingGroup.sortingOrder = 5;
        vfxInstance.transform.position = parent.transform.position;
        vfxInstance.transform.eulerAngles = parent.transform.localEulerAngles;
        if (target != null)
        {
            SetProjectilePath(target.transform.position, parent.transform.position);
        }
        vfxInstance.transform.DOPath(positions, 0.4f, PathType.Linear);
        for (int x = 0; x < SEGMENT_COUNT; x++)
        {
            vfxInstance.transform.GetChild(0).transform.LookAt(positions[x]);
            yield return new WaitForSeconds(0.01f);
        }
        yield return new WaitForSeconds(0.1f);
        Destroy(vfxInstance);
        if (target != null)
        {
            vfxInstance2 = Instantiate(Vfx, target.transform);
            SortingGroup sortingGroup2 = vfxInstance2.AddComponent(typeof(SortingGroup)) as SortingGroup;
            sortingGroup2.sortingLayerName = SortingLayer.layers[4].name;
            sortingGroup2.sortingOrder = 5;
            // defenderpos was set to this target in waitforbothSide2, so the effect is moved under
            // the target's parent and keeps its world position.
            vfxInstance2.transform.SetParent(VfxHandlerScript.Instance.defenderpos.parent.transform);
        }
        else
        {
            // Empty placeholder, so the timed Destroy below still has something to remove.
            vfxInstance2 = new GameObject();
        }

        yield return new WaitForSeconds(0.2f);
        Debug.Log("Damage Value in Defence=" + value);
        // The sign is dropped here; waitforDamageTxt2 shows gain or loss by colour through
        // incressValue instead.
        int absoluteValue = Mathf.Abs(value);
        if (absoluteValue >= 0)
        {
            if (target != null)
            {
                waitforDamageTxt2(target.transform, absoluteValue, incressValue, effectBoth, attackValue);
            }
            else
            {
                DemoHumanPlayer.Instance.truebeforevfx(3f);
            }
        }
        VfxHandlerScript.Instance.vfxdone = true;
        if (vfxInstance2 != null)
        {
            Destroy(vfxInstance2, 1f);
        }
        yield return new WaitForSeconds(10f);
        yield break;
    }

    /// <summary>
    /// After 0.05 s it spins the target's RectTransform a full turn about the world y axis over 0.2
    /// s with OutSine easing. The target must have a RectTransform.
    /// </summary>
    public IEnumerator rotateCard(GameObject target)
    {
        yield return new WaitForSeconds(0.05f);
        target.GetComponent<RectTransform>().DORotate(new Vector3(0f, 360, 0f), 0.2f, RotateMode.WorldAxisAdd).SetEase(Ease.OutSine);
        yield break;
    }

    /// <summary>
    /// Chooses the hit effect through three nested lists indexed by the owner's Cardtypeint,
    /// Kindint and Familyint, then hands everything to waitforbothSide2.
    /// </summary>
    public void vfxCreatureablilityAttack(GameObject owner, GameObject opponent, int value, bool incressValue, bool effectBoth, int attackValue = 0)
    {
        waitforbothSide2(owner, opponent, VfxHandlerScript.Instance.cardTypeVfxList[owner.GetComponent<BoardCreature>().Cardtypeint].cardKindList[owner.GetComponent<BoardCreature>().Kindint].cardFamilyType[owner.GetComponent<BoardCreature>().Familyint].hitVfx.gameObject, value, incressValue, effectBoth, attackValue);
    }

    /// <summary>
    /// Moves the popup's parent onto the creature, sets the text scale to 5 in place of the zero
    /// scale set by callers, sets z to 0, activates the parent and schedules DisableText. Both
    /// branches do the same work; the flag only chooses which field remembers the result.
    /// </summary>
    public void SetupAnimation(TextMeshPro OwnerDammageText, Transform t, bool isAbilityUse1)
    {
        if (isAbilityUse1)
        {
            OwnerDammageText.transform.parent.transform.position = t.position;
            OwnerDammageText.transform.localScale = new Vector3(5, 5, 5);
            OwnerDammageText.transform.position = new Vector3(t.position.x, t.position.y, 0);
            OwnerDammageText.transform.parent.gameObject.SetActive(true);
            StartCoroutine(DisableText(OwnerDammageText.transform.parent.gameObject, OwnerDammageText.transform));
            oldCardTransform = t;
        }
        else
        {
            OwnerDammageText.transform.parent.transform.position = t.position;
            OwnerDammageText.transform.localScale = new Vector3(5, 5, 5);
            OwnerDammageText.transform.position = new Vector3(t.position.x, t.position.y, 0);
            OwnerDammageText.transform.parent.gameObject.SetActive(true);
            StartCoroutine(DisableText(OwnerDammageText.transform.parent.gameObject, OwnerDammageText.transform));
            tempText = OwnerDammageText;
        }
    }


    /// <summary>
    /// Returns a popup to its pool after 0.5 s and notifies the manager through canAbility. Three
    /// seconds later it calls truebeforevfx(3f) and Rpc_AbilityDone.
    /// </summary>
    private IEnumerator DisableText(GameObject obj, Transform child)
    {
        yield return new WaitForSeconds(0.5f);
        VfxHandlerScript.Instance.vfxAffectedCardId.Clear();
        // Expects the text to be the parent's first child. Resetting to red means a green ability
        // number does not carry over, and fight popups, which never set a colour, show red.
        obj.transform.GetChild(0).transform.GetComponent<TextMeshPro>().color = Color.red;
        obj.SetActive(false);
        // Moves the popup back under this controller's transform until its next use.
        obj.transform.SetParent(transform);
        child.localScale = Vector3.zero;
        obj.SetActive(false);
        DemoHumanPlayer.Instance.manager.canAbility();
        yield return new WaitForSeconds(3f);
        DemoHumanPlayer.Instance.truebeforevfx(3f);
        DemoHumanPlayer.Instance.manager.Rpc_AbilityDone();
        yield break;
    }

}
