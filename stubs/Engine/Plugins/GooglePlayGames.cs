// Stand-in for the Google Play Games plugin (PlayGamesPlatform behind Unity's Social): a local test account.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform sInstance;
        readonly LocalUser mUser = new LocalUser();

        PlayGamesPlatform()
        {
        }

        // Makes the platform (once) and sets it as Social.Active.
        public static PlayGamesPlatform Activate()
        {
            if (sInstance == null)
            {
                sInstance = new PlayGamesPlatform();
            }
            Social.Active = sInstance;
            return sInstance;
        }

        public ILocalUser localUser
        {
            get { return mUser; }
        }

        public void SignOut()
        {
            mUser.SignOut();
            Debug.Log("PlayGamesPlatform: signed out");
        }

        // Recorded for the test account: only logged, and reported as done on the next frame.
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log("PlayGamesPlatform: achievement " + achievementID + " progress " + progress);
            if (callback != null)
            {
                EngineLoop.Post(() => callback(true));
            }
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("PlayGamesPlatform: ShowAchievementsUI");
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    // src has `using GooglePlayGames.BasicApi;` but uses nothing from it; a namespace exists only through a type in it.
    internal static class BasicApiNamespace
    {
    }
}
