/*
 * Pairs a display title with the e-book reference it stands for, as one entry in the reference
 * list.
 */
using EBookIntegration.Core.Repositories;

namespace EBookIntegration.Core.Controller
{
    public class EBookReferenceViewModel
    {
        public EBookReferenceViewModel(string title, EBookReference reference)
        {
            Title = title;
            Reference = reference;
        }

        public string Title { get; set; }
        public EBookReference Reference { get; set; }
    }
}
