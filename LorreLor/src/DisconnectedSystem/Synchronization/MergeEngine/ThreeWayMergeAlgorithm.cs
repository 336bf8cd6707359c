/*
 * Classifies the three values of a single property into a MergeResult without choosing a value
 * itself; the values are client A, server B and base C. PerformThreeWayMerge takes the runtime
 * type from the first non-null argument and dispatches to a typed InternalThreeWayMerge overload
 * for string, int, bool, DateTime, double or Collection<int>. Most overloads first pass the values
 * through SpecialCaseNullMerge, which settles every case where A or B is null, and only then
 * compare what remains. If A and B are equal there is no conflict. If exactly one side differs
 * from C, that side is named as the changed one, and anything else is reported as a conflict.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace LorreLor.DisconnectedSystem.Synchronization.MergeEngine
{
    public class ThreeWayMergeAlgorithm
    {
        #region Functions

        public MergeResult PerformThreeWayMerge<T>(T value1, T value2, T value3)
        {
            // Arguments are A, B and C in that order, and the type of A wins when A is present. A
            // B or C of a different type therefore becomes null through the as casts below.
            Type typeForMerge = GetTypeForThisMergeSession(value1, value2, value3);

            if (typeForMerge == typeof(string))
            {
                return InternalThreeWayMerge(value1 as string, value2 as string, value3 as string);
            }
            if (typeForMerge == typeof(int))
            {
                return InternalThreeWayMerge(value1 as int?, value2 as int?, value3 as int?);
            }
            // The check is on the exact runtime type, so a subclass of Collection<int> falls
            // through to ContinueProcessing.
            if (typeForMerge == typeof(Collection<int>))
            {
                return InternalThreeWayMerge(value1 as Collection<int>, value2 as Collection<int>, value3 as Collection<int>);
            }
            if (typeForMerge == typeof(bool))
            {
                return InternalThreeWayMerge(value1 as bool?, value2 as bool?, value3 as bool?);
            }
            if (typeForMerge == typeof(DateTime))
            {
                return InternalThreeWayMerge(value1 as DateTime?, value2 as DateTime?, value3 as DateTime?);
            }
            if (typeForMerge == typeof(double))
            {
                return InternalThreeWayMerge(value1 as double?, value2 as double?, value3 as double?);
            }

            // Reached only when all three values are null.
            if (typeForMerge == null)
            {
                return MergeResult.NoConflictNoChanges;
            }

            // Any other type, for example long, decimal or an enum, gets ContinueProcessing.
            return MergeResult.ContinueProcessing;
        }

        #region InternalMerge

        /// <summary>
        /// Returns the type of the first non-null value in argument order, or null if all three are
        /// null.
        /// </summary>
        private Type GetTypeForThisMergeSession(object value1, object value2, object value3)
        {
            if (value1 != null)
            {
                return value1.GetType();
            }
            if (value2 != null)
            {
                return value2.GetType();
            }
            if (value3 != null)
            {
                return value3.GetType();
            }
            return null;
        }

        public MergeResult InternalThreeWayMerge(string a, string b, string c,
                                                 MergeOption mergeOption = MergeOption.TreatWhiteSpaceEmptyAndNullAsSame)
        {
            // With this default option, null, empty and whitespace-only strings all become empty,
            // so no null reaches the trimming below. Any other option sends nulls through
            // SpecialCaseNullMerge instead.
            if (mergeOption == MergeOption.TreatWhiteSpaceEmptyAndNullAsSame)
            {
                if (string.IsNullOrWhiteSpace(a))
                {
                    a = string.Empty;
                }
                if (string.IsNullOrWhiteSpace(b))
                {
                    b = string.Empty;
                }
                if (string.IsNullOrWhiteSpace(c))
                {
                    c = string.Empty;
                }
            }
            else
            {
                MergeResult nullHandleResult = SpecialCaseNullMerge(a, b, c);

                if (nullHandleResult != MergeResult.ContinueProcessing)
                {
                    return nullHandleResult;
                }
            }

            // Comparison uses the trimmed text with ordinal, case-sensitive Equals, so " x " and
            // "x" count as equal but "X" and "x" do not.
            a = a.Trim();
            b = b.Trim();
            c = c.Trim();

            if (a.Equals(b) && a.Equals(c))
            {
                return MergeResult.NoConflictNoChanges;
            }
            // The order of the checks matters, because A==B is tested before A==C. Example: A="x",
            // B="x", C="y" gives NoConflictAandBhasChangedAndAreSame, while A="x", B="z", C="x"
            // gives NoConflictBhasChanged.
            if (a.Equals(b) && !a.Equals(c))
            {
                return MergeResult.NoConflictAandBhasChangedAndAreSame;
            }
            if (a.Equals(c))
            {
                return MergeResult.NoConflictBhasChanged;
            }
            if (b.Equals(c))
            {
                return MergeResult.NoConflictAhasChanged;
            }
            return MergeResult.ConflictAndBhasChanged;
        }

        /// <summary>
        /// Returns a final result whenever A or B is null. It returns ContinueProcessing when no
        /// value is null or only C is null, so callers can rely on A and B being non-null
        /// afterwards. Examples: A null, B=5, C=5 gives NoConflictAhasChanged; A=5, B null, C=7
        /// gives ConflictAndBhasChanged. Equals compares values for the nullable overloads, but for
        /// Collection&lt;int&gt; it is reference equality.
        /// </summary>
        private MergeResult SpecialCaseNullMerge(object a, object b, object c)
        {
            if (a == null && b == null && c == null)
            {
                return MergeResult.NoConflictNoChanges;
            }
            if (a == null && b == null)
            {
                return MergeResult.NoConflictAandBhasChangedAndAreSame;
            }
            if (a == null && c == null)
            {
                return MergeResult.NoConflictBhasChanged;
            }
            if (b == null && c == null)
            {
                return MergeResult.NoConflictAhasChanged;
            }

            if (a == null)
            {
                if (b.Equals(c))
                {
                    return MergeResult.NoConflictAhasChanged;
                }
                else
                {
                    return MergeResult.ConflictAndBhasChanged;
                }
            }

            if (b == null)
            {
                if (a.Equals(c))
                {
                    return MergeResult.NoConflictBhasChanged;
                }
                else
                {
                    return MergeResult.ConflictAndBhasChanged;
                }
            }

            return MergeResult.ContinueProcessing;
        }

        public MergeResult InternalThreeWayMerge(bool? a, bool? b, bool? c)
        {
            MergeResult nullHandleResult = SpecialCaseNullMerge(a, b, c);

            if (nullHandleResult != MergeResult.ContinueProcessing)
            {
                return nullHandleResult;
            }

            // Nullable comparisons are lifted. So when only C is null, A==B yields
            // NoConflictAandBhasChangedAndAreSame and A!=B falls through to a conflict.
            if (a == b && b == c)
            {
                return MergeResult.NoConflictNoChanges;
            }
            if (a == b && a != c)
            {
                return MergeResult.NoConflictAandBhasChangedAndAreSame;
            }
            if (a != b && b == c)
            {
                return MergeResult.NoConflictAhasChanged;
            }
            if (a != b && a == c)
            {
                return MergeResult.NoConflictBhasChanged;
            }
            return MergeResult.ConflictAndBhasChanged;
        }

        public MergeResult InternalThreeWayMerge(DateTime? a, DateTime? b, DateTime? c)
        {
            MergeResult nullHandleResult = SpecialCaseNullMerge(a, b, c);

            if (nullHandleResult != MergeResult.ContinueProcessing)
            {
                return nullHandleResult;
            }

            // These casts cannot fail, because SpecialCaseNullMerge has already returned for a
            // null A or B.
            var dateTimeA = (DateTime)a;
            var dateTimeB = (DateTime)b;

            // Unlike the int, bool and collection overloads, a null base with equal A and B counts
            // as no change.
            if (c == null)
            {
                if (DateTime.Compare(dateTimeA, dateTimeB) == 0)
                {
                    return MergeResult.NoConflictNoChanges;
                }
                return MergeResult.ConflictAndBhasChanged;
            }

            var dateTimeC = (DateTime)c;

            // DateTime.Compare compares ticks only, so two values that differ only in DateTimeKind
            // count as equal.
            if (DateTime.Compare(dateTimeA, dateTimeB) == 0 && DateTime.Compare(dateTimeA, dateTimeC) == 0)
            {
                return MergeResult.NoConflictNoChanges;
            }
            if (DateTime.Compare(dateTimeA, dateTimeB) == 0 && DateTime.Compare(dateTimeA, dateTimeC) != 0)
            {
                return MergeResult.NoConflictAandBhasChangedAndAreSame;
            }
            if (DateTime.Compare(dateTimeA, dateTimeB) != 0 && DateTime.Compare(dateTimeB, dateTimeC) == 0)
            {
                return MergeResult.NoConflictAhasChanged;
            }
            if (DateTime.Compare(dateTimeA, dateTimeB) != 0 && DateTime.Compare(dateTimeA, dateTimeC) == 0)
            {
                return MergeResult.NoConflictBhasChanged;
            }

            return MergeResult.ConflictAndBhasChanged;
        }

        public MergeResult InternalThreeWayMerge(int? a, int? b, int? c)
        {
            MergeResult nullHandleResult = SpecialCaseNullMerge(a, b, c);

            if (nullHandleResult != MergeResult.ContinueProcessing)
            {
                return nullHandleResult;
            }

            if (a == b && b == c)
            {
                return MergeResult.NoConflictNoChanges;
            }
            if (a == b && a != c)
            {
                return MergeResult.NoConflictAandBhasChangedAndAreSame;
            }
            if (a != b && b == c)
            {
                return MergeResult.NoConflictAhasChanged;
            }
            if (a != b && a == c)
            {
                return MergeResult.NoConflictBhasChanged;
            }

            return MergeResult.ConflictAndBhasChanged;
        }

        public MergeResult InternalThreeWayMerge(Collection<int> a, Collection<int> b, Collection<int> c)
        {
            MergeResult nullHandleResult = SpecialCaseNullMerge(a, b, c);

            if (nullHandleResult != MergeResult.ContinueProcessing)
            {
                return nullHandleResult;
            }

            // Collections are compared as sets through CollectionEqual, and the same decision
            // order as for int applies, including a null C.
            if (CollectionEqual(a, b) && CollectionEqual(b, c))
            {
                return MergeResult.NoConflictNoChanges;
            }
            if (CollectionEqual(a, b) && !CollectionEqual(a, c))
            {
                return MergeResult.NoConflictAandBhasChangedAndAreSame;
            }
            if (!CollectionEqual(a, b) && CollectionEqual(b, c))
            {
                return MergeResult.NoConflictAhasChanged;
            }
            if (!CollectionEqual(a, b) && CollectionEqual(a, c))
            {
                return MergeResult.NoConflictBhasChanged;
            }

            return MergeResult.ConflictAndBhasChanged;
        }

        /// <summary>
        /// Treats both collections as sets, ignoring order and duplicates. Example: {1,1,2} and
        /// {2,1} both have 2 distinct elements and their intersection has 2, so they are equal.
        /// {1,2} and {1,3} intersect in only 1 element, so they are not.
        /// </summary>
        private bool CollectionEqual(Collection<int> a, Collection<int> b)
        {
            if (a == null && b == null)
            {
                return true;
            }

            if (a == null || b == null)
            {
                return false;
            }

            int dictinctCountA = a.Distinct().Count();
            int dictinctCountB = b.Distinct().Count();

            if (dictinctCountA != dictinctCountB)
            {
                return false;
            }

            return a.Intersect(b).Count() == dictinctCountA;
        }

        public MergeResult InternalThreeWayMerge(double? a, double? b, double? c)
        {
            MergeResult nullHandleResult = SpecialCaseNullMerge(a, b, c);

            if (nullHandleResult != MergeResult.ContinueProcessing)
            {
                return nullHandleResult;
            }

            // These casts are safe for the same reason as in the DateTime overload; only C can
            // still be null.
            var doubleA = (double)a;
            var doubleB = (double)b;

            // Differences below this tiny threshold count as equal. For values of ordinary
            // magnitude, that means only identical numbers match.
            const double threshold = 0.00000000000000000000000000000000000000001;

            // As in the DateTime overload, a null base with equal A and B counts as no change.
            if (c == null)
            {
                if (Math.Abs(doubleA - doubleB) < threshold)
                {
                    return MergeResult.NoConflictNoChanges;
                }
                return MergeResult.ConflictAndBhasChanged;
            }

            var doubleC = (double)c;

            // B and C are compared exactly here but by threshold in the later checks. A difference
            // exactly equal to the threshold satisfies neither < nor > and ends as a conflict.
            if (Math.Abs(doubleA - doubleB) < threshold && object.Equals(doubleB, doubleC))
            {
                return MergeResult.NoConflictNoChanges;
            }
            if (Math.Abs(doubleA - doubleB) < threshold && Math.Abs(doubleA - doubleC) > threshold)
            {
                return MergeResult.NoConflictAandBhasChangedAndAreSame;
            }
            if (Math.Abs(doubleA - doubleB) > threshold && Math.Abs(doubleB - doubleC) < threshold)
            {
                return MergeResult.NoConflictAhasChanged;
            }
            if (Math.Abs(doubleA - doubleB) > threshold && Math.Abs(doubleA - doubleC) < threshold)
            {
                return MergeResult.NoConflictBhasChanged;
            }

            return MergeResult.ConflictAndBhasChanged;
        }
        #endregion
        #endregion
    }
}
