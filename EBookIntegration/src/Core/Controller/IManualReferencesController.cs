/*
 * Declares building a manual-contents URL for an observation and showing it.
 */
namespace EBookIntegration.Core.Controller
{
    public interface IManualReferencesController
    {
        string GenerateUrlForObservation(int observationId);
        void ShowViewForThisObservationId(int observationId);
    }
}
