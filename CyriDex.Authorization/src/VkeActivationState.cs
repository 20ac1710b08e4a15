/*
 * Merges two license states, one from VkeClient and one from EasiNoteEduClient, into a single view
 * exposed through the static EnVkeState. UpdateActivationState switches AuthorizationService's
 * shared current client to each in turn, refreshes it, and copies the shared State into a private
 * snapshot. Later State changes are routed to whichever snapshot matches the current client. The
 * public properties combine the snapshots (either activated, either permanent, larger time left).
 * IsActivated and IsPermanent raise PropertyChanged on the UI dispatcher only when the merged
 * value changes.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Threading;

using Sytazo.Windows;
using Sytazo.Platform;

namespace CyriDex.Authorization
{
    public class VkeActivationState : INotifyPropertyChanged
    {
        /// <summary>
        /// Plain snapshot of one client's license fields; reading it never calls the service.
        /// </summary>
        class ActivationStatePrivate
        {
            internal bool IsActivated { get; set; }

            internal bool IsPermanent { get; set; }

            internal bool IsOemActivated { get; set; }

            internal bool IsTrial { get; set; }

            internal TimeSpan TimeLeft { get; set; }
        }

        private readonly ActivationStatePrivate _vkeState;
        private readonly ActivationStatePrivate _enState;

        private readonly AuthorizationClient _vkeClient = VkeClient.Instance;
        private readonly AuthorizationClient _enClient = EasiNoteEduClient.Instance;

        private VkeActivationState()
        {
            _enState = new ActivationStatePrivate();
            _vkeState = new ActivationStatePrivate();

            // _isFirstTry starts true, so an SEHException from the first refresh is absorbed and
            // the refresh retried through DispatcherTask.Start with 1000.
            try
            {
                UpdateActivationState();
                _isFirstTry = true;
            }
            catch (SEHException)
            {
                //授权库访问卸载授权文件的时候出现异常
                if (_isFirstTry)
                {
                    //第一次捕获异常延迟再次初始化
                    _isFirstTry = false;
                    DispatcherTask.Start(1000, UpdateActivationState);
                }
                else
                {
                    throw;
                }
            }

            // Subscribed after the initial refresh, so only later service changes are routed into
            // the snapshots.
            AuthorizationService.State.PropertyChanged += OnPropertyChanged;
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ActivationStatePrivate state;
            // A reference comparison picks the snapshot for the current client; changes while any
            // other client is current are ignored.
            if (AuthorizationService.CurrentClient == _enClient)
            {
                state = _enState;
            }
            else if (AuthorizationService.CurrentClient == _vkeClient)
            {
                state = _vkeState;
            }
            else
            {
                return;
            }

            switch (e.PropertyName)
            {
                // Only IsActivated and IsPermanent raise PropertyChanged; the other fields update
                // silently.
                case "IsActivated":
                    state.IsActivated = AuthorizationService.State.IsActivated;
                    RaiseIsActivatedChanged();
                    break;
                case "IsPermanent":
                    state.IsPermanent = AuthorizationService.State.IsPermanent;
                    RaiseIsPermanentChanged();
                    break;
                case "IsOemActivated":
                    state.IsOemActivated = AuthorizationService.State.IsOemActivated;
                    break;
                case "IsTrial":
                    state.IsTrial = AuthorizationService.State.IsTrial;
                    break;
                case "TimeLeft":
                    state.TimeLeft = AuthorizationService.State.TimeLeft;
                    break;
            }
        }

        public bool IsActivated
        {
            get { return _vkeState.IsActivated || _enState.IsActivated; }
        }

        public bool IsPermanent
        {
            get { return _vkeState.IsPermanent || _enState.IsPermanent; }
        }

        /// <summary>
        /// A permanent EN license means no trial; an EN trial counts unless Vke is permanent;
        /// otherwise Vke's own flag decides. For example, EN trial with Vke permanent gives false.
        /// </summary>
        public bool IsTrial
        {
            get
            {
                if (_enState.IsPermanent)
                {
                    return false;
                }
                if (_enState.IsTrial)
                {
                    return !_vkeState.IsPermanent;
                }
                return _vkeState.IsTrial;
            }
        }

        /// <summary>
        /// The static initializer runs the constructor, and so queries both clients, on first use
        /// of the type.
        /// </summary>
        public static VkeActivationState EnVkeState = new VkeActivationState();

        /// <summary>
        /// The larger of the two wins, e.g. Vke 0 and EN 12 days gives 12 days, so one expired
        /// trial does not hide the other's remaining days.
        /// </summary>
        public TimeSpan TimeLeft
        {
            get
            {
                var vkeTime = _vkeState.TimeLeft;
                var enTime = _enState.TimeLeft;
                if (vkeTime > enTime)
                {
                    return vkeTime;
                }
                return enTime;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string property)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                // Handlers run synchronously when raised on the application dispatcher's thread
                // and are posted there asynchronously from any other thread.
                var curDispatcher = Dispatcher.CurrentDispatcher;
                var dispatcher = Application.Current.Dispatcher;
                var args = new PropertyChangedEventArgs(property);
                if (curDispatcher == dispatcher)
                {
                    handler(this, args);
                }
                else
                {
                    dispatcher.BeginInvoke(handler, this, args);
                }
            }
        }

        private bool _oldIsActivated;
        private void RaiseIsActivatedChanged()
        {
            // _oldIsActivated starts false, so the first change to true raises the event and
            // repeated updates with the same merged value raise nothing.
            if (_oldIsActivated == IsActivated)
            {
                return;
            }
            _oldIsActivated = IsActivated;
            RaisePropertyChanged("IsActivated");
        }

        private bool _oldIsPermanent;
        private bool _isFirstTry = true;

        private void RaiseIsPermanentChanged()
        {
            if (_oldIsPermanent == IsPermanent)
            {
                return;
            }
            _oldIsPermanent = IsPermanent;
            RaisePropertyChanged("IsPermanent");
        }

        /// <summary>
        /// Each snapshot is copied right after its client's update, before the client is switched
        /// again. curState is read once and reused for both copies, and CurrentClient is left set
        /// to Vke.
        /// </summary>
        internal void UpdateActivationState()
        {
            var curState = AuthorizationService.State;

            //更新EN授权状态 -- 检查EN新版授权状态
            AuthorizationService.CurrentClient = _enClient;
            AuthorizationService.UpdateActivationState();
            _enState.IsActivated = curState.IsActivated;
            _enState.IsPermanent = curState.IsPermanent;
            _enState.IsOemActivated = curState.IsOemActivated;
            _enState.IsTrial = curState.IsTrial;
            _enState.TimeLeft = curState.TimeLeft;

            //更新VC授权状态 -- 检查VC授权状态
            AuthorizationService.CurrentClient = _vkeClient;
            AuthorizationService.UpdateActivationState();
            _vkeState.IsActivated = curState.IsActivated;
            _vkeState.IsPermanent = curState.IsPermanent;
            _vkeState.IsOemActivated = curState.IsOemActivated;
            _vkeState.IsTrial = curState.IsTrial;
            _vkeState.TimeLeft = curState.TimeLeft;
        }

        /// <summary>
        /// Returns true at once if the merged state is already activated. Otherwise it makes Vke
        /// current, asks the service to verify, and reports the merged result, which changes only
        /// if the service's PropertyChanged updates the Vke snapshot.
        /// </summary>
        public bool VerifyAuthorization(bool verifyRequired = true)
        {
            if (EnVkeState.IsActivated)
            {
                return true;
            }
            AuthorizationService.CurrentClient = _vkeClient;
            AuthorizationService.VerifyAuthorization(verifyRequired);
            return EnVkeState.IsActivated;
        }
    }
}
