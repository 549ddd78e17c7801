/*
 * Serializable root of the game's configuration: the list of card types.
 */
using System;
using System.Collections.Generic;

namespace CCGKit
{
    [Serializable]
    public class GameConfiguration
    {
        public List<CardType> cardTypes;
    }
}
