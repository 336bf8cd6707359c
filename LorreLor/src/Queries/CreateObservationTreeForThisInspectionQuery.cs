/*
 * Builds the tree that displays one inspection's observations, below a single marker root node.
 * Execute loads the observations in ascending order together with the template's questions and
 * pairs each observation with its question by number. When no template question matches, it makes
 * up a custom question. AddNodeToTree then finds the observation's chapter and places the node
 * either under that chapter node or directly under the root; a chapter node is created the first
 * time its chapter is needed. Every insertion goes through FindIndexToInsertNode, which keeps
 * siblings ordered by their dotted question numbers compared part by part as integers, not as
 * text.
 */
using System.Linq;
using System.Collections.ObjectModel;
using LorreLor.DisconnectedSystem.Entities;
using LorreLor.DisconnectedSystem.Model;
using LorreLor.Helpers;
using LorreLor.QuickFillerSystem;
using LorreLor.TreeSystem;

namespace LorreLor.Queries
{
    public class CreateObservationTreeForThisInspectionQuery : QueryBase<MyTreeNode>
    {
        /// <summary>
        /// Splits an observation's raw question number and text into number, text and chapter when
        /// a custom question has to be created.
        /// </summary>
        private QuestionRelatedTools _chapterExtractor;

        public int TemplateId { get; set; }
        public int ReportId { get; set; }
        public int ReportType { get; set; }
        public bool WritableChapter { get; set; }
        public bool UseDisconnectedSystem { get; set; }
        public ObservationsFilterMode Filter { get; set; }
        public bool QuickFillerMode { get; set; }
        public QuickFillerSystem.QuickFillerSystem QuickFillerSystem { get; set; }

        public CreateObservationTreeForThisInspectionQuery()
        {
            _chapterExtractor = new QuestionRelatedTools();
        }

        /// <summary>
        /// Pairing is by exact string equality of QuestionNumber, so "1.10" and "1.1" count as
        /// different questions.
        /// </summary>
        public override MyTreeNode Execute()
        {
            var observations = new FindAllObservationsQuery
            {
                QuickFillerMode = QuickFillerMode,
                QuickFillerSystem = QuickFillerSystem,
                ReportId = ReportId,
                TemplateId = TemplateId,
                ReportType = ReportType,
                Filter = Filter,
                UseDisconnectedSystem = UseDisconnectedSystem,
                EnableAscendingSortOrder = true
            }.Execute();

            var questionsForThisTemplate = new FindQuestionsByTemplateIdQuery { TemplateId = TemplateId }.Execute();

            // The root carries only a marker text; chapters and unassigned questions become its
            // direct children.
            MyTreeNode firstnode = new MyTreeNode { TreeNodeText = "FirstNodeForObservationTreeView" };

            foreach (var observation in observations)
            {
                MyTreeNode newNode = new MyTreeNode();
                newNode.Observation = observation;

                // find corresponding question
                var questionForThisTreeNode =
                    questionsForThisTemplate.FirstOrDefault(find => find.QuestionNumber == observation.QuestionNumber);

                // In DeficienciesOnly mode an observation is dropped only when its
                // ReportingVisible is -1 and a matching template question has ReportingVisible
                // false. Observations that end up with a custom question are never dropped here.
                if (Filter == ObservationsFilterMode.DeficienciesOnly)
                {
                    if (observation.ReportingVisible ==  -1 && questionForThisTreeNode != null && questionForThisTreeNode.ReportingVisible == false)
                        continue;
                }

                #region Write new question

                // The custom question gets its number and text from the observation's
                // QuestionNumber but its chapter from the observation's QuestionText.
                // CustomQuestion = true makes CreateTreeNodeText show the raw observation number.
                if (questionForThisTreeNode == null)
                {
                    var questionNumber = _chapterExtractor.ExtractQuestionNumber(observation.QuestionNumber); 
                    questionForThisTreeNode = new QuestionStorage
                    {
                        QuestionNumber = questionNumber,
                        QuestionText = _chapterExtractor.ExtractQuestionText(observation.QuestionNumber, questionNumber), 
                        DisplayText = observation.QuestionText, 
                        Chapter = _chapterExtractor.ExtractChapter(observation.QuestionText),
                        CustomQuestion = true
                    };
                }
                newNode.Question = questionForThisTreeNode;
                #endregion

                AddNodeToTree(firstnode, newNode, questionsForThisTemplate);
            }

            return firstnode;
        }

