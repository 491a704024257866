/*
 * Runs work queued from any thread on Unity's main thread. Enqueue adds to a static queue under a
 * lock, and Update drains it under the same lock. Each action is wrapped in a coroutine started on
 * this instance. One instance is kept across scene loads, and Instance throws when none has woken.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnityMainThreadDispatcher : MonoBehaviour {
    private static readonly Queue<Action> _executionQueue = new Queue<Action>();

    private static UnityMainThreadDispatcher current = null;

    public void Update()
    {
        lock (_executionQueue)
        {
            while (_executionQueue.Count > 0)
            {
                // StartCoroutine runs the wrapper up to its first yield at once, so each action
                // executes inside this loop while the lock is held. Work an action enqueues on
                // this thread is drained in the same Update.
                _executionQueue.Dequeue().Invoke();
            }
        }
    }

    public void Enqueue(IEnumerator action)
    {
        lock (_executionQueue)
        {
            // Only a closure is queued here; StartCoroutine is called later from Update on the
            // main thread.
            _executionQueue.Enqueue(() => {
                StartCoroutine(action);
            });
        }
    }

    public void Enqueue(Action action)
    {
        Enqueue(ActionWrapper(action));
    }

    private IEnumerator ActionWrapper(Action action)
    {
        action();
        yield return null;
    }


    public static UnityMainThreadDispatcher Instance()
    {
        if (current == null) {
            throw new Exception("UnityMainThreadDispatcher could not find the UnityMainThreadDispatcher object. Please ensure you have added the MainThreadExecutor Prefab to your scene.");
        }
        return current;
    }


    void Awake()
    {
        if (current == null)
        {
            current = this;
            DontDestroyOnLoad(gameObject);
        } else {
            // A second dispatcher destroys its whole GameObject.
            Destroy(gameObject);
        }
    }

    void OnDestroy()
    {
        // Only the registered instance clears the static reference, so destroying a duplicate
        // leaves current set.
        if (current == this)
        {
            current = null;
        }
    }
    
}
