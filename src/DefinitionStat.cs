/*
 * Serializable stat definition: a stat name and its maximum value.
 */
using System;

namespace CCGKit
{
    [Serializable]
    public class DefinitionStat
    {
        public string name;
        public int maxValue;
    }
}
