/*
 * Serializable Deck class in DeckConstruction; it declares no fields or methods.
 */
using System;

namespace DeckConstruction
{
    [Serializable]
    public class Deck
    {
    }
}
