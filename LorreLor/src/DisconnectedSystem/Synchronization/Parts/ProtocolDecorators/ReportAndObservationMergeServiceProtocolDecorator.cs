/*
 * Defines the result types of the report and observation merge checks, and a wrapper that records
 * every merge outcome in the protocol. Each result pairs a merge status with the merge value, and
 * that value is left unset when the status is ServerMissingCouldNotProceed. The wrapper calls the
 * inner merge service and passes its MergeResults to the protocol, whatever the status.
 */
using LorreLor.DisconnectedSystem.Model;
using LorreLor.DisconnectedSystem.Synchronization.Helper;
using LorreLor.DisconnectedSystem.Synchronization.MergeEngine;


namespace LorreLor.DisconnectedSystem.Synchronization.Parts.ProtocolDecorators
{
    /// <summary>
    /// Status must be checked before MergeResults, which is unset when the server report is
    /// missing.
    /// </summary>
    public class ReportMergeResult
    {
        public MergeReturnValue<ReportStorage> MergeResults { get; set; }
        public MergeProcessStatus Status { get; set; }
    }

    /// <summary>
    /// Same shape as the report result, for observations.
    /// </summary>
    public class ObservationMergeResult
    {
        public MergeReturnValue<ObservationStorage> MergeResults { get; set; }
        public MergeProcessStatus Status { get; set; }
    }

    public class ReportAndObservationMergeServiceProtocolDecorator : IReportAndObservationMergeService
    {
        private readonly IReportAndObservationMergeService _service;
        private readonly ProtocolService _protocol;

        public ReportAndObservationMergeServiceProtocolDecorator(IReportAndObservationMergeService service,
                                                                 ProtocolService protocol)
        {
            _service = service;
            _protocol = protocol;
        }

        /// <summary>
        /// The protocol receives the merge results after every call, including calls where they
        /// were never set.
        /// </summary>
        public ReportMergeResult CheckForServerChanges(ReportStorage currentClientReport)
        {
            ReportMergeResult result = _service.CheckForServerChanges(currentClientReport);
            _protocol.AddReportMergeResults(result.MergeResults);
            return result;
        }
        /// <summary>
        /// The overload for observations works the same way: merge first, then record the results
        /// in the protocol.
        /// </summary>
        public ObservationMergeResult CheckForServerChanges(ObservationStorage currentClientObservation)
        {
            ObservationMergeResult result = _service.CheckForServerChanges(currentClientObservation);
            _protocol.AddObservationMergeResults(result.MergeResults);
            return result;
        }
    }
}
