// Stand-in for GameSparks' requests (GameSparks.Api.Requests): each request is answered at once by
// the in-memory server GameSparksServer, and the callback is called synchronously inside Send.
using System;
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace GameSparks.Api.Requests
{
    // Guest sign-in of this device.
    public class DeviceAuthenticationRequest
    {
        private string displayName;

        public DeviceAuthenticationRequest SetDisplayName(string name)
        {
            displayName = name;
            return this;
        }

        public void Send(Action<AuthenticationResponse> callback)
        {
            AuthenticationResponse response = GameSparksServer.DeviceAuthenticate(displayName);
            if (callback != null)
            {
                callback(response);
            }
        }
    }

    // Sign-in with a user name and a password (the linked Google account).
    public class AuthenticationRequest
    {
        private string userName;
        private string password;

        public AuthenticationRequest SetUserName(string name)
        {
            userName = name;
            return this;
        }

        public AuthenticationRequest SetPassword(string value)
        {
            password = value;
            return this;
        }

        public void Send(Action<AuthenticationResponse> callback)
        {
            AuthenticationResponse response = GameSparksServer.Authenticate(userName, password);
            if (callback != null)
            {
                callback(response);
            }
        }
    }

    // An event of the server's scripts, chosen by its key, with named attributes.
    public class LogEventRequest
    {
        private string eventKey;
        private readonly GSData attributes = new GSData();

        public LogEventRequest SetEventKey(string key)
        {
            eventKey = key;
            return this;
        }

        public LogEventRequest SetEventAttribute(string name, string value)
        {
            attributes.Set(name, value);
            return this;
        }

        public LogEventRequest SetEventAttribute(string name, long value)
        {
            attributes.Set(name, value);
            return this;
        }

        public void Send(Action<LogEventResponse> callback)
        {
            LogEventResponse response = GameSparksServer.LogEvent(eventKey, attributes);
            if (callback != null)
            {
                callback(response);
            }
        }
    }
}
