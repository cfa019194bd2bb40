// Stand-in for the Oculus Platform SDK parts that Oblerio's src/ calls (Core, Entitlements, Request,
// Message, Models.Error). The entitlement check always refuses: its message is an error.
using UnityEngine;
using Oculus.Platform.Models;

namespace Oculus.Platform
{
    public static class Core
    {
        public static bool IsInitialized { get; private set; }

        public static void Initialize(string appId = null)
        {
            IsInitialized = true;
            Debug.Log("[Oculus Platform stand-in] initialized");
        }
    }

    public class Message
    {
        public delegate void Callback(Message message);

        readonly Error error;

        internal Message(Error error)
        {
            this.error = error;
        }

        public bool IsError
        {
            get { return error != null; }
        }

        public Error GetError()
        {
            return error;
        }
    }

    // A request whose answer is known when it is made; OnComplete hands it over at once.
    public class Request
    {
        readonly Message message;

        internal Request(Message message)
        {
            this.message = message;
        }

        public Request OnComplete(Message.Callback callback)
        {
            callback(message);
            return this;
        }
    }

    public static class Entitlements
    {
        public static Request IsUserEntitledToApplication()
        {
            string reason = Core.IsInitialized ? "the user is not entitled to this application" : "the platform is not initialized";
            Debug.Log("[Oculus Platform stand-in] entitlement refused: " + reason);
            return new Request(new Message(new Error(1, reason)));
        }
    }
}

namespace Oculus.Platform.Models
{
    public class Error
    {
        public readonly int Code;
        public readonly string Message;

        public Error(int code, string message)
        {
            Code = code;
            Message = message;
        }
    }
}
