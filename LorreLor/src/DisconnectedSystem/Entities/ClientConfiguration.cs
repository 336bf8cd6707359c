/*
 * Holds the client-wide settings as plain settable properties, including feature switches, update
 * protection and target-date defaults.
 */
namespace LorreLor.DisconnectedSystem.Entities
{
    public class ClientConfiguration
    {
        public string DefaultServerUrl { get; set; }
        public bool AutosynchronizeAtOpeningAndClosingOfClient { get; set; }
        public bool DocumentManagementEnabled { get; set; }
        public bool ShipclientEnabled { get; set; }
        public bool AllowStatusChangesFromShipclient { get; set; }
        public bool AllowCloseOutFromShipclient { get; set; }
        public string ClientName { get; set; }
        public string UpdateProtectionPassword { get; set; }
        /// <summary>
        /// Has no setter and is derived only from the password: null, "" or "   " give false, and
        /// any password with a visible character gives true.
        /// </summary>
        public bool UpdateProtectionEnabled { get { return !string.IsNullOrWhiteSpace(UpdateProtectionPassword); } }
        public bool DeactivateAutomaticUpdatesForShipclient { get; set; }
        public bool IgnoreSslCertificateErrors { get; set; }
        public bool AllowDeficiencyFlagToChangeFromShipclient { get; set; }
        public bool HidePasswordsInManagementConsole { get; set; }
        public bool ForceTargetDateInputFromShipclient { get; set; }
        public bool UseIsmWording { get; set; }
        public bool UpdateToVersion4 { get; set; }
        public int TargetDateStandardDayInterval { get; set; }
        public string DefaultTargetDateResponsibleName { get; set; }

        public bool ShipclientDocumentManagementMenuActive { get; set; }
        public bool ShipclientQuickAccessMenuActive { get; set; }
    }
}
