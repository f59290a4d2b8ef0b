/*
 * Finds, extracts and replaces lines using case-insensitive regular-expression filters, and splits
 * text into space-separated tokens that keep double-quoted sections together. Every filter goes
 * through the FilterText property, which compiles a new Regex only when the pattern changes and
 * leaves RegExp null for an invalid pattern. That cached Regex is the state shared by ParseLines
 * and MatchFilter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace VxSnmpConfiguration
{
    public class Parser
    {
        Regex _regExp = null;
        string _filterText = null;

        public Parser() { }

        /// <summary>
        /// When the regex matches anywhere in the line, the line is split on every match and the
        /// last non-empty piece is kept. For example, pattern ^community\s+ splits "community
        /// public" into "" and "public", giving "public". Captured groups are also returned by
        /// Split and can become the result.
        /// </summary>
        public string ParseLine(Regex regex, string line)
        {
            string value = string.Empty;

            if (null == regex)
            {
                return string.Empty;
            }

            try
            {
                if (regex.Match(line).Success)
                {
                    string[] tokens = regex.Split(line);
                    foreach (var token in tokens)
                    {
                        if (!string.IsNullOrEmpty(token))
                            value = token;
                    }
                }
            }
            catch (Exception) { }

            return value;
        }

        /// <summary>
        /// Sets FilterText so the shared Regex fits the filter, then applies ParseLine to each
        /// line, stopping at the first non-empty value when firstMatchOnly is set. Quote removal
        /// turns each double quote into a space before trimming, so a quote inside a value leaves a
        /// space.
        /// </summary>
        public List<string> ParseLines(string[] lines, string filter, bool removeQuotes = true, bool firstMatchOnly = true)
        {
            FilterText = filter;
            Regex regex = RegExp;
            List<string> resultList = new List<string>();

            if (null == regex)
            {
                return resultList;
            }

            try
            {
                for (int i = 0; i < lines.Length; i++)
                {
                    string parsed = ParseLine(regex, lines[i]);
                    if (!string.IsNullOrEmpty(parsed))
                    {
                        if (removeQuotes)
                        {
                            resultList.Add(parsed.Replace('"', ' ').Trim());
                        }
                        else
                        {
                            resultList.Add(parsed.Trim());
                        }
                        if (firstMatchOnly) break;
                    }
                }
            }
            catch (Exception) { }

            return resultList;
        }

        /// <summary>
        /// Splits on spaces that have an even number of double quotes on both sides, then trims
        /// each piece. For example, a "b c" d gives a, b c and d. Each space is its own split
        /// point, so two spaces in a row leave an empty token.
        /// </summary>
        public List<string> Tokenize(string item)
        {
            List<string> parsed = new List<string>();

            if (String.IsNullOrEmpty(item))
            {
                return parsed;
            }

            //NOTE - the regex.Split function returns quotes in its results.  There was no obvious way
            //to combine them in the regex expression anyway.  So we just replace them.

            parsed = Regex.Split(item.Trim(), "(?<=^[^\"]*(?:\"[^\"]*\"[^\"]*)*) (?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)").ToList();

            for (int i = 0; i < parsed.Count; i++)
            {
                parsed[i] = parsed[i].Replace('"', ' ').Trim();
            }

            return parsed;
        }

        /// <summary>
        /// Returns the first matching line, or the last one when firstMatch is false. An empty
        /// string means no match.
        /// </summary>
        public string FindLine(string[] lines, string filter, bool firstMatch = true)
        {
            var result = string.Empty;

            for (int i = 0; i < lines.Length; i++)
            {
                if (MatchFilter(filter, lines[i]))
                {
                    result = lines[i];
                    if (firstMatch)
                    {
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Same scan as FindLine but returns the index, or -1 when nothing matches.
        /// </summary>
        public int FindLineIndex(string[] lines, string filter, bool firstMatch = true)
        {
            var index = -1;

            for (int i = 0; i < lines.Length; i++)
            {
                if (MatchFilter(filter, lines[i]))
                {
                    index = i;
                    if(firstMatch)
                    {
                        break;
                    }
                }
            }

            return index;
        }

        public int FindLineIndex(List<string> lines, string filter, bool firstMatch = true)
        {
            var index = -1;

            for (int i = 0; i < lines.Count; i++)
            {
                if (MatchFilter(filter, lines[i]))
                {
                    index = i;
                    if (firstMatch)
                    {
                        break;
                    }
                }
            }

            return index;
        }

        /// <summary>
        /// Overwrites matching entries of the caller's array in place and returns whether any line
        /// was replaced.
        /// </summary>
        public bool ReplaceLine(string[] lines, string filter, string replacement, bool firstMatchOnly = true)
        {
            bool replaced = false;

            for (int i = 0; i < lines.Length; i++)
            {
                if (MatchFilter(filter, lines[i]))
                {
                    lines[i] = replacement;
                    replaced = true;
                    if (firstMatchOnly)
                    {
                        break;
                    }
                }
            }

            return replaced;
        }

        /// <summary>
        /// An invalid pattern leaves RegExp null and gives false. A null item makes Match throw,
        /// which is logged and also gives false.
        /// </summary>
        public bool MatchFilter(string filter, string item)
        {
            try
            {
                FilterText = filter;

                Regex regex = RegExp;
                if (null == regex)
                {
                    return false;
                }

                Match match = regex.Match(item);

                if (null == match)
                {
                    return false;
                }

                return match.Success;
            }
            catch (Exception e)
            {
                Logger.Log("MatchFilter Exception:", e);
            }
            return false;
        }

        /// <summary>
        /// Finds the first item equal to token (ordinal comparison) at index startIndex or later,
        /// else -1. For example, tokens a, b, a with token a and startIndex 1 give 2.
        /// </summary>
        public int MatchToken(List<string> tokens, string token, int startIndex = 0)
        {
            int matchIndex = 0;
            bool found = false;

            foreach (string item in tokens)
            {
                if ((item == token) && (startIndex <= matchIndex))
                {
                    found = true;
                    break;
                }
                matchIndex++;
            }

            if (!found)
            {
                return -1;
            }

            return matchIndex;
        }

        Regex RegExp
        {
            get
            {
                return _regExp;
            }
            set
            {
                _regExp = value;
            }
        }

        string FilterText
        {
            get
            {
                return _filterText;
            }
            set
            {
                // Skipping an unchanged pattern avoids recompiling in the per-line loops. A
                // repeated invalid or null pattern returns here and keeps RegExp null.
                if (_filterText == value)
                {
                    return;
                }

                _filterText = value;   

                try
                {
                    RegExp = new Regex(_filterText, RegexOptions.IgnoreCase);
                }
                catch (Exception e)
                {
                    Logger.Log("FilterText Exception:", e);
                    RegExp = null;
                }
            }
        }
    }
}
