using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Singleton kept across scenes that loads the menu and gameplay scenes.
/// </summary>
public class LoadUIAsync : MonoBehaviour
{
    public static LoadUIAsync instance;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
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
