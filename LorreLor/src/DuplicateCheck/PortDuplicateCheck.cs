/*
 * Proposes a known port name for each distinct port text used in reports and estimates how
 * reliable each proposal is. Start ranks candidates from FindAllPortsQuery by Levenshtein distance
 * to the whole text. When the query returns nothing, it strips country names and filler words,
 * matches the remaining words one by one and combines their distances into an accuracy.
 * GetSelection builds the list of choices offered to the user.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using LorreLor.Queries;

namespace LorreLor.DuplicateCheck
{
    /// <summary>
    /// One choice in a selection list, with its display Text and submitted Value.
    /// </summary>
    public class SelectionValue
    {
        public string Text { get; set; }
        public string Value { get; set; }
    }


    public class PortDuplicateCheck
    {
        public IEnumerable<SelectionValue> GetSelection()
        {
            var ports = new FindAllPortsQuery().Execute();
            // "at sea" is appended as an extra choice; it carries a PortName only.
            ports.Add(new InspectionPort { PortName = "at sea" });

            var selection = new Collection<SelectionValue>();

            foreach (var port in ports)
            {
                if (string.IsNullOrWhiteSpace(port.PortName)) continue;
                selection.Add(new SelectionValue { Text = port.PortName, Value = port.PortName });
            }

            // Inserted after filtering at index 0, so it is always first and its Value stays null.
            selection.Insert(0, new SelectionValue { Text = "Do not change" });

            return selection;
        }

        public IEnumerable<EntryMatch> Start(Action performanceIndicator)
        {
            // Every new EntryMatch starts with a null DestinationValue, so the filter below keeps
            // every used port.
            var usedPortMatches = GetUsedPorts().Select(proj => new EntryMatch { OriginalValue = proj });

            var portEntries = new FindAllPortsQuery().Execute();
            portEntries.Add(new InspectionPort{PortName = "at sea"});
            // get all names
            var allCountries = portEntries.Select(proj => proj?.CountryName?.ToLower()).Distinct().ToList();
           
            // ToList materializes the matches so the objects edited in the loop are the ones
            // returned; enumerating the lazy Select again would create fresh empty ones.
            var missingMatches = usedPortMatches.Where(find => string.IsNullOrWhiteSpace(find.DestinationValue)).ToList();

            foreach (var entry in missingMatches)
            {
                var searchWord = entry.OriginalValue.ToLower().Trim();
                var possiblePorts = new FindAllPortsQuery { ExactMatch = false, UserSearchText = searchWord }.Execute();

                CalculateSimilarity(possiblePorts, searchWord);

                if (possiblePorts.Any())
                {
                    // Lowest Similarity means the smallest edit distance, so the closest name
                    // wins.
                    var bestMatch = possiblePorts.OrderBy(order => order.Similarity).First();

                    // Integer accuracy from the distance: 0 gives 100, 1 gives 50 and 4 gives 20.
                    entry.Accuracy = 100 / (1 + bestMatch.Similarity);
                    entry.DestinationValue = bestMatch.PortName;
                    entry.UseUnPort = true;
                }
                else if (entry.OriginalValue.ToLower().Trim().Contains("at sea"))
                {
                    entry.DestinationValue = entry.OriginalValue;
                    entry.Accuracy = 0;
                    entry.UseUnPort = false;
                }
                else
                {
                    // OriginalValue is already lowercased by GetUsedPorts, so replacing the
                    // lowercased country names matches them.
                    var searchText = entry.OriginalValue;
                    foreach (var country in allCountries)
                    {
                        if (country == null) continue;
                        searchText = searchText.Replace(country, "");
                    }

                    var splits = RemoveFillWords(CreateSplits(searchText), allCountries);
                    var possibleMatches = new Collection<InspectionPort>();

                    foreach (var split in splits)
                    {
                        var possiblePortsForSplit = new FindAllPortsQuery { ExactMatch = false, UserSearchText = split }.Execute();

                        // calculate similarity for each port

                        CalculateSimilarity(possiblePortsForSplit, split);
                        var bestMatch = possiblePortsForSplit.OrderBy(order => order.Similarity).FirstOrDefault();

                        if(bestMatch != null)

                            possibleMatches.Add(bestMatch);
                    }

                    if (possibleMatches.Any())
                    {
                        var ordered = possibleMatches.OrderBy(order => order.Similarity);
                        var firstMatch = ordered.First();
                        // The distance is measured between the whole original text and the best
                        // split match, not just the split.
                        var distance = LevenshteinDistance.Calculate(entry.OriginalValue.ToLower().Trim(), firstMatch.PortName.ToLower().Trim());
                        var otherSimilarity = ordered.Max(find => find.Similarity);
                        // Integer average of the whole-text distance and the worst split distance:
                        // 6 and 2 give 4, so accuracy is 100 / 5 = 20.
                        var result = (distance + otherSimilarity) / 2;

                        entry.Accuracy = 100 / (1 + result);

                        entry.DestinationValue = firstMatch.PortName;
                        entry.UseUnPort = true;
                    }
                    else
                    {
                        // Nothing matched, so the original text is kept with zero accuracy and no
                        // port from the list.
                        entry.DestinationValue = entry.OriginalValue;
                        entry.Accuracy = 0;
                        entry.UseUnPort = false;
                    }
                }

                // Called once for each processed entry, so callers can count progress against the
                // number of used ports.
                performanceIndicator();
            }

            return missingMatches;
        }

        /// <summary>
        /// Distinct lowercased and trimmed port texts from all reports, sorted, with reports that
        /// have no port skipped.
        /// </summary>
        public IOrderedEnumerable<string> GetUsedPorts()
        {
            return new FindAllReportsQuery().Execute().Where(find => find.InspectionPort != null).Select(find => find.InspectionPort.ToLower().Trim()).Distinct()
                .OrderBy(order => order);
        }

        /// <summary>
        /// Writes the edit distance into each port's Similarity, which the callers then sort by.
        /// </summary>
        private static void CalculateSimilarity(IEnumerable<InspectionPort> possiblePorts, string searchword)
        {
            foreach (var possiblePort in possiblePorts)
            {
                var portName = possiblePort.PortName.ToLower().Trim();
                var searchWord = searchword.ToLower().Trim();
                possiblePort.Similarity = LevenshteinDistance.Calculate(searchWord.ToLower(), portName.ToLower());
            }
        }

        /// <summary>
        /// Keeps only words longer than three characters that are neither whole numbers nor in the
        /// filler list; the length test already removes the short filler words.
        /// </summary>
        private IEnumerable<string> RemoveFillWords(IEnumerable<string> splits, IEnumerable<string> allCountries)
        {
            var result = new List<string>();


            foreach (var split in splits)
            {
                var small = split.ToLower().Trim();
                int nr;

                // remove "le", "la", "port", "at", "underway", "to"
                if (small != "le" && small != "la" && small != "port" && small != "at" &&
                    small != "underway" && small != "to" && small != "no" && small != "anchorage" &&
                    small != "anchor" && small != "bay" && small != "from" && small != "form" && small != "out" &&
                    small != "sea" && small != "see" && small.Length > 3 && !Int32.TryParse(small, out nr))
                {
                    result.Add(split);
                }
            }

            return result;
        }

        /// <summary>
        /// Splits on hyphen, comma, space, dot and slash, dropping empty pieces, so "le havre/port"
        /// gives "le", "havre" and "port".
        /// </summary>
        private IEnumerable<string> CreateSplits(string text)
        {
            return text.Split(new[] { '-', ',', ' ', '.', '/' }, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
