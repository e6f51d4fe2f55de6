using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    public ScoreManager ScoreMngr { get; private set; }

    private void Awake()
    {
        Instance = this;
        ScoreMngr = new ScoreManager();
    }

    /// <summary>
    /// Reloads the game's scene, so the map is read again from the saved selection.
    /// </summary>
    public void Restart()
    {
        SceneManager.LoadScene(0);
    }
}
