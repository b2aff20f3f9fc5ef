using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Singleton kept across scenes that loads the menu and gameplay scenes.
/// </summary>
public class LoadUIAsync : PersistentSingleton<LoadUIAsync>
{
    void Awake()
    {
        KeepFirst();
    }

    public void LoadMenu()
    {
        SceneManager.LoadScene("Menu");
    }

    public void LoadGameplay()
    {
        SceneManager.LoadScene("Gameplay");
    }
}
