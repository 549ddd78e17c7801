/*
 * Drives the attack and damage effects of DamageEffectController on a small staged battle and
 * checks, frame by frame, what is shown and what the player may touch. Battle builds that stage
 * into the fields: an active human player whose manager has input authority, one playable hand
 * card, a vfx table with a projectile and a hit object, two creatures of 30 attack and 100 life,
 * and hidden damage texts. Each test calls one controller method, then advances EngineLoop by
 * fixed frame counts so each assert falls before or after one of the controller's timed steps.
 */
using System.Collections.Generic;
using System.Reflection;
using CCGKit;
using Fusion;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using Xunit;

// Frame counts: one step is 0.02 s of engine time, and the fight starts at frame 0.
public class FightTests : EngineTest
{
    DamageEffectController fx;
    BoardCreature a, t;
    HandCard hand;
    DemoHumanPlayer human;
    GameObject hit, counter, preview;
    List<TextMeshPro> hp, at;

    [Fact]
    public void WaitforbothSide_PlaysTheFightThenResolvesItAndResumesPlay()
    {
        Battle();
        ServerRpcManager remote = Make<ServerRpcManager>();
        // A second manager marked busy; the last asserts check that the reset clears only the
        // human player's manager and leaves this one set.
        remote.isAbilityRunning = true;

        // 30 is shown on the target and 10 as the counter on the attacker; by the end the lives
        // read 100 - 10 = 90 and 100 - 30 = 70.
        fx.waitforbothSide(a.gameObject, t.gameObject, hit, counter, 30, 10, t.card, a.card);
        // At frame 0 the hand is locked (selection sprite on, collider off) and the target is
        // lifted to sorting order 1.
        Assert.True(hand.cardSelectionSprite.enabled);
        Assert.False(hand.GetComponent<BoxCollider2D>().enabled);
        Assert.Equal(1, t.GetComponent<SortingGroup>().sortingOrder);

        EngineLoop.Step(5);
        // Frame 5 (0.1 s): the preview popup is gone; == is used because a destroyed engine object
        // compares equal to null.
        Assert.True(preview == null);
        Assert.True(GameObject.Find("Projectile(Clone)").transform.position.z < 0f);

        // Frame 35 (0.7 s): both numbers show, yet the target still has 100 life, so the damage
        // lands later.
        EngineLoop.Step(30);
        Assert.Null(GameObject.Find("Projectile(Clone)"));
        Assert.Equal(new[] { "30", "10" }, hp.ConvertAll(x => x.text));
        Assert.True(hp.TrueForAll(x => x.gameObject.activeInHierarchy));
        Assert.Equal(100, t.card.Life);
        Assert.False(a.canBeSelected);

        // Frame 148 (2.96 s): both lives are applied, input is back, and each text is hidden with
        // its holder moved under the controller.
        EngineLoop.Step(113);
        Assert.Equal((90, 70), (a.card.Life, t.card.Life));
        Assert.True(a.canBeSelected);
        Assert.True(hp.TrueForAll(x => !x.gameObject.activeInHierarchy && x.transform.parent.parent == fx.transform));

        // Frame 198: after the first text's own AbilityDone (frame 195), before the reset at 200.
        EngineLoop.Step(50);
        // Marked busy again so the step past frame 200 shows whether the reset clears it; the
        // attacker still has sorting order 1 here.
        human.manager.isAbilityRunning = true;
        Assert.Equal(1, a.GetComponent<SortingGroup>().sortingOrder);
        Assert.False(hand.GetComponent<BoxCollider2D>().enabled);

        // Frame 201: both sorting orders are back to 0, the human manager is freed and the hand
        // card is released.
        EngineLoop.Step(3);
        Assert.Equal((0, 0), (a.GetComponent<SortingGroup>().sortingOrder, t.GetComponent<SortingGroup>().sortingOrder));
        Assert.False(human.manager.isAbilityRunning);
        Assert.True(remote.isAbilityRunning);
        Assert.False(hand.cardSelectionSprite.enabled);
        Assert.True(hand.GetComponent<BoxCollider2D>().enabled);
    }

    [Fact]
    public void WaitforbothSide_TargetThatCannotCounter_ShowsOnlyTheAttackNumber()
    {
        Battle();
        // With counters off, only the first health text is used and no Counter clone is made.
        t.card.cardDisadvantageStates.canCounterAttack = false;

        fx.waitforbothSide(a.gameObject, t.gameObject, hit, counter, 30, 10, t.card, a.card);
        EngineLoop.Step(35);

        Assert.Equal("30", hp[0].text);
        Assert.True(hp[0].gameObject.activeInHierarchy);
        Assert.False(hp[1].gameObject.activeInHierarchy);
        Assert.Null(GameObject.Find("Counter(Clone)"));
    }

    [Fact]
    public void VfxCreatureablilityAttack_ShowsGainGreenLossRedAndBothNumbersStacked()
    {
        Battle();
        // A gain of 5 and a loss of -4 go into separate texts; the loss is shown without its sign.
        fx.vfxCreatureablilityAttack(a.gameObject, t.gameObject, 5, true, false);
        fx.vfxCreatureablilityAttack(a.gameObject, t.gameObject, -4, false, false);
        EngineLoop.Step(30);
        Assert.Equal(("5", Color.green), (hp[0].text, hp[0].color));
        Assert.Equal(("4", Color.red), (hp[1].text, hp[1].color));
        Assert.False(at[0].gameObject.activeInHierarchy);

        // 80 frames let the first two numbers finish; with the last flag true and an attack value
        // of 3, the attack text sits above at y 0.22 and the health text below at y -0.22.
        EngineLoop.Step(50);
        fx.vfxCreatureablilityAttack(a.gameObject, t.gameObject, 7, true, true, 3);
        EngineLoop.Step(30);
        Assert.Equal(("3", 0.22f), (at[0].text, at[0].transform.localPosition.y));
        Assert.Equal(("7", -0.22f), (hp[0].text, hp[0].transform.localPosition.y));
    }

