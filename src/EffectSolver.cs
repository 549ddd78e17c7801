namespace CCGKit
{
    public class EffectSolver
    {
        /// <summary>
        /// Resolves a fight: each card loses the damage it takes from its Life.
        /// </summary>
        public void FightCreature2(int id, RuntimeCard attacking, RuntimeCard attacked, int damageToAttacking, int damageToAttacked)
        {
            attacking.Life -= damageToAttacking;
            attacked.Life -= damageToAttacked;
        }
    }
}
