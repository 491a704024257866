using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The stand-in engine has global state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on an empty scene and builds what its scene would hold.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected GameServer server;
    protected readonly Sprite monster = Picture(64);

    protected SceneTest() => Host.Reset();

    public void Dispose() => server?.Dispose();

    protected static GameObject Child(string name, Transform parent = null)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent);
        return child;
    }

    protected static T Add<T>(string name, Transform parent = null) where T : Component => Child(name, parent).AddComponent<T>();

    /// <summary>As a scene load: the fields are set before Awake.</summary>
    protected static T Load<T>(string name, Action<T> set, Transform parent = null) where T : Component
    {
        GameObject holder = Child(name, parent);
        holder.SetActive(false);
        T component = holder.AddComponent<T>();
        set(component);
        holder.SetActive(true);
        return component;
    }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Host.Frame();
    }

    protected static Sprite Picture(int size) => Sprite.Create(new Texture2D(size, size), new Rect(0, 0, size, size), Vector2.zero);

    /// <summary>A CardManager holding card 1, a monster.</summary>
    protected Card Cards()
    {
        var card = new Card { MonsterImage = monster, cardType = Card.CardType.monster };
        Add<CardManager>("Cards").all_cards = new Dictionary<int, Card> { [1] = card };
        return card;
    }

    /// <summary>The stand-in server and a NetworkController connected to it.</summary>
    protected void Network()
    {
        server = new GameServer(0);
        Load<NetworkController>("Network", n => n.port = server.port);
    }

    protected string NextPacket()
    {
        Assert.True(server.lines.TryTake(out string line, 5000), "no packet reached the server");
        return line;
    }
}
