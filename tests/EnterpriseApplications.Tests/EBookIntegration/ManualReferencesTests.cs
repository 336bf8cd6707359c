/*
 * Checks the manual window for one finding through the view's own state. The controller opens the
 * view, and the test reads the URL and authorization header that the view kept. It then calls the
 * object the browser exposes to page script and expects the window hidden and blank again.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using EBookIntegration;
using EBookIntegration.Core.Controller;
using Xunit;

namespace EnterpriseApplications.Tests.EBookIntegration
{
    /// <summary>
    /// The web manual of a finding (Mono's WebBrowser shows nothing, so the view's state is
    /// checked).
    /// </summary>
    public class ManualReferencesTests
    {
        [Fact]
        public void ManualOfAFindingIsShownWithTheCredentialsAndBlankedByThePageScript()
        {
            new ManualReferencesControllerFactory().Create("inspector", "secret").ShowViewForThisObservationId(7);

            // Single() fails unless exactly one such view is open, so the Create and Show calls
            // must have opened one.
            var view = Application.OpenForms.OfType<ManualReferencesView>().Single();
            Assert.True(view.Visible);
            Assert.Equal("http://localhost:61633/Manual/ListOfContents?observationId=7", view.Url);
            // Basic scheme: user and password joined by a colon, UTF-8 encoded, Base64, then a
            // newline ending the header line.
            Assert.Equal("Authorization: Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("inspector:secret")) + Environment.NewLine, view.AuthorizationHeader);

            // This is the call the page script would make; IsType also fails the test if the
            // browser's scripting object is of another type.
            Assert.IsType<ScriptInterface>(view.Controls.OfType<WebBrowser>().Single().ObjectForScripting).CloseManualReferenceView();
            Assert.False(view.Visible);
            Assert.Equal("about:blank", view.Url);
        }
    }
}
