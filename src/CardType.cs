/*
 * Serializable card type: a name and its list of stat definitions.
 */
using System;
using System.Collections.Generic;

namespace CCGKit
{
    [Serializable]
    public class CardType
    {
        public string name;
        public List<DefinitionStat> stats;
    }
}
