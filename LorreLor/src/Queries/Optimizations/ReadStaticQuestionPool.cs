using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using LorreLor.DisconnectedSystem.Entities;
using LorreLor.Helpers;

namespace LorreLor.Queries.Optimizations
{
    /// <summary>
    /// Completes the QuickFiller's questions with the static question pool, a file in the
    /// QuickFiller's data directory that holds the questions of every template: a pool question
    /// of a known template that the read questions lack is added to them; a deleted pool question
    /// belongs to no template (as in DataTableRowHelper).
    /// </summary>
    public class ReadStaticQuestionPool
    {
        public const string StaticQuestionPoolFileName = "StaticQuestionPool.bin";

        private readonly IStaticQuestionPoolFileReader _fileReader;

        public ReadStaticQuestionPool()
        {
            _fileReader = new StaticQuestionPoolFileReader();
        }

        public List<QuestionStorage> GetAllQuestions(Collection<QuestionStorage> relevantQuestions, Collection<Template> templates)
        {
            var allQuestions = relevantQuestions.ToList();
            var poolFile = Path.Combine(QuickFillerRegistryService.GetCurrentDbDirectory(), StaticQuestionPoolFileName);
            if (!File.Exists(poolFile))
                return allQuestions;

            var templateIds = templates.Select(template => template.TemplateId).ToList();
            foreach (var poolQuestion in _fileReader.LoadFromFile(poolFile).Where(question => !question.IsDeleted && templateIds.Contains(question.TemplateId)))
            {
                if (!allQuestions.Any(question => question.TemplateId == poolQuestion.TemplateId && question.QuestionNumber == poolQuestion.QuestionNumber))
                    allQuestions.Add(poolQuestion);
            }
            return allQuestions;
        }
    }
}
