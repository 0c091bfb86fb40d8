/*
 * Starts loading the next scene as soon as this component's Start runs.
 */
using UnityEngine;

public class LoadingScene : MonoBehaviour
{
    void Start()
    {
        Manager.SceneManager.LoadNextScene();
    }
}
