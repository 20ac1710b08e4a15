/*
 * Authorization client for the EasiNoteEdu license, which VkeActivationState reads as a second
 * license state next to VkeClient. It builds an SWAuthClientEasiNoteEdu3 with code "01" and reuses
 * VkeClient's service address override when it is non-empty.
 */
using Sytazo.Platform;
using SWCoreSharp.SWAuthorization.SWAuthClients;

namespace CyriDex.Authorization
{
    class EasiNoteEduClient : AuthorizationClient
    {
        private EasiNoteEduClient()
        { }

        /// <summary>
        /// The private constructor makes this the only instance. VkeActivationState matches
        /// AuthorizationService.CurrentClient against it by reference.
        /// </summary>
        internal static EasiNoteEduClient Instance = new EasiNoteEduClient();

        protected override SWAuthClientBase CreateClientInfo()
        {
            var setting = new SWAuthClientSetting();
            var authServiceAddressBase = VkeClient.AuthServiceAddressBase;
            if (!string.IsNullOrEmpty(authServiceAddressBase))
            {
                setting.AuthServiceAddressBase = authServiceAddressBase;
            }
            var enClient = new SWAuthClientEasiNoteEdu3("01", setting);
            return enClient;
        }

        public override bool IsActivatedInDebug
        {
            get
            {
                return base.IsActivatedInDebug;
            }
        }
    }
}
