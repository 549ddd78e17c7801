/*
 * Per-card penalty flags; counter-attacks stay allowed until canCounterAttack is set false.
 */
namespace CCGKit
{
    public class CardDisadvantageStates
    {
        public bool canCounterAttack = true;
    }
}
