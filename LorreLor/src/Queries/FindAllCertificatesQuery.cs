/*
 * Builds a filter over vw_documentx for document types 1 and 2, reads the rows through Datasource
 * and turns each row into a Certificate. The filter can be narrowed by IMO and by responsible id.
 * Only rows whose SuccessorId is null are included.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using LorreLor.Helpers;
using LorreLor.Mappers;

namespace LorreLor.Queries
{
    public class FindAllCertificatesQuery : QueryBase<Collection<Certificate>>
    {
        public int? ResponsibleId
        {
            get; set;
        }

        public string Imo
        {
            get; set;
        }

        public override Collection<Certificate> Execute()
        {
            // Base condition. The IMO branch below replaces it rather than appending to it, which
            // is why that branch repeats the document-type test.
            var searchString = "(DocumentType=1 or DocumentType=2)";

            if (!string.IsNullOrWhiteSpace(Imo))
            {
                // Single quotes in Imo are doubled so the value stays inside the quoted literal,
                // e.g. O'Neil becomes O''Neil.
                searchString = string.Format(
                    "(DocumentType=1 or DocumentType=2) and ImoNumber like '{0}'",
                    Imo.Replace("'", "''"));
            }

            if(ResponsibleId.HasValue)
            {
                // Appended through StringHelper.AddWithSeperator with " AND ", so it narrows
                // whichever base condition was chosen above.
                searchString = StringHelper.AddWithSeperator(searchString, string.Format("ResponsibleId = {0}", ResponsibleId.ToString()), " AND ");
            }

            // Added unconditionally and last, so every call excludes rows that have a SuccessorId.
            searchString = StringHelper.AddWithSeperator(searchString, "SuccessorId is null", " AND ");

            var result = Datasource.read(this, "vw_documentx", "PeriodicalVerificationDate", searchString);
            var collection = new Collection<Certificate>();

            if (result.Rows.Count > 0)
            {
                foreach (DataRow reader in result.Rows)
                {
                    var cert = new Certificate();
                    object dueDate = reader["DueDate"];
                    object issueDate = reader["IssueDate"];
                    object verificationDate = reader["PeriodicalVerificationDate"];

                    // The date columns can be DBNull. Convert.ToDateTime would throw on DBNull, so
                    // a null column leaves the property at its default.
                    if (dueDate != DBNull.Value)
                    {
                        cert.DueDate = Convert.ToDateTime(dueDate);
                    }

                    if (issueDate != DBNull.Value)
                    {
                        cert.IssueDate = Convert.ToDateTime(issueDate);
                    }

                    if (verificationDate != DBNull.Value)
                    {
                        cert.VerificationDate = Convert.ToDateTime(verificationDate);
                    }

                    // Columns other than the dates go through ConvertHelper. Where a second
                    // argument is passed, it is the value handed over for unconvertible input
                    // (false or 0 here).
                    cert.VesselName = ConvertHelper.ConvertToString(reader["VesselName"]);
                    cert.ImoNumber = ConvertHelper.ConvertToString(reader["ImoNumber"]);
                    cert.CrewName = ConvertHelper.ConvertToString(reader["CrewName"]);
                    cert.CrewId = ConvertHelper.ConvertToNullableInteger(reader["CrewId"]);
                    cert.CertificateName = ConvertHelper.ConvertToString(reader["Title"]);
                    cert.ResponsibleName = ConvertHelper.ConvertToString(reader["ResponsibleName"]);
                    cert.ResponsibleId = ConvertHelper.ConvertToNullableInteger(reader["ResponsibleId"]);
                    cert.IsActive = ConvertHelper.ConvertToBoolean(reader["IsActive"], false);
                    cert.DocumentType = ConvertHelper.ConvertToInteger(reader["DocumentType"], 0);
                    cert.InternalId = ConvertHelper.ConvertToInteger(reader["InternalId"], 0);

                    collection.Add(cert);
                }
            }

            return collection;
        }
    }
}
