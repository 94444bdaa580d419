// Stand-in for the Unity engine: Social, a sign-in service that always answers "not signed in".
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
    }

    sealed class LocalUser : ILocalUser
    {
        public bool authenticated
        {
            get { return false; }
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static readonly ILocalUser _localUser = new LocalUser();

        public static ILocalUser localUser
        {
            get { return _localUser; }
        }

        /// <summary>Nothing is reported: the callback hears false.</summary>
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (callback != null)
            {
                callback(false);
            }
        }
    }
}
