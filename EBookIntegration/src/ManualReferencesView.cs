using System;
using System.Text;
using System.Windows.Forms;

namespace EBookIntegration
{
    /// <summary>
    /// Shows the web manual in a browser; the credentials go with every request as a basic
    /// Authorization header, and the page's script reaches back through ScriptInterface.
    /// </summary>
    public class ManualReferencesView : Form
    {
        private readonly WebBrowser _webBrowser;

        public ManualReferencesView(string username, string password)
        {
            AuthorizationHeader = "Authorization: Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(username + ":" + password)) + Environment.NewLine;
            _webBrowser = new WebBrowser { Dock = DockStyle.Fill, ObjectForScripting = new ScriptInterface(this) };
            Controls.Add(_webBrowser);
            Text = "Manual";
            FormClosing += (sender, e) =>
            {
                // Hidden rather than closed, as the controller reuses the one view.
                e.Cancel = true;
                new ScriptInterface(this).CloseManualReferenceView();
            };
        }

        /// <summary>
        /// The header sent with every request.
        /// </summary>
        public string AuthorizationHeader { get; private set; }

        /// <summary>
        /// The address last navigated to, kept here as Mono's WebBrowser (no engine) keeps none.
        /// </summary>
        public string Url { get; private set; }

        public void SetWebbBrowserUrlToThisString(string url)
        {
            Url = url;
            _webBrowser.Navigate(url, null, null, AuthorizationHeader);
        }
    }
}
