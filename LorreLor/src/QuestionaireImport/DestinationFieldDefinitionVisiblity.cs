namespace LorreLor.QuestionaireImport
{
    /// <summary>
    /// Whether an imported column is shown, and under which condition.
    /// </summary>
    public enum DestinationFieldDefinitionVisiblity
    {
        /// <summary>
        /// do not display the column
        /// </summary>
        Invisible,
        /// <summary>
        /// Only use if column was created by user
        /// </summary>
        Visible,
        /// <summary>
        /// Used for standard columns
        /// </summary>
        AlwaysVisible
    }
}
