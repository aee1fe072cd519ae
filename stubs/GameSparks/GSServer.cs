// Stand-in for the GameSparks server and the SDK's connection to it: a local server whose players
// live in players.json and whose downloadables are the <code>.json files of the folder that
// GAMESPARKS_DIR names. Without the setting the backend is unavailable. Answers are queued and
// delivered by GameSparksUnity on a later frame, as a network's would be.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using GameSparks.Api.Responses;

namespace GameSparks.Core
{
    internal static class GSServer
    {
        internal class Player
        {
            public string DisplayName { get; set; }
            public string UserName { get; set; }
            public string Password { get; set; }
            public string UserId { get; set; }
        }

        const string UnavailableError = "{\"error\":\"unavailable\"}";

        static string dir = Environment.GetEnvironmentVariable("GAMESPARKS_DIR");
        static List<Action> answers = new List<Action>();
        static bool announced = false;
        static string userId = null;

        static bool Available
        {
            get { return !string.IsNullOrEmpty(dir); }
        }

        static string PlayersPath
        {
            get { return Path.Combine(dir, "players.json"); }
        }

        internal static void Reset()
        {
            GS.Authenticated = false;
            answers.Clear();
            announced = false;
            userId = null;
            dir = Environment.GetEnvironmentVariable("GAMESPARKS_DIR");
        }

        internal static void Queue(Action answer)
        {
            answers.Add(answer);
        }

        internal static void Update()
        {
            List<Action> due = answers;
            answers = new List<Action>();
            foreach (Action answer in due)
            {
                answer();
            }
            // Availability is announced only once, on the first update after a handler is set, and
            // stays fixed until Reset; the real SDK calls the handler again whenever its
            // connection is lost or regained.
            if (!announced && GS.GameSparksAvailable != null)
            {
                announced = true;
                GS.GameSparksAvailable(Available);
            }
        }

        static List<Player> LoadPlayers()
        {
            if (!File.Exists(PlayersPath))
            {
                return new List<Player>();
            }
            return JsonSerializer.Deserialize<List<Player>>(File.ReadAllText(PlayersPath));
        }

        internal static RegistrationResponse Register(string displayName, string userName, string password)
        {
            RegistrationResponse response = new RegistrationResponse();
            if (!Available)
            {
                response.Errors = new GSData(UnavailableError);
                return response;
            }
            List<Player> players = LoadPlayers();
            if (players.Exists(p => p.UserName == userName))
            {
                response.Errors = new GSData("{\"USERNAME\":\"TAKEN\"}");
                return response;
            }
            players.Add(new Player { DisplayName = displayName, UserName = userName, Password = password, UserId = Guid.NewGuid().ToString("N") });
            File.WriteAllText(PlayersPath, JsonSerializer.Serialize(players, new JsonSerializerOptions { WriteIndented = true }));
            return response;
        }

        internal static AuthenticationResponse Authenticate(string userName, string password)
        {
            AuthenticationResponse response = new AuthenticationResponse();
            if (!Available)
            {
                response.Errors = new GSData(UnavailableError);
                return response;
            }
            Player player = LoadPlayers().Find(p => p.UserName == userName && p.Password == password);
            if (player == null)
            {
                response.Errors = new GSData("{\"DETAILS\":\"UNRECOGNISED\"}");
                return response;
            }
            userId = player.UserId;
            GS.Authenticated = true;
            if (GS.GameSparksAuthenticated != null)
            {
                GS.GameSparksAuthenticated(userId);
            }
            return response;
        }

        internal static AccountDetailsResponse AccountDetails()
        {
            AccountDetailsResponse response = new AccountDetailsResponse();
            if (!Available)
            {
                response.Errors = new GSData(UnavailableError);
                return response;
            }
            if (!GS.Authenticated)
            {
                response.Errors = new GSData("{\"authentication\":\"NOTAUTHORIZED\"}");
                return response;
            }
            // Only UserId and an empty ScriptData are filled in; GameSparks' own response also
            // carries the player's display name and user name.
            response.ScriptData = new GSData("{}");
            response.UserId = userId;
            return response;
        }

        internal static GetDownloadableResponse GetDownloadable(string shortCode)
        {
            GetDownloadableResponse response = new GetDownloadableResponse();
            if (!Available)
            {
                response.Errors = new GSData(UnavailableError);
                return response;
            }
            string path = Path.GetFullPath(Path.Combine(dir, shortCode + ".json"));
            if (!File.Exists(path))
            {
                response.Errors = new GSData("{\"shortCode\":\"INVALID\"}");
                return response;
            }
            DateTime modified = File.GetLastWriteTimeUtc(path);
            response.LastModified = new DateTime(modified.Ticks - modified.Ticks % TimeSpan.TicksPerSecond, DateTimeKind.Utc);
            // The URL points at the local file through a file URI, not at a download on
            // GameSparks' servers.
            response.Url = new Uri(path).AbsoluteUri;
            return response;
        }
    }
}
