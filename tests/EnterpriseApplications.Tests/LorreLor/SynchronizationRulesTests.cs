/*
 * Checks the merge rules of synchronization on their own, without a store: how
 * ThreeWayMergeAlgorithm classifies single client, server and ancestor values, how
 * ObjectMergeHelper merges whole objects property by property, and which texts ProtocolService
 * writes for merges and failed uploads. In each case the client is side A and the server is side
 * B.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using LorreLor.DataTypes;
using LorreLor.DisconnectedSystem.Model;
using LorreLor.DisconnectedSystem.ServerResponses;
using LorreLor.DisconnectedSystem.Synchronization.Helper;
using LorreLor.DisconnectedSystem.Synchronization.MergeEngine;
using log4net;
using Xunit;

namespace EnterpriseApplications.Tests.LorreLor
{
    /// <summary>
    /// The rules of synchronization: the three-way merge of values and objects, and the protocol texts.
    /// </summary>
    public class SynchronizationRulesTests
    {
        /// <summary>
        /// A fixed date keeps the date cases the same on every run.
        /// </summary>
        private static readonly DateTime Day = new DateTime(2026, 3, 1);

        /// <summary>
        /// Columns are client, server, ancestor and expected result. Null, blank and empty count as
        /// equal, as do strings that differ only by trailing spaces; collections compare by
        /// content, ignoring order and repeats; with no ancestor, equal dates mean no change and
        /// different ones a conflict; a type the algorithm does not handle, such as an enum, gives
        /// ContinueProcessing.
        /// </summary>
        public static TheoryData<object, object, object, MergeResult> Values = new TheoryData<object, object, object, MergeResult>
        {
            { "same", "same", "same", MergeResult.NoConflictNoChanges },
            { null, "  ", "", MergeResult.NoConflictNoChanges },
            { "abc ", "abc", "abc", MergeResult.NoConflictNoChanges },
            { "client", "base", "base", MergeResult.NoConflictAhasChanged },
            { "base", "server", "base", MergeResult.NoConflictBhasChanged },
            { "both", "both", "base", MergeResult.NoConflictAandBhasChangedAndAreSame },
            { "client", "server", "base", MergeResult.ConflictAndBhasChanged },
            { null, 2, 2, MergeResult.NoConflictAhasChanged },
            { 1, null, 1, MergeResult.NoConflictBhasChanged },
            { null, 2, 3, MergeResult.ConflictAndBhasChanged },
            { true, false, false, MergeResult.NoConflictAhasChanged },
            { Day, Day, null, MergeResult.NoConflictNoChanges },
            { Day, Day.AddDays(1), null, MergeResult.ConflictAndBhasChanged },
            { 1.5, 2.5, 1.5, MergeResult.NoConflictBhasChanged },
            { new Collection<int> { 1, 2 }, new Collection<int> { 2, 1, 1 }, new Collection<int> { 1, 2 }, MergeResult.NoConflictNoChanges },
            { new Collection<int> { 3 }, new Collection<int> { 1, 2 }, new Collection<int> { 2, 1 }, MergeResult.NoConflictAhasChanged },
            { DayOfWeek.Monday, DayOfWeek.Monday, DayOfWeek.Monday, MergeResult.ContinueProcessing },
        };

        [Theory]
        [MemberData(nameof(Values))]
        public void ValuesAreClassifiedBySide(object client, object server, object ancestor, MergeResult expected)
        {
            // A new algorithm object is made for each case.
            Assert.Equal(expected, new ThreeWayMergeAlgorithm().PerformThreeWayMerge(client, server, ancestor));
        }

        [Fact]
        public void OnlyAChangeMadeOnTheClientAloneWins()
        {
            // Per property: InspectorComment is changed only by the client, OwnerComment only by
            // the server, RootCause by both in different ways, and QuestionText is changed by the
            // client but excluded from the merge.
            var ancestor = new ObservationStorage { InspectorComment = "base", OwnerComment = "base", RootCause = "base", QuestionText = "base" };
            var server = new ObservationStorage { InspectorComment = "base", OwnerComment = "server", RootCause = "server", QuestionText = "base" };
            var client = new ObservationStorage { InspectorComment = "client", OwnerComment = "base", RootCause = "client", QuestionText = "client" };

            // The property to skip is given in lower case and still skips QuestionText.
            var result = new ObjectMergeHelper().PerformThreeWayMerge(client, server, ancestor, new[] { "questiontext" });

            var merged = result.ResultingObject;
            // The client's value wins only for InspectorComment; the conflict in RootCause takes
            // the server's value, and the excluded QuestionText stays at "base".
            Assert.Equal(new[] { "client", "server", "server", "base" }, new[] { merged.InspectorComment, merged.OwnerComment, merged.RootCause, merged.QuestionText });
            Assert.DoesNotContain(result.PropertyResultList, property => property.PropertyName == "QuestionText");
            Assert.True(result.IsUpdatedNeeded());
            // A client equal to the ancestor has nothing to send, so no update is needed.
            Assert.False(new ObjectMergeHelper().PerformThreeWayMerge(ancestor, server, ancestor).IsUpdatedNeeded());
            // A null server object is refused with ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => new ObjectMergeHelper().PerformThreeWayMerge(client, null, ancestor));
            var report = new ReportStorage { OverdueStatus = InspectionOverdueState.Overdue };
            // Merging three equal reports keeps their overdue state.
            Assert.Equal(InspectionOverdueState.Overdue, new ObjectMergeHelper().PerformThreeWayMerge(report, report, report).ResultingObject.OverdueStatus);
        }

        [Fact]
        public void ProtocolTellsMergesAndFailures()
        {
            var protocol = new ProtocolService(LogManager.GetLogger(typeof(SynchronizationRulesTests)));
            var ancestor = new ObservationStorage { DirectCausesIDs = new Collection<int> { 1 } };
            var client = new ObservationStorage { DirectCausesIDs = new Collection<int> { 1, 2 } };
            // Only the client has added direct cause 2, so this collection property ends up as
            // NoConflictAhasChanged.
            var merge = new ObjectMergeHelper().PerformThreeWayMerge(client, ancestor, ancestor);

            protocol.AddObservationMergeResults(merge);
            // Merge results are not written until ShowMergeResults is turned on, so the first add
            // leaves the protocol empty.
            Assert.Equal(string.Empty, protocol.GetProtocol());

            protocol.ShowMergeResults(true);
            protocol.AddObservationMergeResults(merge);
            // A merge value built with true is written as a new report, and a null one as a report
            // the server has deleted.
            protocol.AddReportMergeResults(new MergeReturnValue<ReportStorage>(new ReportStorage(), true));
            protocol.AddReportMergeResults(null);
            // RelatedReportNotExisting is given the reason that the office deleted the observation
            // or report.
            protocol.AddObservationCouldNotBeSynchronized(new ObservationStorage { QuestionNumber = "1.2", QuestionText = "Hull" }, ServerResponseCode.RelatedReportNotExisting);
            var nl = Environment.NewLine;
            // Collection values are written comma separated, and each block of observation lines
            // ends with an empty line.
            Assert.Equal("Merge engine detected modified observation. Values are determined by three way merge." + nl +
                         "'NoConflictAhasChanged' (DirectCausesIDs) => Client: '1,2' | Server: '1' | Base: '1'      => taking value '1,2'" + nl + nl +
                         "Merge engine detected new report. Taking all values from client." + nl +
                         "Server notification: report is deleted." + nl +
                         "Error: Observation 1.2 'Hull' could not be synchronized.," + nl +
                         "Reason: Observation or Report was deleted by office." + nl + nl, protocol.GetProtocol());

            protocol.Reset();
            protocol.AddReportMergeResults(new MergeReturnValue<ReportStorage>(new ReportStorage(), false));
            // A merge value built with false is written as "no difference" and needs no action.
            Assert.Equal("Merge engine detected no difference between client and server. No action required.", protocol.GetProtocol().Trim());
            // The same conversion is also available as an extension method on the response code.
            Assert.Equal("Unknown error, no details are available.", ServerResponseCode.OtherError.ConvertToReadableServerErrorMessage());
        }
    }
}
