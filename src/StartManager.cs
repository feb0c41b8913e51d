/*
 * Caps the frame rate at 60 and loads the Game scene on Awake.
 */
using UnityEngine;

public class StartManager : MonoBehaviour
{    
    protected void Awake()
    {
        Application.targetFrameRate = 60;
        UnityEngine.SceneManagement.SceneManager.LoadScene("Game");
    }
}