        /// <summary>
        /// Custom questions show the observation's raw question number, or "(Custom Question)" when
        /// there is no observation. Template questions show "number - text", wrapped at 55
        /// characters by StringHelper.AutoTextWrap.
        /// </summary>
        private string CreateTreeNodeText(QuestionStorage questionForThisTreeNode, ObservationStorage observation)
        {
            if (questionForThisTreeNode.CustomQuestion)
            {
                if (observation != null)
                    return observation.QuestionNumber;
                else
                {
                    return "(Custom Question)";
                }
            }

            return StringHelper.AutoTextWrap(questionForThisTreeNode.QuestionNumber + " - " + questionForThisTreeNode.QuestionText, 55);
        }

        /// <summary>
        /// Has three outcomes. With no chapter found, the node goes straight under the root. With
        /// an existing chapter node, it goes under that node. Otherwise a new chapter node is built
        /// and inserted under the root in number order. Only the root's direct children are
        /// searched for chapters.
        /// </summary>
        public void AddNodeToTree(MyTreeNode rootNode, MyTreeNode newNode, Collection<QuestionStorage> questionsForThisTemplate)
        {
            // The chapter lookup uses the observation's number when there is one, falling back to
            // the question's number.
            var treenodequestionnumber = GetQuestionNumber(newNode);

            // find chapter for this node
            var chapterNumberOfThisObservation = new FindChapterForThisObservationQuery() { QuestionName = treenodequestionnumber }.Execute();

            newNode.TreeNodeText = this.CreateTreeNodeText(newNode.Question, newNode.Observation);

            if (!string.IsNullOrWhiteSpace(chapterNumberOfThisObservation))
            {
                // A child counts as this chapter's node only if its question is flagged IsChapter
                // and its Chapter text matches exactly.
                var myChapterNode =
                    rootNode.ChildNodes.FirstOrDefault(
                        node => node.Question.Chapter == chapterNumberOfThisObservation && node.Question.IsChapter);

                if (myChapterNode != null)
                {
                    var positionToInsert = FindIndexToInsertNode(myChapterNode, newNode);
                    myChapterNode.Insert(positionToInsert, newNode);
                }
                else
                {
                    // The chapter's own question is looked up as chapter plus ".0", so chapter "3"
                    // looks for question "3.0".
                    var chapterQuestionNumber = chapterNumberOfThisObservation;
                    if (!string.IsNullOrWhiteSpace(chapterQuestionNumber))
                    {
                        chapterQuestionNumber = chapterQuestionNumber + ".0";
                    }

                    // A template question found here is changed in place: its Chapter and
                    // IsChapter are set on the shared instance from questionsForThisTemplate, so
                    // later lookups see the changed values.
                    QuestionStorage chapterQuestion = questionsForThisTemplate.FirstOrDefault(find => find.QuestionNumber == chapterQuestionNumber);
                    if (chapterQuestion == null)
                    {
                        // When the template has no question for the chapter, the node is labelled
                        // "(Custom Chapter)" under the chapter number plus ".0".
                        chapterQuestion = new QuestionStorage {QuestionNumber = chapterNumberOfThisObservation + ".0", QuestionText = "(Custom Chapter)"};
                    }
                    chapterQuestion.Chapter = chapterNumberOfThisObservation;
                    chapterQuestion.IsChapter = true;
                    var newChapterNode = new MyTreeNode { Question = chapterQuestion, TreeNodeText = chapterQuestion.Chapter + " - " + chapterQuestion.QuestionText };

                    // A chapter-level observation becomes the new chapter node's own observation
                    // and is not added as a separate child. If its chapter node already existed,
                    // it would instead have been inserted as a child above.
                    if (newNode.Question.IsChapter)
                    {
                        // when you hit an chapter in your journey through the questionnaire 
                        newChapterNode.Observation = newNode.Observation;
                    }
                    else
                    {
                        // add the unknown question directly as child
                        newChapterNode.Add(newNode);
                    }

                    // New chapter nodes are placed among the root's children by number, just like
                    // questions.
                    var positionToInsert = FindIndexToInsertNode(rootNode, newChapterNode);
                    rootNode.Insert(positionToInsert, newChapterNode);
                }
            }
            else
            {
                // add un-assigned questions in the list
                var positionToInsert = FindIndexToInsertNode(rootNode, newNode);
                rootNode.Insert(positionToInsert, newNode);
            }
        }


