// Stand-in for the GameSparks SDK's requests (GameSparks.Api.Requests) that the game sends. Each
// answer is worked out by the local server (GSServer) and delivered on a later frame.
using System;
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace GameSparks.Api.Requests
{
    public class RegistrationRequest
    {
        string displayName;
        string userName;
        string password;

        public RegistrationRequest SetDisplayName(string displayName)
        {
            this.displayName = displayName;
            return this;
        }

        public RegistrationRequest SetUserName(string userName)
        {
            this.userName = userName;
            return this;
        }

        public RegistrationRequest SetPassword(string password)
        {
            this.password = password;
            return this;
        }

        public void Send(Action<RegistrationResponse> callback)
        {
            // Unlike the SDK, which sends the request to the GameSparks service, this stub queues
            // a call to the local GSServer; the answer is worked out when the queue runs, from the
            // fields as they are then.
            GSServer.Queue(() => callback(GSServer.Register(displayName, userName, password)));
        }
    }

    public class AuthenticationRequest
    {
        string userName;
        string password;

        public AuthenticationRequest SetUserName(string userName)
        {
            this.userName = userName;
            return this;
        }

        public AuthenticationRequest SetPassword(string password)
        {
            this.password = password;
            return this;
        }

        public void Send(Action<AuthenticationResponse> callback)
        {
            GSServer.Queue(() => callback(GSServer.Authenticate(userName, password)));
        }
    }

    public class AccountDetailsRequest
    {
        public void Send(Action<AccountDetailsResponse> callback)
        {
            GSServer.Queue(() => callback(GSServer.AccountDetails()));
        }
    }

    public class GetDownloadableRequest
    {
        string shortCode;

        public GetDownloadableRequest SetShortCode(string shortCode)
        {
            this.shortCode = shortCode;
            return this;
        }

        public void Send(Action<GetDownloadableResponse> callback)
        {
            GSServer.Queue(() => callback(GSServer.GetDownloadable(shortCode)));
        }
    }
}
