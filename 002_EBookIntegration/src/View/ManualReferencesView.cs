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
        private readonly string _authorizationHeader;
        private readonly WebBrowser _webBrowser;

        public ManualReferencesView(string username, string password)
        {
            _authorizationHeader = "Authorization: Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(username + ":" + password)) + Environment.NewLine;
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

        public void SetWebbBrowserUrlToThisString(string url)
        {
            _webBrowser.Navigate(url, null, null, _authorizationHeader);
        }
    }
}