        /// <summary>
        /// The observation's number is preferred because a custom question's own number has already
        /// been reduced by ExtractQuestionNumber.
        /// </summary>
        private string GetQuestionNumber(MyTreeNode myTreeNode)
        {
            var questionNumbertoUse = myTreeNode.Question.QuestionNumber;
            if (myTreeNode.Observation != null)
            {
                questionNumbertoUse = myTreeNode.Observation.QuestionNumber;
            }
            return questionNumbertoUse;
        }

        /// <summary>
        /// Scans the children in order and returns the index of the first child whose number is
        /// greater than the new node's; it returns 0 for an empty list and Count when none is
        /// greater, which appends the node. Equal numbers go after the existing ones. Example:
        /// children 1.1 and 1.3, inserting 1.2 gives index 1. Children are compared by their
        /// question's number, while the new node uses GetQuestionNumber.
        /// </summary>
        public int FindIndexToInsertNode(MyTreeNode chapter, MyTreeNode myNode)
        {
            int[] myQuestionNumber = ExtractQuestionNumber(GetQuestionNumber(myNode));

            var foundpostion = 0;
            for (foundpostion = 0; foundpostion <= chapter.ChildNodes.Count() - 1; foundpostion++)
            {
                MyTreeNode questionnodeToCompare = chapter.ChildNodes[foundpostion];
                int[] questionNumberToCompare = ExtractQuestionNumber(questionnodeToCompare.Question.QuestionNumber);
                if (IsFirstQuestionNumberGreaterThanSecondOne(questionNumberToCompare, myQuestionNumber))
                    break;
            }
            return foundpostion;
        }

        /// <summary>
        /// Splits on dots, drops empty parts and parses each part as an integer, using 0 for parts
        /// that do not parse. Example: "2.10.3" becomes [2,10,3] and "3.a" becomes [3,0], so 2.10
        /// sorts after 2.9. Null or blank input gives five zeros. At most 10 parts are produced,
        /// and the tenth keeps the rest of the string.
        /// </summary>
        public int[] ExtractQuestionNumber(string questionText)
        {
            if (string.IsNullOrWhiteSpace(questionText))
                return new int[5];
            var questionItems = questionText.Split(new[] { "." }, 10, System.StringSplitOptions.RemoveEmptyEntries);
            if (!questionItems.Any())
                return new int[5];

            System.Collections.Generic.List<int> retNums = new System.Collections.Generic.List<int>();
            foreach (var questionItem in questionItems)
            {
                int parsedPart;
                retNums.Add(int.TryParse(questionItem, out parsedPart) ? parsedPart : 0);
            }
            return retNums.ToArray();
        }

        /// <summary>
        /// Compares part by part like a dictionary order. The first array is greater at the first
        /// position where its value is higher, or when it is longer and all shared parts are equal.
        /// Example: [1,2,1] against [1,2] returns true, [1,2] against [1,2,1] returns false, and
        /// equal arrays return false.
        /// </summary>
        public bool IsFirstQuestionNumberGreaterThanSecondOne(int[] firstNumber, int[] myQuestionNumber)
        {
            for (int i = 0; i <= firstNumber.Count() - 1; i++)
            {
                int firstNumberToCompare = firstNumber[i];
                if (myQuestionNumber.Count() - 1 < i)
                {
                    return true;
                }
                if (firstNumberToCompare  > myQuestionNumber[i])
                {
                    return true;
                }
                if (firstNumberToCompare < myQuestionNumber[i])
                {
                    return false;
                }
            }
            return false;
        }
    }
}
