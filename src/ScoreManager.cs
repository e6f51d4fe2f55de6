using UnityEngine;

public class ScoreManager
{
    public const string KeyBestScorePrefix = "BestScore";

    /// <summary>
    /// 0 when no best score is saved for the map.
    /// </summary>
    public int GetBestScore(int mapIndex)
    {
        return PlayerPrefs.GetInt(KeyBestScorePrefix + mapIndex, 0);
    }
}
