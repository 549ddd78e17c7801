/*
 * Empty MonoBehaviour type in CCGKit; it adds no fields or behaviour.
 */
using UnityEngine;

namespace CCGKit
{
    public class GameUI : MonoBehaviour
    {
    }
}
