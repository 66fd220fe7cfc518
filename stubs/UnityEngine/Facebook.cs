// Stand-in for the Facebook sign-in SDK (Facebook.Unity), part of the Unity engine stand-in: never logged in.
namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsLoggedIn { get { return false; } }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get { return null; } }

        public string TokenString { get; private set; }
    }
}
