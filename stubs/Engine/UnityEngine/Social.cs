// Stand-in for UnityEngine.Social and its SocialPlatforms interfaces: by default a local test account that signs in at once.
using System;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform s_active;

        public static ISocialPlatform Active
        {
            get { return s_active ?? (s_active = new Local()); }
            set { s_active = value; }
        }

        public static ILocalUser localUser => Active.localUser;

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }

        public static void ShowAchievementsUI()
        {
            Active.ShowAchievementsUI();
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowAchievementsUI();
    }

    // The platform Social uses until one is set: achievements are only logged.
    internal class Local : ISocialPlatform
    {
        readonly LocalUser m_user = new LocalUser();

        public ILocalUser localUser => m_user;

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log("Social: achievement " + achievementID + " progress " + progress);
            if (callback != null)
            {
                EngineLoop.Post(() => callback(true));
            }
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("Social: ShowAchievementsUI");
        }
    }
}

// The namespace MainInterface names in a using; the local user gives it a type, which C# needs to know a namespace.
namespace UnityEngine.SocialPlatforms.Impl
{
    internal class LocalUser : ILocalUser
    {
        bool m_authenticated;

        public bool authenticated => m_authenticated;

        internal void SignOut()
        {
            m_authenticated = false;
        }

        public void Authenticate(Action<bool> callback)
        {
            m_authenticated = true;
            if (callback != null)
            {
                EngineLoop.Post(() => callback(true));
            }
        }
    }
}
