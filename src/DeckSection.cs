/*
 * Static handle to the last-awakened DeckSection and its genesisCardValue.
 */
using UnityEngine;

public class DeckSection : MonoBehaviour
{
    public static DeckSection instance;

    public int genesisCardValue;

    void Awake()
    {
        instance = this;
    }
}
