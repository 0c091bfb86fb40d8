/*
 * Persists across scene loads, and on an OnPause string message pauses and mutes all audio or
 * resumes and unmutes it.
 */
using System;
using UnityEngine;

public class AndroidMessage : MonoBehaviour
{
    // Use this for initialization
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    void OnPause(string pause)
    {
        // Convert.ToBoolean accepts "true" or "false" in any case and throws on other text.
        bool isPause = Convert.ToBoolean(pause);

        Debug.Log("OnPause");
        AudioListener.pause = isPause;
        AudioListener.volume = isPause ? 0 : 1;
    }
}
