using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Button handlers for the end and pause menu.
/// </summary>
public class SceneController : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    public void RestartGame()
    {
        // Reloads the scene by name, so the build settings must contain a scene named "Game".
        SceneManager.LoadScene("Game"); 
    }

    public void ExitGame()
    {
        // Does nothing in the editor.
        Application.Quit();
    }

}
