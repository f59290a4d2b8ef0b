/*
 * Pins down how Parser treats a four-line sample of snmpd.conf text. The tests cover taking values
 * after a regular-expression prefix, splitting a line into tokens, finding and replacing lines,
 * locating a token, and handling malformed patterns. The sample holds sysContact twice, at indexes
 * 1 and 3, so each first-match-or-all option gives a different result.
 */
using System.Collections.Generic;
using Xunit;

namespace VxSnmpConfiguration.Tests
{
    public class ParserTests
    {
        readonly Parser _parser = new Parser();
        readonly string[] _lines =
        {
            "# snmpd.conf",
            "sysContact \"Jane Doe\"",
            "rocommunity \"public net\" default",
            "sysContact admin"
        };

        [Fact]
        public void ParseLinesRemovesQuotesUnlessAskedAndStopsAtFirstMatchUnlessAsked()
        {
            Assert.Equal(new List<string> { "Jane Doe" }, _parser.ParseLines(_lines, "^sysContact\\s+"));
            Assert.Equal(new List<string> { "\"Jane Doe\"" }, _parser.ParseLines(_lines, "^sysContact\\s+", removeQuotes: false));
            Assert.Equal(new List<string> { "Jane Doe", "admin" }, _parser.ParseLines(_lines, "^sysContact\\s+", firstMatchOnly: false));
        }

        [Fact]
        public void TokenizeKeepsAQuotedValueWithASpaceAsOneToken()
        {
            Assert.Equal(new List<string> { "rocommunity", "public net", "default" }, _parser.Tokenize(_lines[2]));
        }

        [Fact]
        public void FindAndReplaceTakeTheFirstMatchOrAll()
        {
            Assert.Equal("sysContact \"Jane Doe\"", _parser.FindLine(_lines, "^sysContact"));
            Assert.Equal("sysContact admin", _parser.FindLine(_lines, "^sysContact", false));
            Assert.Equal(1, _parser.FindLineIndex(_lines, "^sysContact"));
            // With firstMatchOnly false the last match is reported, index 3, and the List overload
            // gives the same answer as the array one.
            Assert.Equal(3, _parser.FindLineIndex(new List<string>(_lines), "^sysContact", false));

            // ReplaceLine edits the array it is given in place, as the reads of lines[1] and
            // lines[3] show. The clone leaves _lines as declared.
            string[] lines = (string[])_lines.Clone();
            Assert.True(_parser.ReplaceLine(lines, "^sysContact", "sysContact first"));
            Assert.Equal(new[] { "sysContact first", "sysContact admin" }, new[] { lines[1], lines[3] });
            Assert.True(_parser.ReplaceLine(lines, "^sysContact", "sysContact all", false));
            Assert.Equal(new[] { "sysContact all", "sysContact all" }, new[] { lines[1], lines[3] });
        }

        [Fact]
        public void MatchTokenHonoursStartIndexAndGivesMinusOneWhenAbsent()
        {
            var tokens = new List<string> { "a", "b", "a" };
            Assert.Equal(2, _parser.MatchToken(tokens, "a", 1));
            Assert.Equal(-1, _parser.MatchToken(tokens, "c"));
        }

        [Fact]
        public void AnInvalidRegularExpressionMatchesNothing()
        {
            // This first assert shows the pattern is found when it is valid, so the false and
            // empty results below come from the unbalanced ( and [ rather than from a lack of
            // matches.
            Assert.Equal(1, _parser.FindLineIndex(_lines, "sysContact"));
            Assert.False(_parser.MatchFilter("(sysContact", "sysContact admin"));
            Assert.Empty(_parser.ParseLines(_lines, "[sysContact"));
        }
    }
}
