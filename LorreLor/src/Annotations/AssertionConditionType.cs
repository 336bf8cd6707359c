namespace LorreLor.Annotations
{
    /// <summary>
    /// Indicates the condition parameter of the assertion method. The method itself should be
    /// marked by one of the <see cref="AssertionMethodAttribute"/> attributes. The mandatory condition 
    /// parameter must be marked by one of the <see cref="AssertionConditionType"/> values.
    /// </summary>
    /// <example>
    /// <code>
    /// [AssertionMethod]
    /// [AssertionCondition(AssertionConditionType.IS_TRUE)]
    /// public static void AssertTrue(bool condition, string message) // method silently continues execution execution if condition is true
    /// </code>
    /// </example>
    public enum AssertionConditionType
    {
        /// <summary>
        /// Indicates that the marked parameter should be evaluated to true
        /// </summary>
        IS_TRUE,
        /// <summary>
        /// Indicates that the marked parameter should be evaluated to false
        /// </summary>
        IS_FALSE,
        /// <summary>
        /// Indicates that the marked parameter should be evaluated to null value
        /// </summary>
        IS_NULL,
        /// <summary>
        /// Indicates that the marked parameter should be evaluated to not null value
        /// </summary>
        IS_NOT_NULL,
    }
}
