// Stand-in for the GameSparks SDK core (GameSparks.Core): the backend's availability and
// authentication state, the platform interfaces the game's Platforms code extends, and GSData.
using System;

namespace GameSparks.Core
{
    public static class GS
    {
        public static Action<bool> GameSparksAvailable;
        public static Action<string> GameSparksAuthenticated;

        public static bool Authenticated { get; internal set; }
    }

    public interface IGameSparksTimer
    {
    }

    public interface IGameSparksWebSocket
    {
    }

    public class GSData
    {
        public GSData(string json)
        {
            JSON = json;
        }

        public string JSON { get; private set; }
    }
}
