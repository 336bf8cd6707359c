/*
 * Looks up the e-book references for a question, opens one in the external reader and keeps a
 * shared view model up to date. ShowReferencesForThisQuestionId fetches the references from the
 * repository and always opens the first one. When there is exactly one, it hides the list window;
 * when there are two or more, it fills the view model with one entry per reference and shows the
 * window. The view model is created once in the constructor and returned by GetViewModel, so a
 * view subscribed to its Changed event sees every update.
 */
using System.Collections.Generic;
using EBookIntegration.Core.Repositories;
using EBookIntegration.Core.Services;

namespace EBookIntegration.Core.Controller
{
    public class EBookController : IEBookController
    {
        private readonly IEBookReaderCommunicationService _communicationService;
        private readonly IEBookReaderDetectionService _detectionService;
        private readonly IEBookReferenceRepository _eBookReferenceRepository;
        private readonly EBookViewModel _viewModel;

        public EBookController(IEBookReaderCommunicationService communicationService, IEBookReferenceRepository eBookReferenceRepository, IEBookReaderDetectionService detectionService)
        {
            _communicationService = communicationService;
            _eBookReferenceRepository = eBookReferenceRepository;
            _detectionService = detectionService;
            _viewModel = new EBookViewModel();
        }

        public void ShowReferencesForThisQuestionId(int questionId)
        {
            var references = _eBookReferenceRepository.GetEBookReferenceByQuestionId(questionId);

            // An empty list returns before touching the view model, so the window keeps whatever
            // visibility it had before.
            if (references.Count == 0)
                return;
            ShowThisPage(references[0]);
            // For example, one reference is opened and the window is hidden, while three
            // references open the first and list all three.
            if (references.Count <= 1)
            {
                _viewModel.ShowWindow = false;
                return;
            }
            var referenceViewModels = new List<EBookReferenceViewModel>();
            foreach (var reference in references)
                referenceViewModels.Add(new EBookReferenceViewModel(reference.DisplayText, reference));
            // The list is set before ShowWindow, so the view already has its buttons when it
            // becomes visible.
            _viewModel.Set(referenceViewModels.ToArray());
            _viewModel.ShowWindow = true;
        }

        public void ShowThisPage(EBookReference eBookReference)
        {
            _communicationService.OpenReferenceInReader(eBookReference);
        }

        public void ShowReferencesForThisQuestionIdWhenEBookReaderIsShown(int questionId)
        {
            if (_detectionService.IsReaderRunning())
                ShowReferencesForThisQuestionId(questionId);
        }

        public EBookViewModel GetViewModel()
        {
            return _viewModel;
        }

        public bool IsEBookReferenceExisting(int? questionId)
        {
            // A null id returns false without querying the repository.
            if (!questionId.HasValue)
                return false;

            return _eBookReferenceRepository.GetEBookReferenceByQuestionId(questionId.Value).Count > 0;
        }
    }
}
