// Stand-in for the Flurry analytics plugin (Analytics.MonoSingleton<Analytics.Flurry>): prints
// each call and sends nothing.
using System.Collections.Generic;
using System.Linq;

namespace Analytics
{
    public class MonoSingleton<T> where T : class, new()
    {
        private static T _instance = null;
        public static T Instance
        {
            get
            {
                if (_instance == null) _instance = new T();
                return _instance;
            }
        }
    }

    public class Flurry : MonoSingleton<Flurry>
    {
        public void StartSession(string apiKeyIOS, string apiKeyAndroid)
        {
            UnityEngine.Debug.Log("Flurry.StartSession " + apiKeyIOS + " " + apiKeyAndroid);
        }

        public void LogEvent(string eventName, Dictionary<string, string> parameters)
        {
            UnityEngine.Debug.Log("Flurry.LogEvent " + eventName + " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}");
        }
    }
}
