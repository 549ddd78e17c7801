/*
 * Exercises several scene behaviours by stepping the engine loop and reading positions, particle
 * times and enabled states. The behaviours are the demo camera, the follow script, the particle
 * rewind, the image effect base and the connection checker. Mover provides a target that moves
 * during its update. Effect exposes the material from the image effect base class.
 */
using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class SceneEffectTests : EngineTest
{
    class Mover : MonoBehaviour
    {
        void Update()
        {
            // The object moves one unit along x per step, so after a single step it sits at (1, 0,
            // 0).
            transform.position += new Vector3(1f, 0f, 0f);
        }
    }

    class Effect : ImageEffectBase
    {
        /// <summary>
        /// This property exposes the base class's material so the test can read it.
        /// </summary>
        public Material Material => material;
    }

    [Fact]
    public void Camera_SpeedsUpOverTheGroundAtItsHeight_ThenSlowsDown()
    {
        // The box is 100 by 100 and 1 unit tall, giving the camera flat ground under it at its
        // starting point.
        new GameObject("Ground").AddComponent<BoxCollider>().size = new Vector3(100f, 1f, 100f);
        var camera = Make<StormVFXTerrainDemoCamera>();
        camera.transform.position = new Vector3(0f, 3f, 0f);
        Input.SetAxis("Vertical", 1f);

        float z = camera.transform.position.z;
        EngineLoop.Step();
        float firstStep = camera.transform.position.z - z;
        EngineLoop.Step(100);
        z = camera.transform.position.z;
        EngineLoop.Step();
        // After 101 steps of forward input, each step moves the camera about 0.1. The first step
        // moved it less than 0.01, which shows it speeds up gradually.
        Assert.InRange(camera.transform.position.z - z, 0.099f, 0.1001f);
        Assert.True(firstStep < 0.01f);
        // The camera's height is expected to settle near 2.5 above the origin.
        Assert.InRange(camera.transform.position.y, 2.49f, 2.51f);

        Input.SetAxis("Vertical", 0f);
        z = camera.transform.position.z;
        EngineLoop.Step();
        // The first step after the input is released moves the camera slightly less than 0.1, so
        // it slows down rather than stopping at once.
        Assert.InRange(camera.transform.position.z - z, 0.09f, 0.0999f);
        EngineLoop.Step(60);
        z = camera.transform.position.z;
        EngineLoop.Step();
        // After 60 more steps without input the camera no longer moves.
        Assert.Equal(z, camera.transform.position.z);
    }

    [Fact]
    public void FollowTarget_TakesTheTargetsPositionAfterItMoved()
    {
        var follower = Make<StormVFXTerrainDemoFollowTargetPosition>();
        follower.target = Make<Mover>().transform;

        EngineLoop.Step();

        // The follower is at (1, 0, 0) after one step, so it reads the target's position after
        // Mover has updated.
        Assert.Equal(new Vector3(1f, 0f, 0f), follower.transform.position);
    }

    [Fact]
    public void Rewind_PlaysBackwardsFromStartTime_ThenLeavesTheSystemsCleared()
    {
        var root = Make<ParticleSystem>();
        var child = Make<ParticleSystem>(root.transform);
        root.gameObject.AddComponent<RewindParticleSystemSuperSimple>();
        // Adding the component sets the child system's time to 2 straight away.
        Assert.Equal(2f, child.time);

        EngineLoop.Step(25);
        // After 25 steps the time has dropped from 2 to 1.5, which is 0.02 per step, on both
        // systems.
        Assert.Equal(1.5f, root.time, 3);
        Assert.Equal(1.5f, child.time, 3);
        Assert.True(root.isPlaying);

        // The next 76 steps run past zero. The time ends at 0 and both systems have stopped
        // playing.
        EngineLoop.Step(76);
        Assert.Equal(0f, root.time);
        Assert.False(root.isPlaying || child.isPlaying);
    }

    [Fact]
    public void ImageEffect_TurnsOffWhereUnsupported_ElseBuildsItsMaterialOnce()
    {
        // When image effects are unsupported, the component turns itself off on the first step.
        SystemInfo.supportsImageEffects = false;
        var noImageEffects = Make<Effect>();
        noImageEffects.shader = Shader.Find("Hidden/Blur");
        EngineLoop.Step();
        Assert.False(noImageEffects.enabled);
        SystemInfo.supportsImageEffects = true;

        var noShader = Make<Effect>();
        var unsupported = Make<Effect>();
        unsupported.shader = Shader.Find("Hidden/Blur");
        unsupported.shader.isSupported = false;
        var effect = Make<Effect>();
        effect.shader = Shader.Find("Hidden/Blur");
        EngineLoop.Step();
        // A missing shader or an unsupported shader also makes the component turn itself off.
        Assert.False(noShader.enabled || unsupported.enabled);
        Assert.True(effect.enabled);

        Material material = effect.Material;
        // Reading Material twice returns the same instance, and that instance was built from the
        // assigned shader.
        Assert.Same(material, effect.Material);
        Assert.Same(effect.shader, material.shader);
        effect.enabled = false;
        // Unity's == reports a destroyed object as null, so this checks that disabling the effect
        // destroyed its material.
        Assert.True(material == null);
    }

    [Fact]
    public void InternetChecking_OneSurvivesSceneLoads_AndChecksTheSetHost()
    {
        // Port 0 lets the system pick a free port. CONNECTION_TEST_HOST then points the checker at
        // this listener.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        string host = "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
        Environment.SetEnvironmentVariable("CONNECTION_TEST_HOST", host);
        try
        {
            var first = Make<InternetCheckingManager>();
            var second = Make<InternetCheckingManager>();
            EngineLoop.Step();
            // The second manager is gone after the first step, so only one instance remains.
            Assert.True(second == null);

            Assert.True(EngineLoop.StepUntil(() => first._connectionTester.isDone));
            Assert.True(first._connectionTester.isConnected);
            Assert.Equal(host, first._connectionTester.host);

            // The first manager must survive the scene load and remain Instance.
            LoadScene("_Home");
            Assert.True(first != null);
            Assert.Same(first, InternetCheckingManager.Instance);
        }
        finally
        {
            // The variable is cleared and the listener stopped in finally, so later tests do not
            // see them.
            Environment.SetEnvironmentVariable("CONNECTION_TEST_HOST", null);
            listener.Stop();
        }
    }
}
