/*
 * Loads a list of QuestionStorage entries from the named file.
 */
using System.Collections.Generic;
using LorreLor.DisconnectedSystem.Entities;

namespace LorreLor.Queries.Optimizations
{
    public interface IStaticQuestionPoolFileReader
    {
        List<QuestionStorage> LoadFromFile(string filename);
    }
}
