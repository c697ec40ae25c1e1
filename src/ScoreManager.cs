/*
 * Connects to Google Play Games as the Social platform on Awake and records scores. The best score
 * is kept locally in PlayerPrefs. Outside the editor, every reported score also goes to the
 * leaderboard. Both callbacks only log the result.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class ScoreManager : BaseGameManager<ScoreManager>
{

    // Use this for initialization
    void Awake()
    {
        SocialAuthenticate();
    }

    public void SocialAuthenticate()
    {
        GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder()
            .Build();
        GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
        // recommended for debugging:
        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
        // Activate the Google Play Games platform
        GooglePlayGames.PlayGamesPlatform.Activate();
        // Sign-in is skipped in the editor and when the user is already signed in.
        if (!Application.isEditor && !Social.localUser.authenticated)
        {
            Social.localUser.Authenticate(AuthCallback);
        }
    }

    public void ShowGCMenu()
    {
        Social.ShowLeaderboardUI();
    }

    public void ScoreGot(int score)
    {
        // Only a higher score overwrites the local best; the leaderboard report below runs for
        // every score.
        if (score > GetScore())
        {
            PlayerPrefs.SetInt("main_score", score);
        }
        if (!Application.isEditor)
        {
            Social.ReportScore(score, "YOUR_LEADERBOARD_ID", PostCallback);
        }
    }

    public int GetScore()
    {
        // Returns 0 until a score has been stored.
        if (PlayerPrefs.HasKey("main_score"))
        {
            return PlayerPrefs.GetInt("main_score");
        }
        return 0;
    }

    void AuthCallback(bool success)
    {
        Debug.Log("Authentication finished: " + success);
    }

    public void PostCallback(bool success)
    {
        Debug.Log("Post finished: " + success);
    }
}
