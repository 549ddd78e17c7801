/*
 * Drives keyboard focus across a list of UI selectables set in the inspector. Tab moves a wrapping
 * index forward. Return or keypad Enter either fires the focused MenuButton's event or moves focus
 * on. Each move repaints every entry through SetSelectionHighlight. selectableObj and BtnObj are
 * parallel lists matched by index, so BtnObj needs at least as many entries as selectableObj.
 * counter is the shared cursor: ResetSelection sets it to -1 (nothing focused) on enable, and
 * OnSelectField updates it when a field is chosen directly. The remaining public methods only
 * raise EventManager sound events.
 */
using CCGKit;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InputNavigator : MonoBehaviour
{
    /// <summary>
    /// Cached in Start from EventSystem.current; Update moves and reads focus through it.
    /// </summary>
    EventSystem system;
    /// <summary>
    /// Index into selectableObj of the focused entry, or -1 for none. Tab increments before use, so
    /// from -1 the first press lands on index 0.
    /// </summary>
    public int counter = -1;
    /// <summary>
    /// Set by the first instance to wake; later instances leave it pointing at that first one and
    /// are not destroyed.
    /// </summary>
    public static InputNavigator instance;

    /// <summary>
    /// Focus order; entry i is styled using BtnObj[i].
    /// </summary>
    public List<Selectable> selectableObj;
    /// <summary>
    /// Per-entry styling, parallel to selectableObj; each repaint indexes it by selectableObj
    /// positions, so a shorter array throws.
    /// </summary>
    public ButtonObject[] BtnObj;

    /// <summary>
    /// Fonts swapped onto text entries: glow fonts when highlighted, simple fonts otherwise. The
    /// "2" pair is used only for the deck-name text in the _DeckBuilder scene.
    /// </summary>
    [SerializeField]
    public TMP_FontAsset glowFont;
    public TMP_FontAsset simpleFont;

    [SerializeField]
    public TMP_FontAsset glowFont2;
    public TMP_FontAsset simpleFont2;

    /// <summary>
    /// Extra text objects whose font switches along with specific indexed entries in the
    /// _DeckBuilder and _Home scenes.
    /// </summary>
    public GameObject DeckBuilderSceneDeckNameTxtObj;
    public GameObject HomeNameTextObj;

    /// <summary>
    /// Set when keypad Enter is pressed while counter is 1; this class only ever sets it to true.
    /// </summary>
    public bool isKeypadEnterPressed;
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        system = EventSystem.current;
    }


    public void OnEnable()
    {
        // Clears the cursor and repaints every entry in its normal state each time the object is
        // enabled. ResetSelection does not use system, so running before Start assigns it causes
        // no problem.
        ResetSelection();
    }

    // Update is called once per frame
    void Update()
    {
        // The Count check keeps an empty list from being indexed. With 3 entries, successive
        // presses move counter -1 → 0 → 1 → 2 → 0.
        if (Input.GetKeyDown(KeyCode.Tab) && selectableObj.Count > 0)
        {
          
            counter++;
            if (counter == selectableObj.Count)
            {
                counter = 0;
            }
            system.SetSelectedGameObject(selectableObj[counter].gameObject, new BaseEventData(system));
            SetSelectionHighlight(counter);

            // In SplashScene, tabbing while the phone sign-up panel is open also closes the
            // country code panel if it is showing. This needs a UserRegisterationManager in the
            // scene with a CountryCodeDropDown on the same object.
            if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name== "SplashScene")
            {
                GameObject registrationObject = FindObjectOfType<UserRegisterationManager>().gameObject;
              
                if (registrationObject.GetComponent<UserRegisterationManager>().SignUpPanalwithPhone.activeSelf)
                {
                    if (registrationObject.GetComponent<CountryCodeDropDown>().CountryCodePanal.activeSelf)
                    {
                        CountryCodeDropDown.instance.ClosePanal();
                    }
                }
            }

        }
        // Checked before the Enter handling below, so the flag is set even when that handling
        // returns early from Update.
        if (Input.GetKeyDown(KeyCode.KeypadEnter) && counter == 1)
        {
            isKeypadEnterPressed = true;
        }
        // Acts only when something has focus. An interactable MenuButton fires its onClickEvent. A
        // Button or Toggle only logs, or returns from Update when not interactable. Any other
        // focused object moves focus instead.
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            if (system.currentSelectedGameObject != null)
            {
               
              

                if (system.currentSelectedGameObject.GetComponent<MenuButton>())
                {
                    if (system.currentSelectedGameObject.GetComponent<MenuButton>().Interactable == true)
                        system.currentSelectedGameObject.GetComponent<MenuButton>().onClickEvent.Invoke();
                }
                else if (system.currentSelectedGameObject.GetComponent<Button>())
                {
                    if (system.currentSelectedGameObject.GetComponent<Button>().interactable == true)
                        Debug.Log("Ui button object on");
                    else
                        return;
                }
                else if (system.currentSelectedGameObject.GetComponent<Toggle>())
                {
                    if (system.currentSelectedGameObject.GetComponent<Toggle>().interactable == true)
                        Debug.Log("Toggle object on");
                    else
                        return;
                }
                else
                {
                    // For other focused objects, _Home and _DeckBuilder re-apply focus to the
                    // current entry without advancing, while every other scene advances as Tab
                    // does.
                    var activeScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
                    if (activeScene.name == "_Home" || activeScene.name == "_DeckBuilder")
                    {
                        Debug.Log("Hello World : " + counter);
                        // Wraps only when counter equals Count. The >= 0 test skips reselecting
                        // when nothing was focused yet (counter -1).
                        if (counter == selectableObj.Count)
                        {
                            counter = 0;
                        }
                        if (counter >= 0)
                        {
                            system.SetSelectedGameObject(selectableObj[counter].gameObject, new BaseEventData(system));
                            SetSelectionHighlight(counter);
                        }
                    }
                    else
                    {
                        // Same advance as Tab, but this path indexes selectableObj without first
                        // checking its Count.
                        counter++;
                        if (counter == selectableObj.Count)
                        {
                            counter = 0;
                        }
                        system.SetSelectedGameObject(selectableObj[counter].gameObject, new BaseEventData(system));
                        SetSelectionHighlight(counter);
                    }

                }
            }
        }
    }

    /// <summary>
    /// Repaints in two passes. The loop puts every entry in its normal look, then only entry index
    /// gets its selected look, so one entry appears highlighted. Non-text entries swap sprites, or
    /// recolour Toggle children, by component type. Text entries (BtnObj[i].istext) change font, or
    /// image alpha when they have no TextMeshProUGUI.
    /// </summary>
    public void SetSelectionHighlight(int index)
    {
        for (int i = 0; i < selectableObj.Count; i++)
        {
            // Component checks run in order and the first match wins. An input field uses its own
            // Image, a MenuButton the Image on its child named "Button", and Buttons and dropdowns
            // their own Image. A Toggle recolours its first two children (Image, then
            // TextMeshProUGUI) to white.
            if (!BtnObj[i].istext)
            {
                if (selectableObj[i].GetComponent<TMP_InputField>())
                {
                    selectableObj[i].GetComponent<Image>().sprite = BtnObj[i].normalSprite;
                }
                else if (selectableObj[i].GetComponent<MenuButton>())
                {
                    (selectableObj[i].transform.Find("Button")).GetComponent<Image>().sprite = BtnObj[i].normalSprite;

                }
                else if (selectableObj[i].GetComponent<Button>() || selectableObj[i].GetComponent<Dropdown>() || selectableObj[i].GetComponent<TMP_Dropdown>())
                {
                    (selectableObj[i].transform).GetComponent<Image>().sprite = BtnObj[i].normalSprite;

                }
                else if (selectableObj[i].GetComponent<Toggle>())
                {
                    (selectableObj[i].transform.GetChild(0)).GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                    (selectableObj[i].transform.GetChild(1)).GetComponent<TextMeshProUGUI>().color = new Color32(255, 255, 255, 255);
                }
            }
            else
            {
                // Some scene/index pairs also reset extra text objects. Index 0 in _Home does so
                // only while HomeScene's settingSection is active, which needs a HomeScene in the
                // scene.
                var activeScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
               
                if ((activeScene.name == "_Home") && i == 0 && FindObjectOfType<HomeScene>().settingSection.activeInHierarchy)
                {
                    HomeNameTextObj.GetComponent<TextMeshProUGUI>().font = simpleFont;
                }
                // In _Home, index 6 resets the font on its fourth child, which must exist and
                // carry a TextMeshProUGUI.
                if ((activeScene.name == "_Home") && i == 6)
                {
                    selectableObj[i].transform.GetChild(3).GetComponent<TextMeshProUGUI>().font = simpleFont;
                }
               
                    if ((activeScene.name == "_DeckBuilder") && i == 5)
                {
                    DeckBuilderSceneDeckNameTxtObj.GetComponent<TextMeshProUGUI>().font = simpleFont2;
                }
                // The first TextMeshProUGUI in the entry or its children gets the plain font.
                // Entries without one are hidden by zeroing their Image alpha, which the selected
                // pass later sets back to 1.
                if (selectableObj[i].GetComponentInChildren<TextMeshProUGUI>() != null)
                {
                    (selectableObj[i].GetComponentInChildren<TextMeshProUGUI>()).font = simpleFont;
                }
                else
                {
                    Color imageColor = selectableObj[i].GetComponent<Image>().color;
                    imageColor.a = 0f;
                    selectableObj[i].GetComponent<Image>().color = imageColor;
                }
            }
           
        }

        // Second pass: each branch returns right after applying the selected sprite or colour. It
        // checks components in the same order as the reset pass, so the same component is touched.
        if (!BtnObj[index].istext)
        {
            if (selectableObj[index].GetComponent<TMP_InputField>())
            {
                selectableObj[index].GetComponent<Image>().sprite = BtnObj[index].selectedSprite;
                return;
            }
            else if (selectableObj[index].GetComponent<MenuButton>())
            {
                (selectableObj[index].transform.Find("Button")).GetComponent<Image>().sprite = BtnObj[index].selectedSprite;
                return;
            }
            else if (selectableObj[index].GetComponent<Button>() || selectableObj[index].GetComponent<Dropdown>() || selectableObj[index].GetComponent<TMP_Dropdown>())
            {
                (selectableObj[index].transform).GetComponent<Image>().sprite = BtnObj[index].selectedSprite;
                return;
            }
            else if (selectableObj[index].GetComponent<Toggle>())
            {
                (selectableObj[index].transform.GetChild(0)).GetComponent<Image>().color = new Color32(157, 255, 0, 255);
                (selectableObj[index].transform.GetChild(1)).GetComponent<TextMeshProUGUI>().color = new Color32(157, 255, 0, 255);
                return;
            }

        }
        else
        {
            var activeScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
            // Same scene/index extras as the reset pass, using glow fonts instead of simple ones.
            if ((activeScene.name == "_Home") && index == 0 && FindObjectOfType<HomeScene>().settingSection.activeInHierarchy)
            {
                HomeNameTextObj.GetComponent<TextMeshProUGUI>().font = glowFont;
            }
            if ((activeScene.name == "_Home") && index == 6)
            {
                selectableObj[index].transform.GetChild(3).GetComponent<TextMeshProUGUI>().font = glowFont;
            }


            if ((activeScene.name == "_DeckBuilder") && index == 5)
            {
                DeckBuilderSceneDeckNameTxtObj.GetComponent<TextMeshProUGUI>().font = glowFont2;
            }
            if (selectableObj[index].GetComponentInChildren<TextMeshProUGUI>() != null)
            {
                (selectableObj[index].GetComponentInChildren<TextMeshProUGUI>()).font = glowFont;
            }
            else
            {
                // Restores full opacity on image-only text entries hidden by the reset pass.
                Color imageColor = selectableObj[index].GetComponent<Image>().color;
                imageColor.a = 1f;
                selectableObj[index].GetComponent<Image>().color = imageColor;
            }
         }
    }

    /// <summary>
    /// Lets a UI callback report a selection so the highlight and counter follow it. Entries are
    /// compared by reference. If the same Selectable appears twice, the last match sets counter.
    /// </summary>
    public void OnSelectField(Selectable selectedobj)
    {
        for (int i = 0; i < selectableObj.Count; i++)
        {
            if (selectedobj == selectableObj[i])
            {
                SetSelectionHighlight(i);
                counter = i;
            }
        }

    }

    /// <summary>
    /// Applies the same normal-state pass as SetSelectionHighlight but highlights nothing. With
    /// counter at -1, the next Tab lands on index 0.
    /// </summary>
    public void ResetSelection()
    {
        counter = -1;

        for (int i = 0; i < selectableObj.Count; i++)
        {
            if (!BtnObj[i].istext)
            {
                if (selectableObj[i].GetComponent<TMP_InputField>())
                {
                    selectableObj[i].GetComponent<Image>().sprite = BtnObj[i].normalSprite;
                }
                else if (selectableObj[i].GetComponent<MenuButton>())
                {
                    (selectableObj[i].transform.Find("Button")).GetComponent<Image>().sprite = BtnObj[i].normalSprite;
                }

                else if (selectableObj[i].GetComponent<Button>() || selectableObj[i].GetComponent<Dropdown>() || selectableObj[i].GetComponent<TMP_Dropdown>())
                {
                    (selectableObj[i].transform).GetComponent<Image>().sprite = BtnObj[i].normalSprite;

                }
                else if (selectableObj[i].GetComponent<Toggle>())
                {
                    (selectableObj[i].transform.GetChild(0)).GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                    (selectableObj[i].transform.GetChild(1)).GetComponent<TextMeshProUGUI>().color = new Color32(255, 255, 255, 255);
                }
            }
            else
            {
                var activeScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();

                if ((activeScene.name == "_Home") && i == 0 && FindObjectOfType<HomeScene>().settingSection.activeInHierarchy)
                {
                    HomeNameTextObj.GetComponent<TextMeshProUGUI>().font = simpleFont;
                }
                if ((activeScene.name == "_Home") && i == 6)
                {
                    selectableObj[i].transform.GetChild(3).GetComponent<TextMeshProUGUI>().font = simpleFont;
                }

                if ((activeScene.name == "_DeckBuilder") && i == 5)
                {
                    DeckBuilderSceneDeckNameTxtObj.GetComponent<TextMeshProUGUI>().font = simpleFont2;
                }
                if (selectableObj[i].GetComponentInChildren<TextMeshProUGUI>() != null)
                {
                    (selectableObj[i].GetComponentInChildren<TextMeshProUGUI>()).font = simpleFont;
                }
                else
                {
                    Color imageColor = selectableObj[i].GetComponent<Image>().color;
                    imageColor.a = 0f;
                    selectableObj[i].GetComponent<Image>().color = imageColor;
                }
           
            }
           
        }
    }

    /// <summary>
    /// Each method below raises one EventManager sound event; for example, FuturisticGameLevelUp11
    /// raises the save-deck sound event.
    /// </summary>
    public void OnFilterToggleChangeAudio()
    {
        EventManager.OnInvokeInputFieldClickSoundEvent();
    }
    public void FuturisticGameLevelUp11()
    {
        EventManager.OnInvokeSaveDeckSoundEvent();
    }
    public void SignupButtonClickSound()
    {
        EventManager.OnInvokeSingupButtonClickSoundEvent();
    }
    public void SignupWithNumberButtonSound()
    {
        // Skips the click sound for a Ctrl+V press this frame or a right mouse release. && binds
        // tighter than ||, so a right-button release alone is enough.
        if ((Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) && Input.GetKeyDown(KeyCode.V) || Input.GetMouseButtonUp(1))
        {
            Debug.Log("Past Value");
        }
        else
        {
            EventManager.OnInvokeInnerButtonClickSoundEvent();
        }
    }
    public void InputFieldButtonSound()
    {
        EventManager.OnInvokeInputFieldClickSoundEvent();
    }
    public void OnChangeInputFieldSound()
    {
        EventManager.OnInvokeInputFieldChangeSoundEvent();
    }
    public void NextButtonAudioSound()
    {
        EventManager.OnInvokeNextButtonClickEvent();
    }
    public void PlayButtonClickAudio()
    {
        EventManager.OnInvokeArenaSoundEvent();
    }
    public void OnScrollChangeAudio()
    {
        EventManager.OnInvokeScrollButtonSoundEvent();
    }
    public void DeckSaveAudio()
    {
        EventManager.OnInvokeAddNewDeckSoundEvent();
    }
}
/// <summary>
/// Styling for one selectable. InputNavigator swaps normalSprite and selectedSprite onto non-text
/// entries. istext routes an entry to font or alpha styling instead.
/// </summary>
[System.Serializable]
public class ButtonObject
{
    public GameObject Obj;
    public Sprite normalSprite;
    public Sprite selectedSprite;
    public bool istext;
}
