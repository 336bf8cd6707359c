/*
 * Exposed to COM so a caller outside .NET can close the manual view. Closing hides the view and
 * navigates its browser to a blank page.
 */
using System.Runtime.InteropServices;

namespace EBookIntegration
{
    [ComVisible(true)]
    public class ScriptInterface
    {
        private readonly ManualReferencesView _view;

        public ScriptInterface(ManualReferencesView view)
        {
            _view = view;
        }

        public void CloseManualReferenceView()
        {
            _view.Hide();
            _view.SetWebbBrowserUrlToThisString("about:blank");
        }
    }
}
