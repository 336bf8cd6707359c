/*
 * Exports the text fields of every observation in report type 2 as T-SQL scripts written to a
 * file. The dialog overloads ask for a path and hand it to the filename overloads. Those run
 * FindAllObservationsQuery, pass each text field through CleanUp, and build one script per
 * observation with CreateInsertSqlScript or CreateSqlScript. The insert export keeps an
 * observation if any of its five text fields has content, while the update export requires an
 * inspector comment. Each script ends with a GO line, so the file runs as separate batches.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Forms;
using LorreLor.DisconnectedSystem.Model;
using LorreLor.Queries;

namespace LorreLor.SireSqlImport
{
    public class SireSqlImportService
    {
        /// <summary>
        /// Text values go inside single quotes exactly as passed, so callers first run them through
        /// CleanUp to double any embedded quotes. Changedate is filled by the server's GetDate()
        /// and Deletedate by null.
        /// </summary>
        public string CreateInsertSqlScript(int reportId,int observationId, string inspectorComment, string ownerComment, string rootCause, string immediateAction, string suggestedAction)
        {
            return
                "INSERT INTO [dbo].[sireobservations]" + Environment.NewLine +
                "([ObservationId]" + Environment.NewLine +
                ",[ReportId]" + Environment.NewLine +
                ",[InspectorComment]" + Environment.NewLine +
                ",[OwnerComment]" + Environment.NewLine +
                ",[RootCause]" + Environment.NewLine +
                ",[ImmediateAction]" + Environment.NewLine +
                ",[SuggestedAction]" + Environment.NewLine +
                ",[Changedate]" + Environment.NewLine +
                ",[Deletedate])" + Environment.NewLine +
                "VALUES" + Environment.NewLine +
                "(" + Environment.NewLine +
                string.Format("{0}," + Environment.NewLine, observationId) +
                string.Format("{0}," + Environment.NewLine, reportId) +
                string.Format("'{0}'," + Environment.NewLine, inspectorComment) +
                string.Format("'{0}'," + Environment.NewLine, ownerComment) +
                string.Format("'{0}'," + Environment.NewLine, rootCause) +
                string.Format("'{0}'," + Environment.NewLine, immediateAction) +
                string.Format("'{0}'," + Environment.NewLine, suggestedAction) +
                string.Format("{0}," + Environment.NewLine, "GetDate()") +
                string.Format("{0}" + Environment.NewLine, "null") +
                ")" + Environment.NewLine +
                Environment.NewLine + "GO" + Environment.NewLine;

        }
        
        public void CreateInsertSqlFile()
        {
            var save = new SaveFileDialog();
            save.Filter = "DraleRix3D Sire Sql dump|*.sql";
            save.FileName = "sireinsertsql.sql";
            // Only a confirmed dialog writes a file; cancelling does nothing.
            if (save.ShowDialog() == DialogResult.OK)
            {
                CreateInsertSqlFile(save.FileName);
            }
        }
        public void CreateUpdateSqlFile()
        {
            var save = new SaveFileDialog();
            save.Filter = "DraleRix3D Sire Sql dump|*.sql";
            save.FileName = "sireupdatesql.sql";
            if (save.ShowDialog() == DialogResult.OK)
            {
                CreateUpdateSqlFile(save.FileName);
            }
        }

        public void CreateInsertSqlFile(string filename)
        {
            // ReportType 2 is the id that IsSireReportType recognises.
            var findAllSireObservationsQuery = new FindAllObservationsQuery {ReportType = 2};
            var allSireObservations = findAllSireObservationsQuery.Execute();
            var resultsSql = new Collection<string>();
            int foundobservations = 0;
            foreach (var obs in allSireObservations)
            {
                // The fields are cleaned again for the script below, giving the same text that
                // NoData tested.
                if (NoData(obs))
                {
                    continue;
                }
                foundobservations++;
                resultsSql.Add(CreateInsertSqlScript(obs.ReportId,
                                                     obs.ObservationId,
                                                     CleanUp(obs.InspectorComment),
                                                     CleanUp(obs.OwnerComment),
                                                     CleanUp(obs.RootCause),
                                                     CleanUp(obs.ImmediateAction),
                                                     CleanUp(obs.SuggestedAction)));

            }
            // WriteAllLines creates or overwrites the file; with no qualifying observations it
            // leaves an empty file.
            File.WriteAllLines(filename, resultsSql);
        }

        /// <summary>
        /// True only when all five fields clean to empty, so a field whose text contains stored
        /// local counts as having no data.
        /// </summary>
        private bool NoData(ObservationStorage obs)
        {
            if (CleanUp(obs.InspectorComment) != string.Empty)
            {
                return false;
            }
            if (CleanUp(obs.OwnerComment) != string.Empty)
            {
                return false;
            }
            if (CleanUp(obs.RootCause) != string.Empty)
            {
                return false;
            }
            if (CleanUp(obs.ImmediateAction) != string.Empty)
            {
                return false;
            }
            if (CleanUp(obs.SuggestedAction) != string.Empty)
            {
                return false;
            }
            return true;
        }

        public void CreateUpdateSqlFile(string filename)
        {
            var findAllSireObservationsQuery = new FindAllObservationsQuery {ReportType = 2};
            var allSireObservations = findAllSireObservationsQuery.Execute();
            var resultsSql = new Collection<string>();
            foreach (var obs in allSireObservations)
            {
                // Unlike the insert export, only an empty inspector comment skips an observation.
                // The other four fields may be empty and are then written as ''.
                if (CleanUp(obs.InspectorComment)== string.Empty)
                {
                    continue;
                }
                resultsSql.Add(
                    CreateSqlScript(
                        obs.ObservationId,
                        CleanUp(obs.InspectorComment),
                        CleanUp(obs.OwnerComment),
                        CleanUp(obs.RootCause),
                        CleanUp(obs.ImmediateAction),
                        CleanUp(obs.SuggestedAction)));
                
            }
            File.WriteAllLines(filename,resultsSql);
        }

        /// <summary>
        /// Builds an UPDATE of tbl_all_def keyed by observation_id. For observation 7 and inspector
        /// comment O''Neil, the SET list starts with [Inspector_comment] = 'O''Neil',. [ChangeDate]
        /// = GetDate() comes last without a trailing comma, followed by WHERE [observation_id]=7
        /// and GO.
        /// </summary>
        public string CreateSqlScript(int observationId, string inspectorComment, string ownerComment,string rootCause, string immediateAction, string suggestedAction)
        {
            var update = "UPDATE [dbo].[tbl_all_def]";
            var set = "SET";
            var inspectorcomment = "[Inspector_comment] = '" + inspectorComment + "'";
            var ownercomment = "[Owner_comment] = '" + ownerComment + "'";
            var rootcause = "[root_cause] = '" + rootCause + "'";
            var immediateaction = "[immediate_action] = '" + immediateAction + "'";
            var suggestedaction = "[suggested_action] = '" + suggestedAction + "'";
            var changedate = "[ChangeDate] = GetDate()";
            var where = "WHERE [observation_id]=" + observationId;
            var go = "GO";
            return
                update + Environment.NewLine +
                set + Environment.NewLine+
                inspectorcomment + "," + Environment.NewLine+
                ownercomment + "," + Environment.NewLine+
                rootcause + "," + Environment.NewLine+
                immediateaction + "," + Environment.NewLine +
                suggestedaction + "," + Environment.NewLine +
                changedate + Environment.NewLine +
                where + Environment.NewLine +
                go + Environment.NewLine;
        }

        /// <summary>
        /// Returns an empty string for blank input or any text containing "stored local". Otherwise
        /// it doubles single quotes, so O'Neil becomes O''Neil, and trims the result.
        /// </summary>
        private string CleanUp(string input)
        {
            if (string.IsNullOrWhiteSpace(input))
            {
                return string.Empty;
            }
            // ToLower makes the match case-insensitive, so Stored Local copy also becomes empty.
            if (input.ToLower().Contains("stored local"))
            {
                return string.Empty;
            }
            if (input.Contains("'"))
            {
                input = input.Replace("'", "''");
            }
            // Trimming after the replace removes only outer whitespace and keeps the doubled
            // quotes.
            return input.Trim();
        }
    }
}
