/*
 * Keeps one process-wide cache of questions grouped by template id. Init reads the question view
 * once, fills a fresh dictionary, sets each question's display text, chapter and chapter flag, and
 * then swaps the dictionary in under a lock. Execute only looks up TemplateId in that cache, so
 * Init must run before the first query and again whenever the data should be reloaded. In quick
 * filler mode, the rows are first expanded through ReadStaticQuestionPool against all templates
 * before grouping.
 */
namespace LorreLor.Queries
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data;   
    using DisconnectedSystem.Entities;
    using Helpers;
    using Optimizations;

    public class FindQuestionsByTemplateIdQuery : QueryBase<Collection<QuestionStorage>>
    {
        /// <summary>
        /// Becomes true only at the end of Init; while it is false, Execute throws
        /// NotSupportedException.
        /// </summary>
        private static bool _init = false;
        private static Dictionary<int, Collection<QuestionStorage>> _questionDictionary;
        private static readonly object LockObject = new object();
        private static readonly QuestionRelatedTools QuestionNumberExtractor = new QuestionRelatedTools();
        
        public int TemplateId { get; set; }

        /// <summary>
        /// Builds the whole new dictionary before taking the lock, so Execute keeps serving the
        /// previous cache while reading and mapping are in progress.
        /// </summary>
        public static void Init(bool quickFillerMode)
        {
            var newQuestionDictionary = new Dictionary<int, Collection<QuestionStorage>>();
            DataTable readQuestions = Datasource.read(
                    "FindQuestionsByTemplateIdQuery",
                    "vw_questions",
                    "template_id,pos1,pos2,pos3",
                    "");            

            // The questions for the Quick filler have to be read differently
            if (quickFillerMode)
            {
                var allRelevantQuestions = new Collection<QuestionStorage>();

                foreach (DataRow row in readQuestions.Rows)
                {
                    var newQuestionStorage = Mappers.ReportMapper.MapRowToQuestionStorage(row);
                    allRelevantQuestions.Add(newQuestionStorage);
                }

                var allTemplates = new FindAllTemplatesQuery().Execute();
                var reader = new ReadStaticQuestionPool();
                // Grouping follows the TemplateId of each storage that GetAllQuestions returns,
                // not the template_id column of the rows read.
                var allTotalQuestions = reader.GetAllQuestions(allRelevantQuestions, allTemplates);
                foreach (QuestionStorage storage in allTotalQuestions)
                {
                    int templateId = storage.TemplateId;
                    if (!newQuestionDictionary.ContainsKey(templateId))
                    {
                        newQuestionDictionary.Add(templateId, new Collection<QuestionStorage>());
                    }
                    CalculateDisplayValuesForThisQuestion(storage);
                    newQuestionDictionary[templateId].Add(storage);
                }
            }
            else
            {
                // Each row's template_id decides its group, and within a group questions keep the
                // order in which the rows were read.
                foreach (DataRow row in readQuestions.Rows)
                {
                    var templateId = ConvertHelper.ConvertToInteger(row["template_id"]);
                    if (!newQuestionDictionary.ContainsKey(templateId))
                    {
                        newQuestionDictionary.Add(templateId, new Collection<QuestionStorage>());
                    }
                    var newQuestionStorage = Mappers.ReportMapper.MapRowToQuestionStorage(row);
                    CalculateDisplayValuesForThisQuestion(newQuestionStorage);
                    newQuestionDictionary[templateId].Add(newQuestionStorage);
                }
            }

            // Only the reference swap is locked. Execute takes the same lock, so it sees either
            // the complete old dictionary or the complete new one.
            lock (LockObject)
            {
                _questionDictionary = newQuestionDictionary;
            }                

            _init = true;
        }

        private static void CalculateDisplayValuesForThisQuestion(QuestionStorage newQuestion)
        {
            // Example: number "3.1" with text "Is the log kept?" gives DisplayText "3.1 - Is the
            // log kept?", Chapter "3" and IsChapter false; number "3.0" would give IsChapter true.
            newQuestion.DisplayText = newQuestion.QuestionNumber + " - " + newQuestion.QuestionText;
            newQuestion.Chapter = QuestionNumberExtractor.ExtractChapter(newQuestion.QuestionNumber);
            newQuestion.IsChapter = QuestionNumberExtractor.IsQuestionAChapterQuestion(newQuestion.QuestionNumber);
        }        

        public override Collection<QuestionStorage> Execute()
        {
            if (!_init)
            {
                throw new NotSupportedException("You cannot execute this query when init was not called before.");
            }

            lock (LockObject)
            {
                // An unknown template id yields a new empty collection. A known id returns the
                // cached collection itself, so items a caller adds or removes appear in later
                // results for that template until the next Init.
                return _questionDictionary.ContainsKey(TemplateId) ? _questionDictionary[TemplateId] : new Collection<QuestionStorage>();
            }
        }
    }
}