    [Fact]
    public void VfxCreatureablilityAttack_WithNoTarget_ReleasesInputThroughTruebeforevfx()
    {
        Battle();
        // Against the AI, waitforvfx holds input for 4 s, so only truebeforevfx (frame 25 + 3 s) frees it sooner.
        PhotonNetworkManager.Instance.AI = true;

        // In frames: truebeforevfx frees input at 25 + 150 = 175, so frame 170 is still locked and
        // frame 180 free, while waitforvfx's 4 s would last to frame 200.
        fx.vfxCreatureablilityAttack(a.gameObject, null, 5, true, false);
        Assert.False(human.isInputEnabled);

        EngineLoop.Step(170);
        Assert.False(human.isInputEnabled);
        EngineLoop.Step(10);
        Assert.True(human.isInputEnabled);
        Assert.False(hp[0].gameObject.activeInHierarchy);
    }

    [Fact]
    public void RotateCard_TurnsTheCardAFullTurn()
    {
        DamageEffectController controller = Make<DamageEffectController>();
        var card = new GameObject("Card", typeof(RectTransform));

        // 20 frames are 0.4 s; reading 360 back relies on the stub Transform keeping the angle as
        // set instead of wrapping it to 0.
        controller.StartCoroutine(controller.rotateCard(card));
        EngineLoop.Step(20);

        Assert.Equal(360f, card.transform.eulerAngles.y, 3);
    }

    [Fact]
    public void OnEnable_TakesTheDamageCeilingFromTheCreatureAttackMaximum()
    {
        DamageEffectController controller = Make<DamageEffectController>();

        // The field is private, so reflection reads it right after the component is made, with no
        // battle built.
        FieldInfo field = typeof(DamageEffectController).GetField("maxdamageValue", BindingFlags.NonPublic | BindingFlags.Instance);
        Assert.Equal(145, field.GetValue(controller));
    }

    void Battle()
    {
        human = Make<DemoHumanPlayer>();
        human.isActivePlayer = true;
        human.manager = Make<ServerRpcManager>();
        // Only this manager gets input authority, which the first test uses to tell it apart from
        // its extra manager.
        human.manager.GetComponent<NetworkObject>().HasInputAuthority = true;
        hand = Make<HandCard>();
        // The hand card is the player's only creature card; the first test checks it is locked
        // during the fight and released after.
        Make<ItemsGenerator>().playerCreatureCards = new List<HandCard> { hand };
        hand.isPlayable = true;
        hand.cardSelectionSprite = Make<SpriteRenderer>(hand.transform);
        // Starts off so that the fight turning it on can be seen.
        hand.cardSelectionSprite.enabled = false;
        Make<PhotonNetworkManager>();

        VfxHandlerScript vfx = Make<VfxHandlerScript>();
        vfx.cameraShake = Make<CameraShake>();
        vfx.cardpreviewPopupParent = new GameObject("Previews").transform;
        preview = new GameObject("Preview");
        preview.transform.SetParent(vfx.cardpreviewPopupParent);
        var projectile = new GameObject("Projectile");
        new GameObject("Head").transform.SetParent(projectile.transform);
        hit = new GameObject("Hit");
        counter = new GameObject("Counter");
        // One card type with one kind and one family: the projectile is cloned as
        // "Projectile(Clone)" and the hit effect is the Hit object.
        var family = new CardFamilyVfx { hitVfx = hit };
        var kind = new CardKindVfx { cardFamilyType = new List<CardFamilyVfx> { family } };
        vfx.cardTypeVfxList = new List<CardTypeVfx> { new CardTypeVfx { VfxProjectileMotion = projectile, cardKindList = new List<CardKindVfx> { kind } } };

        Transform board = new GameObject("Board").transform;
        // Creatures stand at y -2 and y 2 on one board, each with a SortingGroup whose order the
        // tests read.
        BoardCreature Creature(float y)
        {
            BoardCreature creature = Make<BoardCreature>(board);
            creature.transform.position = new Vector3(0f, y, 0f);
            creature.card = new RuntimeCard { Attack = 30, Life = 100 };
            creature.gameObject.AddComponent<SortingGroup>();
            return creature;
        }
        a = Creature(-2f);
        t = Creature(2f);
        human.playerBoardCards = new List<GameObject> { a.gameObject };

        // Each text sits under its own holder that starts inactive, so a text counts as shown only
        // while the controller has activated it.
        TextMeshPro Text()
        {
            var holder = new GameObject("Damage");
            holder.SetActive(false);
            return Make<TextMeshPro>(holder.transform);
        }
        fx = Make<DamageEffectController>();
        fx.healthTextDamages = hp = new List<TextMeshPro> { Text(), Text() };
        fx.attackTextDamages = at = new List<TextMeshPro> { Text() };
    }
}
