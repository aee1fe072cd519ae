// Stand-in for the GameSparks SDK's responses (GameSparks.Api.Responses) that the game reads.
using System;
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
    public class GSTypedResponse
    {
        public GSData Errors { get; internal set; }

        public bool HasErrors
        {
            get { return Errors != null; }
        }
    }

    public class RegistrationResponse : GSTypedResponse
    {
    }

    public class AuthenticationResponse : GSTypedResponse
    {
    }

    public class AccountDetailsResponse : GSTypedResponse
    {
        public GSData ScriptData { get; internal set; }
        public string UserId { get; internal set; }
    }

    public class GetDownloadableResponse : GSTypedResponse
    {
        public DateTime? LastModified { get; internal set; }
        public string Url { get; internal set; }
    }
}
