/*
 * Declares fetching the e-book references that belong to one question.
 */
using System.Collections.Generic;

namespace EBookIntegration.Core.Repositories
{
    public interface IEBookReferenceRepository
    {
        List<EBookReference> GetEBookReferenceByQuestionId(int questionId);
    }
}
