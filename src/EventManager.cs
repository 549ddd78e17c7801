/*
 * Holds eleven parameterless static events, each paired with a static method that raises it.
 * Raising an event with no subscribers does nothing because each raise uses a null-conditional
 * invoke. Handlers run at once on the raising thread, in the order they subscribed. A handler that
 * throws stops the rest and passes the exception to the caller. Being static, the events keep
 * every handler until it is removed with -=, even after its object is destroyed.
 */
using System;

/// <summary>
/// Game-wide events: listeners subscribe to an event, callers raise it with its OnInvoke method.
/// </summary>
public static class EventManager
{
    public static event Action CardAttackExpo;
    public static event Action ReturnAttackEvent;
    public static event Action InputFieldClickSoundEvent;
    public static event Action SaveDeckSoundEvent;
    public static event Action SingupButtonClickSoundEvent;
    public static event Action InnerButtonClickSoundEvent;
    public static event Action InputFieldChangeSoundEvent;
    public static event Action NextButtonClickEvent;
    public static event Action ArenaSoundEvent;
    public static event Action ScrollButtonSoundEvent;
    public static event Action AddNewDeckSoundEvent;

    public static void OnInvokeCardAttackExpo()
    {
        // The ?. reads the delegate once, so a handler removed mid-raise cannot leave a null
        // between the check and the call.
        CardAttackExpo?.Invoke();
    }

    public static void OnInvokeReturnAttackEvent()
    {
        ReturnAttackEvent?.Invoke();
    }

    public static void OnInvokeInputFieldClickSoundEvent()
    {
        InputFieldClickSoundEvent?.Invoke();
    }

    public static void OnInvokeSaveDeckSoundEvent()
    {
        SaveDeckSoundEvent?.Invoke();
    }

    public static void OnInvokeSingupButtonClickSoundEvent()
    {
        SingupButtonClickSoundEvent?.Invoke();
    }

    public static void OnInvokeInnerButtonClickSoundEvent()
    {
        InnerButtonClickSoundEvent?.Invoke();
    }

    public static void OnInvokeInputFieldChangeSoundEvent()
    {
        InputFieldChangeSoundEvent?.Invoke();
    }

    public static void OnInvokeNextButtonClickEvent()
    {
        NextButtonClickEvent?.Invoke();
    }

    public static void OnInvokeArenaSoundEvent()
    {
        ArenaSoundEvent?.Invoke();
    }

    public static void OnInvokeScrollButtonSoundEvent()
    {
        ScrollButtonSoundEvent?.Invoke();
    }

    public static void OnInvokeAddNewDeckSoundEvent()
    {
        AddNewDeckSoundEvent?.Invoke();
    }
}
