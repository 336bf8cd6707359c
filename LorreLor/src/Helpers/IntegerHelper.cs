/*
 * Tests whether an integer, plain or nullable, has a non-zero value. The int overload widens to
 * int?, so for it only 0 gives false.
 */
namespace LorreLor.Helpers
{
    public static class IntegerHelper
    {
        public static bool IsNotNullOrZero(this int number)
        {
            return IsNotNullOrZero((int?) number);
        }

        public static bool IsNotNullOrZero(this int? number)
        {
            return number != null && number != 0;
        }
    }
}
