/*
 * Holds the reference list and the window visibility that the controller sets and a view observes.
 * Each Set call and each ShowWindow assignment raises Changed with a lower-cased property name,
 * even when the value has not changed.
 */
using System;

namespace EBookIntegration.Core.Controller
{
    public class EBookViewModel
    {
        public EBookReferenceViewModel[] EBookReferences;

        private bool _showWindow;

        public event HasChangedEventHandler Changed;

        public bool ShowWindow
        {
            get { return _showWindow; }
            set
            {
                _showWindow = value;
                OnChanged(new ChangedEventArgs("ShowWindow"));
            }
        }

        protected virtual void OnChanged(ChangedEventArgs args)
        {
            // Copying the delegate to a local keeps the null check and the call on the same
            // handler, even if a subscriber detaches between them.
            HasChangedEventHandler handler = Changed;
            if (handler != null) handler(this, args);
        }

        public void Set(EBookReferenceViewModel[] referenceViewModels)
        {
            EBookReferences = referenceViewModels;
            OnChanged(new ChangedEventArgs("EBookReferences"));
        }

        public delegate void HasChangedEventHandler(object sender, ChangedEventArgs args);
    }

    public class ChangedEventArgs : EventArgs
    {
        public ChangedEventArgs(string propertyThatChanged)
        {
            // Lower-casing means listeners must compare against "showwindow" and
            // "ebookreferences".
            PropertyThatChanged = propertyThatChanged.ToLower();
        }

        public string PropertyThatChanged
        {
            get;
            private set;
        }
    }
}
