/*
 * Tests the task controller's create, update, delete and close-out behavior by filling
 * vw_all_tasks through TestApplication and comparing what the store holds afterwards. Each test
 * first empties and refills the view with Fill, then reads rows back with Stored. Creates and mass
 * close-outs are expected to reach the store at once. Queued updates are expected to reach it only
 * on Commit, or together with the next create. RefusingSqlAccess sits in front of the
 * application's own procedure access to make one task's changes fail.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dralerix3d.Library.Interfaces;
using TaskPlanerLib.Controller;
using TaskPlanerLib.DAL.Enums;
using TaskPlanerLib.DAL.Interfaces;
using TaskPlanerLib.Model;
using Xunit;

namespace EnterpriseApplications.Tests.TaskPlanerLib
{
    /// <summary>
    /// The tasks of a finding through the example's TaskController, checked in the store
    /// behind vw_all_tasks.
    /// </summary>
    public class TaskControllerTests
    {
        /// <summary>
        /// One fixed target date for every row, so what is read back can be compared exactly with
        /// what was written.
        /// </summary>
        private static readonly DateTime Due = new DateTime(2026, 5, 4);

        /// <summary>
        /// Column names must match vw_all_tasks; every row gets the same responsible person and
        /// target date, so tests vary only id, finding, description and done flag.
        /// </summary>
        private static Dictionary<string, object> Row(long id, long finding, string description, bool done = false)
        {
            return new Dictionary<string, object> { { "Task_ID", id }, { "Task_ObservationId", finding }, { "Task_Description", description }, { "Task_Responsible", "Master" }, { "Task_TargetDate", Due }, { "Task_IsDone", done } };
        }

        /// <summary>
        /// The stored description and done flag of each task, by id.
        /// </summary>
        private static Dictionary<long, string> Stored()
        {
            var table = TestApplication.Instance.Database.Storage.ExecuteSql("SELECT Task_ID, Task_Description, Task_IsDone FROM vw_all_tasks");
            // Each value is the description plus " done" when the flag is set, for example row (2,
            // "two", true) gives "two done", so one dictionary comparison checks both columns.
            return table.Rows.Cast<System.Data.DataRow>().ToDictionary(row => Convert.ToInt64(row[0]), row => row[1] + (Convert.ToBoolean(row[2]) ? " done" : ""));
        }

        [Fact]
        public void T1_CreatedTaskIsStoredAtOnceUnderTheIdTheStoreGave()
        {
            // Task 7 already exists, so the next id the store gives is expected to be 8.
            TestApplication.Fill("vw_all_tasks", Row(7, 10, "existing"));
            var task = new Task { Description = "new", Responsible = "Master", TargetDate = Due, ObjectReferenceID = 10, Mode = EntityMode.Create };

            // No Commit follows, so a task in Create mode must be written by AddTask itself.
            Assert.True(TestApplication.Instance.Tasks.AddTask(task));

            Assert.Equal(8, task.TaskId);
            // After the write, the task no longer counts as changed.
            Assert.False(task.IsDirty);
            Assert.Equal(new Dictionary<long, string> { { 7, "existing" }, { 8, "new" } }, Stored());
        }

        [Fact]
        public void T2_QueuedChangesReachTheStoreOnlyOnCommit()
        {
            TestApplication.Fill("vw_all_tasks", Row(1, 10, "one"), Row(2, 10, "two"));
            var tasks = TestApplication.Instance.Tasks;
            var first = tasks.GetTask(1);
            var second = tasks.GetTask(2);
            first.Description = "one changed";
            second.IsDone = true;
            tasks.AddTask(first);
            tasks.AddTask(second);

            // Both changes are only queued so far, and the store still shows the original rows.
            Assert.Equal(new Dictionary<long, string> { { 1, "one" }, { 2, "two" } }, Stored());
            Assert.True(tasks.Commit());
            Assert.Equal(new Dictionary<long, string> { { 1, "one changed" }, { 2, "two done" } }, Stored());
        }

        [Fact]
        public void T3_DeletedTaskLeavesTheStore()
        {
            TestApplication.Fill("vw_all_tasks", Row(1, 10, "one"), Row(2, 10, "two"));

            TestApplication.Instance.Tasks.DeleteTask(TestApplication.Instance.Tasks.GetTask(1));

            Assert.Equal(new Dictionary<long, string> { { 2, "two" } }, Stored());
        }

        [Fact]
        public void T4_TasksAreReadAndOpenTasksFollowTheDoneFlag()
        {
            TestApplication.Fill("vw_all_tasks", Row(1, 10, "one"), Row(2, 10, "two", true), Row(3, 11, "other"));
            var tasks = TestApplication.Instance.Tasks;

            var task = tasks.GetTask(1);
            // A task read from the store comes back in Update mode, with its finding id in
            // ObjectReferenceID.
            Assert.Equal(new object[] { 1L, "one", "Master", Due, false, 10L, EntityMode.Update },
                new object[] { task.TaskId, task.Description, task.Responsible, task.TargetDate, task.IsDone, task.ObjectReferenceID, task.Mode });
            // An id with no row gives null rather than throwing.
            Assert.Null(tasks.GetTask(99));
            Assert.Equal(new[] { 1L, 2L }, tasks.GetAllTasksByObservationID(10).Select(t => t.TaskId).OrderBy(id => id));
            Assert.Equal(true, tasks.ObservationHasOpenTasks(10));
            // A finding with no tasks at all counts as having no open tasks.
            Assert.Equal(false, tasks.ObservationHasOpenTasks(12));

            task.IsDone = true;
            tasks.AddTask(task);
            tasks.Commit();
            // Finding 10's other task was already done, so committing task 1 as done leaves it
            // with no open tasks, while finding 11 is untouched.
            Assert.Equal(false, tasks.ObservationHasOpenTasks(10));
            Assert.Equal(true, tasks.ObservationHasOpenTasks(11));
        }

        [Fact]
        public void T5_MassCloseOutDoesOnlyThatFindingsTasks()
        {
            TestApplication.Fill("vw_all_tasks", Row(1, 10, "one"), Row(2, 10, "two"), Row(3, 11, "other"));

            // There is no Commit here, so the close-out must write to the store directly.
            TestApplication.Instance.Tasks.MassCloseOutTasks(10);

            Assert.Equal(new Dictionary<long, string> { { 1, "one done" }, { 2, "two done" }, { 3, "other" } }, Stored());
        }

        [Fact]
        public void T6_DefaultDateAndModeMakeANewTaskAnInsertThenAnUpdate()
        {
            // With no rows, Fill only empties the view.
            TestApplication.Fill("vw_all_tasks");
            var tasks = TestApplication.Instance.Tasks;
            // A real date passes through unchanged; DateTime.MinValue is replaced by roughly the
            // current time, which the next assertion allows within the last minute.
            Assert.Equal(Due, tasks.SetDefaultTargetDateIfNeccessary(Due));
            ITask task = new Task { Description = "new", ObjectReferenceID = 10, TaskId = -1, TargetDate = tasks.SetDefaultTargetDateIfNeccessary(DateTime.MinValue) };
            Assert.InRange(task.TargetDate, DateTime.Now.AddMinutes(-1), DateTime.Now);

            // TaskId -1 marks a task the store has not seen, so it is given Create mode.
            tasks.SetTaskInsertOrUpdateMode(ref task);
            Assert.Equal(EntityMode.Create, task.Mode);
            tasks.AddTask(task);
            task.Description = "changed";
            // Once AddTask has stored it and it has its store id, the same task is given Update
            // mode.
            tasks.SetTaskInsertOrUpdateMode(ref task);
            Assert.Equal(EntityMode.Update, task.Mode);
            tasks.AddTask(task);
            tasks.Commit();

            // A single row under the task's id shows that the second AddTask updated the row
            // instead of inserting another.
            Assert.Equal(new Dictionary<long, string> { { task.TaskId, "changed" } }, Stored());
        }

        /// <summary>
        /// The server's procedures, refusing every change of one task.
        /// </summary>
        private class RefusingSqlAccess : ISqlAccess
        {
            /// <summary>
            /// The test ids are 1 and 2, so the value 0 refuses neither of them.
            /// </summary>
            public long RefusedTaskId;

            public bool ExecuteStoredProcedure(ref DataSet parameters)
            {
                // The Task_ID in the first row of the first table decides the outcome. Because &&
                // short-circuits, a refused change returns false and is never passed on to the
                // application's own access.
                return Convert.ToInt64(parameters.Tables[0].Rows[0]["Task_ID"]) != RefusedTaskId && TestApplication.Instance.SqlAccess.ExecuteStoredProcedure(ref parameters);
            }
        }

        [Fact]
        public void RefusedChangeFailsTheCommitAndIsSentAgainOnTheNext()
        {
            TestApplication.Fill("vw_all_tasks", Row(1, 10, "one"), Row(2, 10, "two"));
            var sqlAccess = new RefusingSqlAccess { RefusedTaskId = 1 };
            // A separate controller, so that only this test's procedure calls go through the
            // refusing access; it shares the application's cache.
            var tasks = new TaskController(sqlAccess, TestApplication.Instance.Cache);
            var first = tasks.GetTask(1);
            var second = tasks.GetTask(2);
            first.Description = "one changed";
            second.Description = "two changed";
            tasks.AddTask(first);
            tasks.AddTask(second);

            // The commit fails for task 1, yet it still sends task 2.
            Assert.False(tasks.Commit());
            Assert.Equal(new Dictionary<long, string> { { 1, "one" }, { 2, "two changed" } }, Stored());

            // The refused change stays queued, so the next commit sends it again without another
            // AddTask.
            sqlAccess.RefusedTaskId = 0;
            Assert.True(tasks.Commit());
            Assert.Equal(new Dictionary<long, string> { { 1, "one changed" }, { 2, "two changed" } }, Stored());
        }

        [Fact]
        public void UnchangedQueuedTasksAreNotSent()
        {
            TestApplication.Fill("vw_all_tasks", Row(1, 10, "one"), Row(2, 10, "two"));
            var tasks = TestApplication.Instance.Tasks;
            // Task 2 is queued twice, and neither task has been changed. The done flags expected
            // after Commit show that these queued copies do not write back over the close-out.
            foreach (var task in tasks.GetAllTasksByObservationID(10).Concat(new[] { tasks.GetTask(2) }))
                tasks.AddTask(task);

            tasks.MassCloseOutTasks(10);
            tasks.Commit();

            Assert.Equal(new Dictionary<long, string> { { 1, "one done" }, { 2, "two done" } }, Stored());
        }

        [Fact]
        public void QueuedUpdateGoesWithTheNextCreate()
        {
            TestApplication.Fill("vw_all_tasks", Row(1, 10, "one"));
            var tasks = TestApplication.Instance.Tasks;
            var task = tasks.GetTask(1);
            task.Description = "one changed";
            tasks.AddTask(task);

            // No Commit follows: storing the new task also sends the update already queued for
            // task 1.
            tasks.AddTask(new Task { Description = "new", ObjectReferenceID = 10, Mode = EntityMode.Create });

            Assert.Equal(new Dictionary<long, string> { { 1, "one changed" }, { 2, "new" } }, Stored());
        }

        [Fact]
        public void RemoveOverridesAQueuedUpdateAndAnUnsavedCreate()
        {
            TestApplication.Fill("vw_all_tasks", Row(1, 10, "one"), Row(2, 10, "two"));
            var tasks = TestApplication.Instance.Tasks;
            var task = tasks.GetTask(1);
            task.Description = "one changed";
            tasks.AddTask(task);
            var unsaved = new Task { Description = "new", ObjectReferenceID = 10, Mode = EntityMode.Create };

            // Deleting a task with a queued update removes the row and drops the update, because
            // "one changed" never appears in the store.
            tasks.DeleteTask(task);
            tasks.DeleteTask(unsaved);

            // A task that was never stored is only marked Delete; nothing is written for it.
            Assert.Equal(EntityMode.Delete, unsaved.Mode);
            Assert.Equal(new Dictionary<long, string> { { 2, "two" } }, Stored());
        }

        [Fact]
        public void ReplaceModeIsNeverSaved()
        {
            TestApplication.Fill("vw_all_tasks", Row(1, 10, "one"));
            var tasks = TestApplication.Instance.Tasks;
            var task = tasks.GetTask(1);
            task.Description = "one changed";
            task.Mode = EntityMode.Replace;

            tasks.AddTask(task);
            // The commit reports success even though a task in Replace mode is never written.
            Assert.True(tasks.Commit());

            Assert.Equal(new Dictionary<long, string> { { 1, "one" } }, Stored());
        }
    }
}
