/*
 * Plays Unity Ads rewarded videos and reports back through a callback. Init must run before the
 * other calls. Show runs the callback at once when the user's no-ads mode is on; otherwise it
 * stores the callback and plays the video. HandleShowResult runs the stored callback only for a
 * finished video and then clears it, so a skipped or failed video never rewards.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using HFramework;
using VGameData;


public static class AdsMng
{
    private const string game_id = "YOUR_UNITY_ADS_GAME_ID";
    private const string video_id = "rewardedVideo";
    private const string TAG = "[AdsMng] ";
    public static System.Action finishAction;

    public static void Init()
    {
        Advertisement.Initialize(game_id);

	}
	
    public static bool IsReady()
    {
        return Advertisement.IsReady(video_id);
    }

    public static void Show(System.Action _finishAction)
    {
        if (Singleton<VUserManager>.Instance.GetNoAdsMode())
        {
            _finishAction();
        }
        else
        {
            // With no video loaded, Show returns without calling the callback, so the caller gets
            // neither a reward nor any other result.
            if (!Advertisement.IsReady(video_id))
                return;

            finishAction = _finishAction;
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show(video_id, options);
        }
    }

    private static System.Action<ShowResult> showResultCallback;

    static private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                finishAction();
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                break;
        }

        finishAction = null;
    }
}
