// Stand-in for the Stan's Assets (SA) foundation result types: a result fails when it carries an
// error, and the error has a code and a message.
namespace SA.Foundation.Templates
{
    public class SA_Error
    {
        public int Code;
        public string Message;

        public SA_Error(int code, string message)
        {
            Code = code;
            Message = message;
        }
    }

    public class SA_Result
    {
        public SA_Error Error;

        public SA_Result()
        {
        }

        public SA_Result(SA_Error error)
        {
            Error = error;
        }

        public bool IsFailed
        {
            get { return Error != null; }
        }
    }
}
