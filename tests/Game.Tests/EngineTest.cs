using System;
using GameServerStub;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty engine world.</summary>
public abstract class EngineTest : IDisposable
{
    protected EngineTest()
    {
        EngineLoop.Reset();
    }

    public virtual void Dispose()
    {
        EngineLoop.Reset();
    }

    protected static T Make<T>(Transform parent = null) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }

    protected static void LoadScene(string name)
    {
        _ = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(name);
        EngineLoop.Step();
    }

    protected static void StepSeconds(float seconds)
    {
        EngineLoop.Step((int)Math.Ceiling(seconds / Time.deltaTime));
    }
}

/// <summary>A test against a fresh game server stand-in, which the game's API root points at.</summary>
public abstract class ServerTest : EngineTest
{
    protected readonly GameServer server = GameServer.Start();

    protected ServerTest()
    {
        UserRegisterationManager.currentAPI = server.Url;
    }

    public override void Dispose()
    {
        base.Dispose();
        server.Dispose();
    }
}
