/*
 * A card in play: attack, life and its own disadvantage-state object.
 */
namespace CCGKit
{
    public class RuntimeCard
    {
        public CardDisadvantageStates cardDisadvantageStates = new CardDisadvantageStates();
        public int Attack;
        public int Life;
    }
}
