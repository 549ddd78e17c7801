/*
 * Plays child particle systems backwards. OnEnable collects them, clears their time offsets and
 * fast-forwards the first one to startTime. Each frame clears the first system with its children,
 * then re-simulates every system to startTime minus its accumulated elapsed time. For example,
 * with startTime 2, speed 1 and scale 1, one second later each system is at 1.0. Below 0 it is
 * stopped and cleared.
 */
using UnityEngine;

public class RewindParticleSystemSuperSimple : MonoBehaviour
{
    public float startTime = 2.0f;
    public float simulationSpeedScale = 1.0f;

    private ParticleSystem[] particleSystems;
    private float[] simulationTimes;

    private void Initialize()
    {
        // Needs at least one active ParticleSystem here or in a child, because index 0 is used
        // without a check.
        particleSystems = GetComponentsInChildren<ParticleSystem>(false);
        simulationTimes = new float[particleSystems.Length];
    }
    private void OnEnable()
    {
        if (particleSystems == null)
            Initialize();

        // Zeroed on every enable, so each activation rewinds again from startTime.
        for (int i = 0; i < simulationTimes.Length; i++)
            simulationTimes[i] = 0.0f;

        particleSystems[0].Simulate(startTime, true, false, true);
    }

    private void Update()
    {
        particleSystems[0].Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);

        for (int i = particleSystems.Length - 1; i >= 0; i--)
        {
            bool randomSeedIsTurnedOn = particleSystems[i].useAutoRandomSeed;
            // Turning off the auto seed during the replay keeps the same particles from frame to
            // frame; the user's setting is restored afterwards.
            particleSystems[i].useAutoRandomSeed = false;
            particleSystems[i].Play(false);
            float deltaTime = particleSystems[i].main.useUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
            simulationTimes[i] -= deltaTime * particleSystems[i].main.simulationSpeed * simulationSpeedScale;
            float newSimulationTime = startTime + simulationTimes[i];
            particleSystems[i].Simulate(newSimulationTime, false, false, true);
            particleSystems[i].useAutoRandomSeed = randomSeedIsTurnedOn;

            if (newSimulationTime < 0.0f)
            {
                // "Stop()" will do a last "Simulate()" to stop the particles from 
                // being emitted to close to the end of its lifespan.
                // We don't want to do anything strange/unexpected here so we fix it.
                particleSystems[i].Play(false);
                particleSystems[i].Stop(false, ParticleSystemStopBehavior.StopEmittingAndClear);
            }
        }
    }
}
