/*
 * Menu button data: an interactable flag and a UnityEvent for its click.
 */
using UnityEngine;
using UnityEngine.Events;

namespace CCGKit
{
    public class MenuButton : MonoBehaviour
    {
        public bool Interactable = true;
        public UnityEvent onClickEvent = new UnityEvent();
    }
}
