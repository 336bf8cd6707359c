/*
 * Shows a window of buttons, one per e-book reference, driven by the controller's shared view
 * model. The constructor subscribes to Changed. The form then rebuilds its buttons when the
 * reference list changes, and shows or hides itself when ShowWindow changes. Each button carries
 * its reference in Tag, and a click asks the controller to open that page. Closing is cancelled
 * and turned into a hide, so the same form instance stays alive for later updates.
 */
using System;
using System.Windows.Forms;
using EBookIntegration.Core.Controller;
using EBookIntegration.Core.Repositories;
using EBookIntegration.Properties;

namespace EBookIntegration.View
{
    public partial class ContentsView : Form
    {
        private readonly IEBookController _eBookController;
        private readonly EBookViewModel _viewModel;

        public ContentsView(IEBookController eBookController)
        {
            _eBookController = eBookController;
            _viewModel = eBookController.GetViewModel();

            _viewModel.Changed += HandlePropertyChanged;
            InitializeComponent();
        }

        private void HandlePropertyChanged(object sender, ChangedEventArgs args)
        {
            if (args.PropertyThatChanged == "ebookreferences")
                UpdateReferenceList();
            if (args.PropertyThatChanged == "showwindow")
            {
                if (_viewModel.ShowWindow)
                    Show();
                else
                    Hide();
            }
        }

        private void UpdateReferenceList()
        {
            ClearReferences();
           
            foreach (var eBookReference in _viewModel.EBookReferences)
                AddReference(eBookReference.Reference);
        }

        private void ClearReferences()
        {
            // Click handlers are detached before removal. The foreach cast expects every control
            // in the panel to be a Button.
            foreach (Button toDelete in flowLayoutPanel1.Controls)
                toDelete.Click -= HandleReferenceButtonClick;
            // The controls are copied to an array first because Clear empties the collection, and
            // the array keeps them reachable for disposal.
            var removed = new Control[flowLayoutPanel1.Controls.Count];
            flowLayoutPanel1.Controls.CopyTo(removed, 0);
            flowLayoutPanel1.Controls.Clear();
            // The removed buttons are disposed, so their window handles are released.
            foreach (var button in removed)
                button.Dispose();
        }

        private void AddReference(EBookReference eBookReference)
        {
            var button = new Button();
            // The width is tied to the form's width at creation time, e.g. a form 320 pixels wide
            // gives 270-pixel buttons.
            button.Width = Width - 50;
            button.Margin = new Padding(5, 5, 5, 5);
            button.Text = eBookReference.DisplayText;
            // The reference travels in Tag and is read back in HandleReferenceButtonClick.
            button.Tag = eBookReference;
            button.Image = Resources.ebook_mini;
            button.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            button.Height = 50;
            button.Click += HandleReferenceButtonClick;

            flowLayoutPanel1.Controls.Add(button);
        }

        private void HandleReferenceButtonClick(object sender, EventArgs e)
        {
            _eBookController.ShowThisPage((EBookReference)((Button)sender).Tag);
        }

        private void ContentsView_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancelling the close keeps the form and its subscription to the view model alive.
            e.Cancel = true;
            Hide();
        }
    }
}
