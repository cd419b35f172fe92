/*
 * Survives scene loads and saves the game when the application quits.
 */
using UnityEngine;

public class cQuitListener : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
    }
    void OnApplicationQuit()
    {
        cGlobal.saveGame();
    }
}
