/*
 * MonoBehaviour for a creature on the board: its RuntimeCard, three int codes, a sleeping particle
 * effect, and whether and at what priority it can be selected.
 */
using UnityEngine;

namespace CCGKit
{
    public class BoardCreature : MonoBehaviour
    {
        public RuntimeCard card;
        public int Cardtypeint, Kindint, Familyint;
        public ParticleSystem sleepingParticles;
        public bool canBeSelected;
        public SelectingPriority selectingPriority;

        public void StopSleepingParticles()
        {
            if (sleepingParticles != null)
            {
                // Passing true also stops child systems, and the clear behaviour removes particles
                // already shown.
                sleepingParticles.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
            }
        }

        public void SelctionTime(bool canSelect, int index, SelectingPriority priority)
        {
            canBeSelected = canSelect;
            selectingPriority = priority;
        }
    }
}
