// Stand-in for the licence library and its server (Sytazo.Platform authorization): own code written
// from the program's calls. Activation is always refused and nothing is ever activated or
// permanent; the only state is a pre-authorised trial, counted down from its first use.
using System;
using System.ComponentModel;
using System.Threading;
using SWCoreSharp.SWAuthorization.SWAuthClients;

namespace Sytazo.Platform
{
    public enum ActivationResult
    {
        Success,
        BadRequest,
        SystemError,
        Exception
    }

    public class ActivationState : INotifyPropertyChanged
    {
        public bool IsActivated { get; private set; }

        public bool IsPermanent { get; private set; }

        public bool IsOemActivated { get; private set; }

        public bool IsTrial { get; private set; }

        public TimeSpan TimeLeft { get; private set; }

        public event PropertyChangedEventHandler PropertyChanged;

        internal void Update(TimeSpan trialTimeLeft)
        {
            IsActivated = IsPermanent = IsOemActivated = false;
            IsTrial = trialTimeLeft > TimeSpan.Zero;
            TimeLeft = trialTimeLeft;
            var handler = PropertyChanged;
            if (handler != null)
            {
                foreach (var name in new[] { "IsActivated", "IsPermanent", "IsOemActivated", "IsTrial", "TimeLeft" })
                {
                    handler(this, new PropertyChangedEventArgs(name));
                }
            }
        }
    }

    public abstract class AuthorizationClient
    {
        protected abstract SWAuthClientBase CreateClientInfo();

        public virtual bool IsActivatedInDebug
        {
            get { return false; }
        }

        protected virtual void OnFunctionVerified(ActivationVerifyArgs e)
        {
        }

        protected virtual void OnActivating(ActivatingArgs e)
        {
        }

        internal SWAuthClientBase ClientInfo
        {
            get { return CreateClientInfo(); }
        }

        internal void RaiseFunctionVerified(ActivationVerifyArgs e)
        {
            OnFunctionVerified(e);
        }

        internal void RaiseActivating(ActivatingArgs e)
        {
            OnActivating(e);
        }
    }

    /// <summary>
    /// The licence state of the current client.
    /// </summary>
    public static class AuthorizationService
    {
        public static readonly ActivationState State = new ActivationState();

        public static AuthorizationClient CurrentClient { get; set; }

        public static void UpdateActivationState()
        {
            State.Update(CurrentClient.ClientInfo.TrialTimeLeft);
        }

        /// <summary>
        /// A client that is not activated hears of it through OnFunctionVerified when the check
        /// is required. Returns whether it is activated: never, here.
        /// </summary>
        public static bool VerifyAuthorization(bool verifyRequired)
        {
            UpdateActivationState();
            if (!State.IsActivated && verifyRequired)
            {
                CurrentClient.RaiseFunctionVerified(new ActivationVerifyArgs(CurrentClient));
            }
            return State.IsActivated;
        }

        public static void Activate(bool isRequired)
        {
            CurrentClient.RaiseActivating(new ActivatingArgs());
        }
    }

    public class ActivationVerifyArgs : EventArgs
    {
        private readonly AuthorizationClient _client;

        internal ActivationVerifyArgs(AuthorizationClient client)
        {
            _client = client;
        }

        public void Activate()
        {
            _client.RaiseActivating(new ActivatingArgs());
        }
    }

    public class ActivatingArgs : EventArgs
    {
        public const string RefusedErrorCode = "E1001";

        public string SerialCode { get; set; }

        public event Action<ActivatedArgs> ActivateAsyncCallback;

        /// <summary>
        /// The host takes the request over; the stand-in has no dialog of its own to cancel.
        /// </summary>
        public void Cancel()
        {
        }

        /// <summary>
        /// Sends the serial code to the licence server on a worker thread; the stand-in server
        /// refuses every code.
        /// </summary>
        public void ActivateAsync()
        {
            var serialCode = SerialCode;
            ThreadPool.QueueUserWorkItem(state =>
            {
                var callback = ActivateAsyncCallback;
                if (callback != null)
                {
                    callback(new ActivatedArgs(ActivationResult.BadRequest, RefusedErrorCode,
                        new InvalidOperationException("The licence server refused serial code '" + serialCode + "'.")));
                }
            });
        }
    }

    public class ActivatedArgs : EventArgs
    {
        public ActivatedArgs(ActivationResult result, string errorCode, Exception exception)
        {
            Result = result;
            ErrorCode = errorCode;
            Exception = exception;
        }

        public ActivationResult Result { get; private set; }

        public string ErrorCode { get; private set; }

        public Exception Exception { get; private set; }
    }
}
