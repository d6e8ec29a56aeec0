using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Battle events that scripts listen to without knowing who raises them.
/// </summary>
public class GameEventManager : MonoBehaviour
{
    /// <summary>
    /// Raised with an enemy that has just died. Never null. A single scene load clears its
    /// handlers, so listeners of an unloaded scene are not kept (listeners add themselves in
    /// Start, after the load).
    /// </summary>
    public static Action<Character> OnCharacterDeath = delegate { };

    static GameEventManager()
    {
        ListenToSceneLoads();
    }

    void Awake()
    {
        ListenToSceneLoads();
        RemoveHandlersOfDestroyedObjects();
    }

    /// <summary>
    /// Safe to call again: the handler is removed before it is added.
    /// </summary>
    private static void ListenToSceneLoads()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (mode == LoadSceneMode.Single)
        {
            OnCharacterDeath = delegate { };
        }
        else
        {
            RemoveHandlersOfDestroyedObjects();
        }
    }

    /// <summary>
    /// Drops every handler whose object has been destroyed; handlers of live objects and of plain
    /// C# objects stay.
    /// </summary>
    private static void RemoveHandlersOfDestroyedObjects()
    {
        Action<Character> kept = null;

        foreach (Delegate handler in OnCharacterDeath.GetInvocationList())
        {
            if (handler.Target is UnityEngine.Object owner && owner == null)
            {
                continue;
            }

            kept += (Action<Character>)handler;
        }

        if (kept == null)
        {
            kept = delegate { };
        }

        OnCharacterDeath = kept;
    }
}
