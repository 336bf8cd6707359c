/*
 * Converts a page of ReportStorage rows into a page of ReportViewModel rows. The paging metadata
 * is carried over unchanged, and each row's fields are copied one-to-one. In disconnected mode,
 * each report is looked up through DisconnectedSystemFacade to read its NewlyCreatedInspection
 * flag. That flag then controls how the report id is shown. Rows keep their source order, because
 * they are appended as they are enumerated.
 */
using System.Collections.ObjectModel;
using LorreLor.DisconnectedSystem;
using LorreLor.DisconnectedSystem.Model;
using LorreLor.Helpers;
using LorreLor.Queries;

namespace LorreLor.AutocompleteSystem
{
    public class ReportStorageToReportViewModelMapper
    {
        public PaginatedResult<Collection<ReportViewModel>> MapDomainToViewModel(PaginatedResult<Collection<ReportStorage>> domainEntitiesToMap, bool disconnectedMode)
        {
            // One facade instance is shared by every per-row lookup in the loop below.
            DisconnectedSystemFacade dbFacade = new DisconnectedSystemFacade();
            var mappedEntity = new PaginatedResult<Collection<ReportViewModel>>();
            // Index, size, more-pages flag and total are copied as is, so the view-model page
            // describes the same page as the source; only ResultSet is rebuilt.
            mappedEntity.CurrentIndex = domainEntitiesToMap.CurrentIndex;
            mappedEntity.PageSize = domainEntitiesToMap.PageSize;
            mappedEntity.MorePagesAvailable = domainEntitiesToMap.MorePagesAvailable;
            mappedEntity.TotalItemCount = domainEntitiesToMap.TotalItemCount;
            // A fresh collection is filled below, so an empty source ResultSet yields an empty
            // page, while a null one makes the foreach throw.
            mappedEntity.ResultSet = new Collection<ReportViewModel>();
            foreach (var row in domainEntitiesToMap.ResultSet)
            {
                // Starts as false, so in connected mode, or when the local lookup finds no report,
                // the row is shown with its real id.
                bool newlyCreatedInspection=false;
                if (disconnectedMode)
                {
                    // One lookup per row: a page of 20 rows makes 20 facade calls.
                    ReportStorage reportFromDatabase = dbFacade.GetReportById(row.ReportId);
                    if (reportFromDatabase != null)
                    {
                        newlyCreatedInspection = reportFromDatabase.NewlyCreatedInspection;
                    }
                }

                // Every field is copied straight across except ReportIdAsString. If a newly
                // created inspection has ReportId 42, it shows the literal (unsynchronized);
                // otherwise it shows ConvertHelper.ConvertToNullableString applied to the id.
                var rowToAdd =
                   new ReportViewModel
                   {
                       NewlyCreatedInspection = newlyCreatedInspection,
                       ReportId =  row.ReportId,
                       ReportIdAsString = newlyCreatedInspection ?  "(unsynchronized)": ConvertHelper.ConvertToNullableString(row.ReportId),
                       ReportTypeName = row.ReportTypeName,
                       IsArchived = row.IsArchived,
                       TemplateName = row.TemplateName,
                       StatusName = row.StatusName,
                       SireXmlId = row.SireXmlId,
                       ShipManagerAtInspectionName = row.ShipManagerAtInspectionName,
                       ShipName = row.ShipName,
                       ShipType = row.ShipType,
                       Imo = row.Imo,
                       FlexibelField1 = row.FlexibelField1,
                       FlexibelField2 = row.FlexibelField2,
                       FlexibelField3 = row.FlexibelField3,
                       FlexibelField4 = row.FlexibelField4,
                       InspectionCosts = row.InspectionCosts,
                       InternalNumber = row.InternalNumber,
                       ReportComments = row.ReportComments,
                       OilMajorName = row.OilMajorName,
                       InspectionDate = row.InspectionDate,
                       NextInspectionDate = row.NextInspectionDate,
                       InspectionPort = row.InspectionPort,
                       InspectorName = row.InspectorName,
                       CompanyRepresentativeName = row.CompanyRepresentativeName,
                       MasterName = row.MasterName,
                       FirstOfficerName = row.FirstOfficerName,
                       SecondOfficerName = row.SecondOfficerName,
                       ChiefEngineerName = row.ChiefEngineerName,
                       PscOrganisationName = row.PscOrganisationName,
                       PscAuthorityName = row.PscAuthorityName,
                       ObservationCounter = row.ObservationCounter,
                       DeficiencyCounter = row.DeficiencyCounter,
                       OpenObservationCounter = row.OpenObservationCounter,
                       InspectionStatus = row.InspectionStatus,
                       OverdueStatus = row.OverdueStatus,
                       QuestionText = row.QuestionText
                   };

                // Appending in loop order keeps the view-model rows aligned with the source page.
                mappedEntity.ResultSet.Add(rowToAdd);
            }

            return mappedEntity;
        }
    }
}
