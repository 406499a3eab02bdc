// Stand-in for GameSparks' responses (GameSparks.Api.Responses): what the in-memory server
// GameSparksServer answers. On an error Errors holds the error data and ScriptData is null.
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
    public class GSTypedResponse
    {
        internal GSTypedResponse(GSData scriptData, GSData errors)
        {
            ScriptData = scriptData;
            Errors = errors;
        }

        public bool HasErrors
        {
            get { return Errors != null; }
        }

        public GSData Errors { get; private set; }

        public GSData ScriptData { get; private set; }
    }

    public class AuthenticationResponse : GSTypedResponse
    {
        internal AuthenticationResponse(GSData scriptData, GSData errors) : base(scriptData, errors)
        {
        }
    }

    public class LogEventResponse : GSTypedResponse
    {
        internal LogEventResponse(GSData scriptData, GSData errors) : base(scriptData, errors)
        {
        }
    }
}
