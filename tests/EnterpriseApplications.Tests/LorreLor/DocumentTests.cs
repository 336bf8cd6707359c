/*
 * Tests queries of the document management over one shared set of rows. It covers documents paged
 * by search words within a virtual folder, certificates of a ship or a responsible person, and
 * checks that a document exists by id or by file name.
 */
using System;
using System.Linq;
using LorreLor.AutocompleteSystem;
using LorreLor.Queries;
using Xunit;
using static EnterpriseApplications.Tests.LorreLor.ViewRows;

namespace EnterpriseApplications.Tests.LorreLor
{
    /// <summary>
    /// Documents, certificates and the existence checks of the document management.
    /// </summary>
    public class DocumentTests
    {
        private static void FillDocuments()
        {
            // Rows 1 to 4 are folder documents, 5 to 8 certificates; 3 and 8 are superseded
            // through SuccessorId.
            TestApplication.Fill("vw_documentx",
                Row("internalid", 1, "title", "Hull survey", "diskfilename", "hull.pdf", "VirtualDirectoryId", 3, "author", "Smith"),
                Row("internalid", 2, "title", "Engine manual", "diskfilename", "engine.pdf", "VirtualDirectoryId", 3, "keywords", "hull pump"),
                Row("internalid", 3, "title", "Hull survey (old)", "diskfilename", "hull-old.pdf", "VirtualDirectoryId", 3, "SuccessorId", 1),
                Row("internalid", 4, "title", "Hull drawing", "diskfilename", "drawing.pdf", "VirtualDirectoryId", 4),
                Row("internalid", 5, "title", "Class certificate", "DocumentType", 1, "ImoNumber", "9123456", "ResponsibleId", 2,
                    "PeriodicalVerificationDate", new DateTime(2026, 9, 1), "DueDate", new DateTime(2027, 1, 1), "IsActive", true),
                Row("internalid", 6, "title", "Master licence", "DocumentType", 2, "ImoNumber", "9123456", "ResponsibleId", 3, "CrewId", 40,
                    "PeriodicalVerificationDate", new DateTime(2026, 6, 1)),
                Row("internalid", 7, "title", "Safety certificate", "DocumentType", 1, "ImoNumber", "9654321", "ResponsibleId", 2),
                Row("internalid", 8, "title", "Old class certificate", "DocumentType", 1, "ImoNumber", "9123456", "SuccessorId", 5));
        }

        [Fact]
        public void DocumentsArePagedBySearchTextInTheVirtualFolder()
        {
            FillDocuments();

            // CustomFilter is passed as a condition; of the documents with a folder, only
            // superseded document 3 is dropped.
            var all = new FindAllDocumentsQuery { CustomFilter = "VirtualDirectoryId is not null" }.Execute();
            // Folder 3 with "hull" matches 1 by title and 2 by keyword; 3 is superseded and 4 is
            // in folder 4. Page size 1 shows just the first match.
            var page = new FindAllDocumentsQuery { VirtualFolderId = 3, SearchWords = "hull" }
                .PaginatedExecute(new PagingInformation(null) { CurrentIndex = 0, PageSize = 1 });

            Assert.Equal(new[] { 1, 2, 4 }, all.Select(document => document.Internalid.Value).OrderBy(id => id));
            Assert.Equal(2, page.TotalItemCount);
            Assert.Equal(new[] { "Hull survey" }, page.ResultSet.Select(document => document.FileInfo.Titel));
            // Asking for successor 5 finds the superseded certificate 8.
            Assert.Equal(8, new FindAllDocumentsQuery { SuccessorId = 5 }.Execute().Single().Internalid);
        }

        [Fact]
        public void CertificatesOfAShipAreTheCurrentOnesByVerificationDate()
        {
            FillDocuments();

            var certificates = new FindAllCertificatesQuery { Imo = "9123456" }.Execute();

            // Superseded certificate 8 is left out, and the earlier verification date (licence,
            // June) comes before the later one (class, September).
            Assert.Equal(new[] { "Master licence", "Class certificate" }, certificates.Select(certificate => certificate.CertificateName));
            Assert.Equal(new DateTime(2027, 1, 1), certificates[1].DueDate);
            Assert.Equal(new object[] { true, 1, 40 }, new object[] { certificates[1].IsActive, certificates[1].DocumentType, certificates[0].CrewId });
            // Responsible person 2 has certificates on both ships.
            Assert.Equal(new[] { 5, 7 }, new FindAllCertificatesQuery { ResponsibleId = 2 }.Execute().Select(certificate => certificate.InternalId).OrderBy(id => id));
        }

        [Fact]
        public void DocumentExistsByIdAndByFileName()
        {
            FillDocuments();

            Assert.True(new FindExistsDocumentManagementId { Id = 4 }.Execute());
            Assert.False(new FindExistsDocumentManagementId { Id = 9 }.Execute());
            Assert.True(new FindExistsDocumentManagementFileName { Filename = "engine.pdf" }.Execute());
            // A file name with a single quote is expected to give a plain false.
            Assert.False(new FindExistsDocumentManagementFileName { Filename = "o'brien.pdf" }.Execute());
        }
    }
}
