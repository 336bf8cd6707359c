/*
 * Computes the edit distance between two strings, the fewest single-character inserts, deletes or
 * substitutions, using a full dynamic programming table.
 */
using System;

namespace LorreLor.DuplicateCheck
{
    public static class LevenshteinDistance
    {
        public static int Calculate(string source1, string source2)
        {
            var source1Length = source1.Length;
            var source2Length = source2.Length;
            // The table is allocated before the empty checks, and a null argument throws on
            // Length.
            var distance = new int[source1Length + 1, source2Length + 1];

            // Step 1
            if (source1Length == 0)
                return source2Length;

            if (source2Length == 0)
                return source1Length;

            // Step 2
            for (var i = 0; i <= source1Length; distance[i, 0] = i++) { }
            // Row 0 and column 0 hold the cost of building a prefix from nothing, which is simply
            // its length.
            for (var j = 0; j <= source2Length; distance[0, j] = j++) { }

            for (var i = 1; i <= source1Length; i++)
            {
                for (var j = 1; j <= source2Length; j++)
                {
                    // Step 3
                    var cost = (source2[j - 1] == source1[i - 1]) ? 0 : 1;

                    // Step 4
                    distance[i, j] = Math.Min(Math.Min(distance[i - 1, j] + 1, distance[i, j - 1] + 1), distance[i - 1, j - 1] + cost);
                }
            }

            // The bottom-right cell is the answer, for example "kitten" and "sitting" give 3 and
            // equal strings give 0.
            return distance[source1Length, source2Length];
        }

    }
}
