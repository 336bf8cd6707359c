/*
 * A node in an in-memory question tree that pairs a question with its observation. Setting
 * Question or Observation recomputes ObservationState through ReportingVisibleStateHelper and
 * raises TreeNodeUpdated. Add and Insert record this node as the child's parent and raise
 * ChildNodesUpdated.
 */
using System;
using System.Collections.Generic;
using LorreLor.DisconnectedSystem.Entities;
using LorreLor.DisconnectedSystem.Model;


namespace LorreLor.TreeSystem
{
    public class MyTreeNode
    {
        public event EventHandler TreeNodeUpdated;
        public event EventHandler ChildNodesUpdated;

        public ObservationState ObservationState { get; private set; }
        public string TreeNodeText { get; set; }

        /// <summary>
        /// Each node gets a fresh Guid at construction, independent of its question or observation.
        /// </summary>
        public Guid Id { get; }
        
        private QuestionStorage _question;
        public QuestionStorage Question
        {
            get { return _question; }
            set
            {
                _question = value;
                RefreshObservationState();
            }
        }

        private ObservationStorage _observation;
        public ObservationStorage Observation {
            get { return _observation; }
            set
            {
                _observation = value;
                RefreshObservationState();
            }
        }
        /// <summary>
        /// Adding through this list directly skips the parent link and the ChildNodesUpdated event;
        /// Add and Insert do both.
        /// </summary>
        public List<MyTreeNode> ChildNodes { get; }

        public MyTreeNode()
        {
            ChildNodes = new List<MyTreeNode>();
            Id = System.Guid.NewGuid();
        }

        public void RefreshObservationState()
        {
            // Question or Observation may still be null here; the helper then uses whichever one
            // is set, or falls back on Deficiency.
            ObservationState = ReportingVisibleStateHelper.GetObservationState(this);
            OnTreeNodeUpdated();
        }

        public void Add(MyTreeNode childNode)
        {
            childNode.SetParent(this);
            ChildNodes.Add(childNode);
            OnChildNodesUpdated();
        }

        private void SetParent(MyTreeNode parentNode)
        {
            _parentNode = parentNode;
        }

        private MyTreeNode _parentNode;
        public MyTreeNode GetParentNode()
        {
            return _parentNode;
        }

        protected virtual void OnTreeNodeUpdated()
        {
            TreeNodeUpdated?.Invoke(this, System.EventArgs.Empty);
        }

        protected virtual void OnChildNodesUpdated()
        {
            ChildNodesUpdated?.Invoke(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// The index follows List.Insert rules: it runs from 0 to ChildNodes.Count, and Count
        /// appends.
        /// </summary>
        public void Insert(int indexToInsertQuestion,MyTreeNode newNode)
        {
            newNode.SetParent(this);
            ChildNodes.Insert(indexToInsertQuestion, newNode);
            OnChildNodesUpdated();
        }
    }
}
