/*
 * Lists what views use on the e-book controller: showing references for a question, opening one
 * page, and checking whether references exist.
 */
using EBookIntegration.Core.Repositories;

namespace EBookIntegration.Core.Controller
{
    public interface IEBookController
    {
        void ShowReferencesForThisQuestionId(int questionId);
        void ShowThisPage(EBookReference eBookReference);
        void ShowReferencesForThisQuestionIdWhenEBookReaderIsShown(int questionId);
        EBookViewModel GetViewModel();
        bool IsEBookReferenceExisting(int? questionId);
    }
}
