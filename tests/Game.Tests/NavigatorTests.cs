/*
 * Drives InputNavigator with simulated key presses and direct calls, then checks which control it
 * marks as selected. Build creates five controls of different kinds and assigns the navigator's
 * lists and fonts while its object is inactive. Activating the object afterwards means enabling
 * runs with the lists already in place. Press advances the engine loop by one step after each key,
 * so the navigator handles every press in its own update. Looks reduces the visible state of all
 * five controls to one letter each, so a test can compare the whole highlight pattern as a string
 * such as "NNSNN".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CCGKit;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class NavigatorTests : EngineTest
{
    /// <summary>
    /// These are separate sprite instances, so Look can tell the selected look from the normal one
    /// by comparing objects.
    /// </summary>
    readonly Sprite normal = new Sprite(), selected = new Sprite();
    /// <summary>
    /// These two font assets become the navigator's simple and glow fonts, and the font on the text
    /// entry shows that control's state.
    /// </summary>
    readonly TMP_FontAsset simple = ScriptableObject.CreateInstance<TMP_FontAsset>(), glow = ScriptableObject.CreateInstance<TMP_FontAsset>();

    [Fact]
    public void Tab_HighlightsEachControlInTurnAndWraps()
    {
        InputNavigator nav = Build("Menu");
        // Six presses cycle through five controls, so on the sixth press the counter must wrap
        // back to 0, as the i % 5 check expects.
        for (int i = 0; i < 6; i++)
        {
            Press(KeyCode.Tab);
            int at = i % 5;
            Assert.Equal(at, nav.counter);
            Assert.Same(nav.selectableObj[at].gameObject, EventSystem.current.currentSelectedGameObject);
            // The expected pattern puts an S at position at. For at = 2 it gives "NNSNN", so every
            // control except the current one must show its normal look.
            Assert.Equal("NNNNN".Remove(at, 1).Insert(at, "S"), Looks(nav));
        }
    }

    [Fact]
    public void Enter_PressesTheSelectedMenuButtonOnlyWhileInteractable()
    {
        InputNavigator nav = Build("Menu");
        MenuButton menu = nav.selectableObj[1].GetComponent<MenuButton>();
        int clicks = 0;
        menu.onClickEvent.AddListener(() => clicks++);
        // The counter starts at -1, so two Tabs bring it to 1, which is the MenuButton.
        Press(KeyCode.Tab, 2);

        Press(KeyCode.Return);
        Assert.Equal(1, clicks);
        // Once the button is not interactable, Return must neither click it nor move the counter
        // away from 1.
        menu.Interactable = false;
        Press(KeyCode.Return);
        Assert.Equal(1, clicks);
        Assert.Equal(1, nav.counter);
    }

    [Theory]
    [InlineData("_Home", 3)]
    [InlineData("_DeckBuilder", 3)]
    [InlineData("Menu", 4)]
    public void Enter_OnATextEntry_HighlightsItAgainOnHomeAndDeckBuilderElseMovesOn(string scene, int expected)
    {
        InputNavigator nav = Build(scene);
        // Four Tabs bring the counter from -1 to 3, which is the text entry.
        Press(KeyCode.Tab, 4);
        // Setting the simple font makes the entry look unselected before Return, so its look
        // afterwards shows whether Return highlighted it again.
        nav.selectableObj[3].GetComponentInChildren<TextMeshProUGUI>().font = simple;

        Press(KeyCode.Return);
        Assert.Equal(expected, nav.counter);
        // If the counter stays at 3, the entry shows the glow font again. If it moves to 4, the
        // input field takes the highlight and the entry stays normal.
        Assert.Equal(expected == 3 ? "NNNSN" : "NNNNS", Looks(nav));
    }

    [Fact]
    public void KeypadEnter_OnTheSecondControlOnly_SetsTheFlag()
    {
        InputNavigator nav = Build("Menu");
        Press(KeyCode.Tab);
        // With the counter at 0, KeypadEnter leaves the flag false. The flag is set only when
        // index 1 is current.
        Press(KeyCode.KeypadEnter);
        Assert.False(nav.isKeypadEnterPressed);

        Press(KeyCode.Tab);
        Press(KeyCode.KeypadEnter);
        Assert.True(nav.isKeypadEnterPressed);
    }

    [Fact]
    public void Tab_OnSplashWithPhoneSignUpOpen_ClosesTheCountryCodePanel()
    {
        Build("SplashScene");
        var signUp = Make<UserRegisterationManager>();
        var codes = signUp.gameObject.AddComponent<CountryCodeDropDown>();
        signUp.SignUpPanalwithPhone = new GameObject("Phone");
        codes.CountryCodePanal = new GameObject("Codes");
        // A new GameObject starts out active. With the phone panel hidden, the first Tab must
        // leave the country code panel open.
        signUp.SignUpPanalwithPhone.SetActive(false);

        Press(KeyCode.Tab);
        Assert.True(codes.CountryCodePanal.activeSelf);
        signUp.SignUpPanalwithPhone.SetActive(true);
        Press(KeyCode.Tab);
        Assert.False(codes.CountryCodePanal.activeSelf);
    }

    [Fact]
    public void OnSelectField_KeepsTheClickedControl_AndEnablingResetsEverything()
    {
        InputNavigator nav = Build("Menu");
        Assert.Equal("NNNNN", Looks(nav));

        // Calling this directly stands in for clicking the control, so the counter moves to 2
        // without any Tab.
        nav.OnSelectField(nav.selectableObj[2]);
        Assert.Equal(2, nav.counter);
        Assert.Equal("NNSNN", Looks(nav));

        // Toggling enabled runs the disable and enable handlers. Afterwards the counter is
        // expected back at -1 and every control shows its normal look.
        nav.enabled = false;
        nav.enabled = true;
        Assert.Equal(-1, nav.counter);
        Assert.Equal("NNNNN", Looks(nav));
    }

    [Fact]
    public void SoundMethods_RaiseTheirEvents_ExceptSignupSoundOnPasteOrRightRelease()
    {
        InputNavigator nav = Build("Menu");
        var heard = new List<string>();
        // Reflection attaches a recorder to every event on EventManager, with a null target, so
        // these are static events. Names are recorded in the order the events fire.
        var handlers = typeof(EventManager).GetEvents().ToDictionary(e => e, e => (Action)(() => heard.Add(e.Name)));
        foreach (var pair in handlers)
        {
            pair.Key.AddEventHandler(null, pair.Value);
        }
        try
        {
            nav.OnFilterToggleChangeAudio();
            nav.InputFieldButtonSound();
            nav.FuturisticGameLevelUp11();
            nav.SignupButtonClickSound();
            nav.SignupWithNumberButtonSound();
            nav.OnChangeInputFieldSound();
            nav.NextButtonAudioSound();
            nav.PlayButtonClickAudio();
            nav.OnScrollChangeAudio();
            nav.DeckSaveAudio();
            // Holding Ctrl and V during this call covers the paste case, and the expected list has
            // no entry for it.
            Input.PressKey(KeyCode.LeftControl);
            Input.PressKey(KeyCode.V);
            nav.SignupWithNumberButtonSound();
            // The loop advances one step before the right mouse button release is simulated for
            // the last call.
            EngineLoop.Step();
            Input.ReleaseMouseButton(1);
            nav.SignupWithNumberButtonSound();

            // Ten calls without a paste or a release give ten names. The two later
            // SignupWithNumberButtonSound calls add nothing.
            Assert.Equal(new[] { "InputFieldClickSoundEvent", "InputFieldClickSoundEvent", "SaveDeckSoundEvent", "SingupButtonClickSoundEvent", "InnerButtonClickSoundEvent", "InputFieldChangeSoundEvent", "NextButtonClickEvent", "ArenaSoundEvent", "ScrollButtonSoundEvent", "AddNewDeckSoundEvent" }, heard);
        }
        finally
        {
            // Handlers are removed in finally so the recorder does not stay subscribed to the
            // static events after this test.
            foreach (var pair in handlers)
            {
                pair.Key.RemoveEventHandler(null, pair.Value);
            }
        }
    }

    // Button, MenuButton, Toggle, text entry (index 3), input field; made inactive so OnEnable sees the lists.
    InputNavigator Build(string scene)
    {
        // The scene is loaded first because how the navigator treats Enter on the text entry
        // depends on the active scene's name.
        LoadScene(scene);
        Make<EventSystem>();
        Selectable menu = Make<Selectable>(), toggle = Make<Toggle>(), text = Make<Selectable>();
        menu.gameObject.AddComponent<MenuButton>();
        // Looks finds the MenuButton's sprite through this child named "Button".
        Make<Image>(menu.transform).gameObject.name = "Button";
        Make<Image>(toggle.transform);
        Make<TextMeshProUGUI>(toggle.transform);
        Make<TextMeshProUGUI>(text.transform);
        // The list order fixes the indexes the tests rely on: 0 Button, 1 MenuButton, 2 Toggle, 3
        // text entry, 4 input field.
        var controls = new List<Selectable> { Make<Button>(), menu, toggle, text, Make<TMP_InputField>() };
        controls[0].gameObject.AddComponent<Image>();
        controls[4].gameObject.AddComponent<Image>();

        var go = new GameObject("Navigator");
        go.SetActive(false);
        var nav = go.AddComponent<InputNavigator>();
        nav.selectableObj = controls;
        // Each control gets one ButtonObject with the shared sprites, and istext is true only for
        // index 3.
        nav.BtnObj = controls.Select((c, i) => new ButtonObject { normalSprite = normal, selectedSprite = selected, istext = i == 3 }).ToArray();
        nav.simpleFont = simple;
        nav.glowFont = glow;
        go.SetActive(true);
        return nav;
    }

    // One letter per control: S selected look, N normal look, ? neither.
    string Looks(InputNavigator nav)
    {
        List<Selectable> s = nav.selectableObj;
        Transform t = s[2].transform;
        // The toggle counts as selected when both its image and its text are this green, and as
        // normal when both are white.
        Color green = new Color32(157, 255, 0, 255), white = Color.white;
        return new string(new[]
        {
            Look(s[0].GetComponent<Image>().sprite, selected, normal),
            Look(s[1].transform.Find("Button").GetComponent<Image>().sprite, selected, normal),
            Look((t.GetChild(0).GetComponent<Image>().color, t.GetChild(1).GetComponent<TextMeshProUGUI>().color), (green, green), (white, white)),
            Look(s[3].GetComponentInChildren<TextMeshProUGUI>().font, glow, simple),
            Look(s[4].GetComponent<Image>().sprite, selected, normal)
        });
    }

    static char Look(object value, object selectedLook, object normalLook)
    {
        // The static Equals returns false for a null value instead of throwing. A value that
        // matches neither look yields '?', which makes any pattern assertion fail.
        return Equals(value, selectedLook) ? 'S' : Equals(value, normalLook) ? 'N' : '?';
    }

    static void Press(KeyCode key, int times = 1)
    {
        for (int i = 0; i < times; i++)
        {
            Input.PressKey(key);
            EngineLoop.Step();
        }
    }
}
