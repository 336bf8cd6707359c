/*
 * Builds the reader's argument string: the title and then the page, each wrapped in double quotes.
 * When a subtitle is present it is added to the title after a space, e.g. "Title Sub" "12".
 */
using System;
using EBookIntegration.Core.Repositories;

namespace EBookIntegration.Core.Services
{
    public class EBookParameterBuilderService : IEBookParameterBuilderService
    {
        public string CreateParameterStringForThisEBookReference(EBookReference reference)
        {
            if (reference == null)
                throw new ArgumentNullException("reference");

            if (!string.IsNullOrEmpty(reference.EbookSubTitle))
                return string.Format("\"{0} {1}\" \"{2}\"", reference.EbookTitle, reference.EbookSubTitle, reference.EbookPage);
            return string.Format("\"{0}\" \"{1}\"", reference.EbookTitle, reference.EbookPage);
        }
    }
}
