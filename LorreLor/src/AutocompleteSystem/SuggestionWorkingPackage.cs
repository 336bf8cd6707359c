/*
 * Wraps one suggestion request. The constructor captures the user input, the creation time and a
 * new Guid. Execute runs the given suggestion method on that input and stores the result.
 * GetReturnValus may only be called after Execute; before that it throws ArgumentException.
 */
using System;

namespace LorreLor.AutocompleteSystem
{
    public class SuggestionWorkingPackage<T, T1>
    {
        public Guid UniqueId { get { return _uniqueId; } }
        public DateTime TimeStamp { get { return _timeStamp; } }
        public bool IsExecuted { get { return _executed; } }
        public T1 UserInput { get { return _userInput; } }

        private readonly T1 _userInput;
        private readonly ISuggestionMethod<T,T1> _suggestionMethod;
        private T _returnValues;
        private bool _executed = false;
        private readonly DateTime _timeStamp;
        private readonly Guid _uniqueId;

        public SuggestionWorkingPackage(T1 userInput, ISuggestionMethod<T,T1> suggestionMethod)
        {
            _userInput = userInput;
            _suggestionMethod = suggestionMethod;
            _timeStamp = DateTime.Now;
            _uniqueId = Guid.NewGuid();
        }

        public void Execute()
        {
            // Calling Execute again reruns the method and overwrites the stored result.
            _returnValues = _suggestionMethod.GetSuggestions(_userInput);
            _executed = true;
        }

        public T GetReturnValus()
        {
            if (!_executed)
            {
                throw new ArgumentException("Execute must be called before");
            }
            return _returnValues;
        }
    }
}
