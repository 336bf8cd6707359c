/*
 * Works out how a question-tree entry is shown by combining its question and its observation into
 * an ObservationState. The question sets a starting state. An observation whose ReportingVisible
 * is 1 or 0 then replaces that state, splitting further by target date and close-out date. The
 * other overloads feed in a lone observation or the pair held by a MyTreeNode.
 */
using System;
using LorreLor.DisconnectedSystem.Entities;
using LorreLor.DisconnectedSystem.Model;

namespace LorreLor.TreeSystem
{
    public class ReportingVisibleStateHelper
    {
        public static ObservationState GetObservationState(ObservationStorage observation)
        {
            return GetObservationState(observation,null);
        }

        public static ObservationState GetObservationState(ObservationStorage observation, QuestionStorage question)
        {
            var state = ObservationState.Deficiency;
            if (question != null)
            {
                if (question.IsChapter)
                {
                    state = ObservationState.Chapter;
                }
                else
                {
                    // A null ReportingVisible is treated like true.
                    if (question.ReportingVisible == true)
                    {
                        state = ObservationState.Deficiency;
                    }
                    else if (question.ReportingVisible == false)
                    {
                        state = ObservationState.Observation;
                    }
                    else
                    {
                        state = ObservationState.Deficiency;
                    }
                }
                
            }

            // An observation with ReportingVisible 1 or 0 overrides even a chapter state; any
            // other value keeps the state set from the question.
            if (observation != null)
            {
                if (observation.ReportingVisible == 1)
                {
                    // No target date, or a close-out date, gives the plain state. Otherwise a
                    // target date after DateTime.Now gives the target-date state, and one at or
                    // before it gives the overdue state.
                    if (observation.TargetDate == null || observation.CloseOutDate != null)
                    {
                        state = ObservationState.Deficiency;
                    }
                    else if (observation.TargetDate > DateTime.Now)
                    {
                        state = ObservationState.DeficiencyWithTargetDate;
                    }
                    else
                    {
                        state = ObservationState.DeficiencyWithOverdueDate;
                    }

                }
                else if (observation.ReportingVisible == 0)
                {
                    // Example: ReportingVisible 0, no close-out date and a target date yesterday
                    // gives ObservationWithOverdueDate.
                    if (observation.TargetDate == null || observation.CloseOutDate != null)
                    {
                        state = ObservationState.Observation;
                    
                    }
                    else if (observation.TargetDate > DateTime.Now)
                    {
                        state = ObservationState.ObservationWithTargetDate;
                    }
                    else
                    {
                        state = ObservationState.ObservationWithOverdueDate;
                    }
                }
            }
                return state;
        }

        /// <summary>
        /// currentNode must not be null, because its properties are read directly.
        /// </summary>
        public static ObservationState GetObservationState(MyTreeNode currentNode)
        {
            return GetObservationState(currentNode.Observation,currentNode.Question);
        }
    }
}
