// Stand-in for GameSparks' requests (GameSparks.Api.Requests): each request is answered by the
// in-memory server GameSparksServer, and the callback runs on a later frame (GS.Later), as the real
// service answers from its own update.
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
            GS.Later(callback, response);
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
            GS.Later(callback, response);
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
            GS.Later(callback, response);
        }
    }
}
