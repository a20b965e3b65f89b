/*
 * Lets background code start coroutines on Unity's main thread. Setup runs after the first scene
 * loads: it creates a hidden, persistent host object and captures the current synchronization
 * context. Run then posts each coroutine start to that context.
 */
using System.Collections;
using System.Threading;
using UnityEngine;
using System.Runtime.CompilerServices;


public class MainThreadUtil : MonoBehaviour
{
    public static MainThreadUtil Instance { get; private set; }
    public static SynchronizationContext synchronizationContext { get; private set; }

    /// <summary>
    /// Run uses both properties, so calling it before this has run fails on null.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
    public static void Setup()
    {
        Instance = new GameObject("MainThreadUtil").AddComponent<MainThreadUtil>();
        synchronizationContext = SynchronizationContext.Current;
    }

    public static void Run(IEnumerator waitForUpdate)
    {
        synchronizationContext.Post(_ => Instance.StartCoroutine(waitForUpdate), null);
    }

    void Awake()
    {
        gameObject.hideFlags = HideFlags.HideAndDontSave;
        DontDestroyOnLoad(gameObject);
    }
}
