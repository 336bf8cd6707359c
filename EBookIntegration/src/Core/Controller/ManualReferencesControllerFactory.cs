/*
 * Caches one controller in a static field. Credentials passed after the first Create call are
 * ignored, and the first pair stays in use.
 */
namespace EBookIntegration.Core.Controller
{
    public class ManualReferencesControllerFactory
    {
        private static IManualReferencesController _controller;

        public IManualReferencesController Create(string username, string password)
        {
            return _controller ?? (_controller = new ManualReferencesController(username, password));
        }
    }
}
