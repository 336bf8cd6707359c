/*
 * Implements IStaticQuestionPoolFileReader by reading a list of QuestionStorage from the named
 * file through SerializationHelper.BinaryDeserialize.
 */
using System.Collections.Generic;
using LorreLor.DisconnectedSystem.Entities;
using LorreLor.DisconnectedSystem.Helper;

namespace LorreLor.Queries.Optimizations
{
    public class StaticQuestionPoolFileReader : IStaticQuestionPoolFileReader
    {
        public List<QuestionStorage> LoadFromFile(string filename)
        {
            return StaticQuestionPoolFileReader.LoadStaticQuestionPoolFromFile(filename);
        }

        private static List<QuestionStorage> LoadStaticQuestionPoolFromFile(string filename)
        {
            // A fresh empty list is handed over together with the filename, and whatever comes
            // back is returned unchanged.
            return SerializationHelper.BinaryDeserialize(new List<QuestionStorage>(), filename);
        }
    }
}
