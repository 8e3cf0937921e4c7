using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton that runs queued work on the main thread; only the first instance in a scene survives,
/// later ones destroy themselves.
/// </summary>
public class UnityMainThreadDispatcher : MonoBehaviour
{
    /// <summary>
    /// Static, so work queued before or between instances is kept and runs once an instance
    /// updates.
    /// </summary>
    private static readonly Queue<Action> _executionQueue = new Queue<Action>();

    public void Update()
    {
        lock (_executionQueue)
        {
            // The whole queue is drained in one frame while holding the lock, so an action that
            // calls Enqueue runs on this thread and simply adds to the same queue.
            while (_executionQueue.Count > 0)
            {
                _executionQueue.Dequeue().Invoke();
            }
        }
    }

    /// <summary>
    /// Locks the queue and adds the IEnumerator to the queue
    /// </summary>
    /// <param name="action">IEnumerator function that will be executed from the main thread.</param>
    public void Enqueue(IEnumerator action)
    {
        lock (_executionQueue)
        {
            // Only the coroutine start is deferred; the coroutine itself then runs on this object
            // and stops if it is destroyed.
            _executionQueue.Enqueue(() => {
                StartCoroutine(action);
            });
        }
    }

    private static UnityMainThreadDispatcher _instance = null;

    public static bool Exists()
    {
        return _instance != null;
    }

    public static UnityMainThreadDispatcher Instance()
    {
        if (!Exists())
        {
            throw new Exception("TIMETRAP : UnityMainThreadDispatcher could not find the UnityMainThreadDispatcher object. Please ensure you have added the MainThreadExecutor Prefab to your scene.");
        }
        return _instance;
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            // Kept across scene loads so queued work is not lost on level change.
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    void OnApplicationQuit()
    {
        NortevikUtils.NortevikDebugOut("***** UnityMainThreadDispatcher:OnApplicationQuit");
        this.StopAllCoroutines();
    }

    void OnDestroy()
    {
        // Cleared only when the kept instance goes, so Exists turns false until another one wakes;
        // a duplicate that destroys itself in Awake leaves it in place.
        if (_instance == this) _instance = null;
    }
}
