/*
 * Opens a browser view on the manual contents page for an observation. The view is created lazily
 * on first use with the stored credentials and reused afterwards, so later calls only change its
 * URL and show it again.
 */
namespace EBookIntegration.Core.Controller
{
    public class ManualReferencesController : IManualReferencesController
    {
        private readonly string _username;
        private readonly string _password;
        private const string UrlOfWebservice = "http://localhost:61633/Manual/ListOfContents";
        private ManualReferencesView _view;

        public ManualReferencesController(string username, string password)
        {
            _username = username;
            _password = password;
        }

        public void ShowViewForThisObservationId(int observationId)
        {
            if (_view == null)
                _view = new ManualReferencesView(_username, _password);
            _view.SetWebbBrowserUrlToThisString(GenerateUrlForObservation(observationId));
            _view.Show();
        }

        public string GenerateUrlForObservation(int observationId)
        {
            // For observation 42 this gives the service address followed by "?observationId=42".
            return string.Format("{0}?observationId={1}", UrlOfWebservice, observationId);
        }
    }
}
