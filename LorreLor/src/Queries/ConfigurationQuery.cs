/*
 * Loads the client configuration from the first row of a data table and maps each column onto a
 * ClientConfiguration property. The table is either handed in through the constructor, which the
 * log calls the cache, or read live from the vw_userdata view when none is given. Every column
 * goes through the row helper with a fallback value and then through ConvertHelper with a second
 * fallback. When no table or no row is available, the query returns an EmptyClientConfiguration
 * rather than null, so callers always get an object back.
 */
using System.Data;
using LorreLor.DisconnectedSystem.Entities;
using LorreLor.DisconnectedSystem.Helper;
using LorreLor.Helpers;
using log4net;

namespace LorreLor.Queries
{
    public class ConfigurationQuery : QueryBase<ClientConfiguration>
    {
        private readonly ILog _logger;
        private readonly DataTable _sourceTable;

        /// <summary>
        /// Passing a table skips the live read entirely; leaving sourceTable null makes Execute
        /// query the server each time it runs.
        /// </summary>
        public ConfigurationQuery(ILog logger, DataTable sourceTable = null)
        {
            _logger = logger;
            _sourceTable = sourceTable;
        }

        public override ClientConfiguration Execute()
        {
            // These branches only pick the log message; the choice of source itself is made by the
            // null-coalescing read below.
            if (_sourceTable == null)
            {
                _logger.Info("Reading configuration from live server");
            }
            else
            {
                _logger.Info("Reading configuration from cache");
            }

            // The injected table wins whenever it is non-null, even when it has no rows; only a
            // null table triggers Datasource.read.
            var table = _sourceTable ?? Datasource.read(this, "vw_userdata", "", "", true, 0, null, false);
            // A failed or empty read gives the same EmptyClientConfiguration as a table with zero
            // rows, so callers cannot tell the two cases apart.
            if (table == null)
            {
                _logger.Info("Returning empty client configuration.");
                return new EmptyClientConfiguration();
            }

            // Only the first row is mapped; any further rows in the view are ignored.
            if (table.Rows.Count > 0)
            {
                // Each Read call passes its own fallback, and each ConvertHelper call adds a
                // second one. For some flags these differ: DocumentManagementEnabled,
                // AllowDeficiencyFlagToChangeFromShipclient and both shipclient menu flags read
                // with true but convert with false. DefaultTargetDateDays reads with 14 but
                // converts with 0.
                var reader = new RowWriterHelper(table.Rows[0]);
                // Several properties do not share their column's name:
                // TargetDateStandardDayInterval comes from DefaultTargetDateDays, UpdateToVersion4
                // from PerformUpdateToV4, and IgnoreSslCertificateErrors from
                // IgnoreSSLCertificateErrors. Renaming either side means changing this mapping.
                return new ClientConfiguration
                {
                    ClientName = ConvertHelper.ConvertToNullableString(reader.Read("Client_Name", null)),
                    ShipclientEnabled = ConvertHelper.ConvertToBoolean(reader.Read("ShipclientEnabled", false), false),
                    DocumentManagementEnabled = ConvertHelper.ConvertToBoolean(reader.Read("DocumentManagementEnabled", true), false),
                    AutosynchronizeAtOpeningAndClosingOfClient = ConvertHelper.ConvertToBoolean(reader.Read("AutosynchronizeAtOpeningAndClosingOfClient", false), false),
                    DefaultServerUrl = ConvertHelper.ConvertToNullableString(reader.Read("DefaultServerUrl", null)),
                    UpdateProtectionPassword = ConvertHelper.ConvertToNullableString(reader.Read("UpdateProtectionPassword", null)),
                    DeactivateAutomaticUpdatesForShipclient = ConvertHelper.ConvertToBoolean(reader.Read("DeactivateAutomaticUpdatesForShipclient", false), false),
                    IgnoreSslCertificateErrors = ConvertHelper.ConvertToBoolean(reader.Read("IgnoreSSLCertificateErrors", false), false),
                    AllowStatusChangesFromShipclient = ConvertHelper.ConvertToBoolean(reader.Read("AllowStatusChangesFromShipclient", false), false),
                    AllowCloseOutFromShipclient = ConvertHelper.ConvertToBoolean(reader.Read("AllowCloseOutFromShipclient", false), false),
                    AllowDeficiencyFlagToChangeFromShipclient = ConvertHelper.ConvertToBoolean(reader.Read("AllowDeficiencyFlagToChangeFromShipclient", true), false),
                    HidePasswordsInManagementConsole = ConvertHelper.ConvertToBoolean(reader.Read("HidePasswordsInManagementConsole", false), false),
                    ForceTargetDateInputFromShipclient = ConvertHelper.ConvertToBoolean(reader.Read("ForceTargetDateInputFromShipclient", false), false),
                    TargetDateStandardDayInterval = ConvertHelper.ConvertToInteger(reader.Read("DefaultTargetDateDays", 14), 0),
                    UpdateToVersion4 = ConvertHelper.ConvertToBoolean(reader.Read("PerformUpdateToV4", false), false),
                    DefaultTargetDateResponsibleName = ConvertHelper.ConvertToNullableString(reader.Read("DefaultTargetDateResponsible", null)),
                    ShipclientDocumentManagementMenuActive = ConvertHelper.ConvertToBoolean(reader.Read("ShipclientDocumentManagementMenuActive", true), false),
                    ShipclientQuickAccessMenuActive = ConvertHelper.ConvertToBoolean(reader.Read("ShipclientQuickAccessMenuActive", true), false)
                };
            }

            // Reached only when the table exists but holds no rows.
            return new EmptyClientConfiguration();
        }
    }
}
