/*
 * Tests the text parsers: property files into dictionaries, comma lists into sets, enum names into
 * values, and CSV text into int matrices, with logged errors captured by CapturedLog.
 */
using System.Collections.Generic;
using PELNEZA;
using UnityEngine;
using Xunit;

public class ParserTests
{
    [Fact]
    public void ParsesPropertiesSetsEnumsAndCsvMatrices()
    {
        // Only two keys are expected: the "#" line and the line without "=" are dropped, the split
        // is at the first "=" with both sides trimmed, "\r" is stripped, and the later "level"
        // replaces the earlier one.
        Dictionary<string, string> props = Parser.ParsePropertyFileFormat("# comment=1\nkey = a=b\r\nno pair\nlevel=1\nlevel=2");
        Assert.Equal(2, props.Count);
        Assert.Equal("a=b", props["key"]);
        Assert.Equal("2", props["level"]);

        // Items are not trimmed, so " b" keeps its leading space.
        Assert.Equal(new HashSet<string> { "a", " b" }, Parser.ParseSet("a, b"));

        Assert.True(Parser.EnumParse("Warning", out LogType type));
        Assert.Equal(LogType.Warning, type);
        // Matching is case-sensitive, and a failed parse leaves the out value at the enum's
        // default.
        Assert.False(Parser.EnumParse("warning", out type));
        Assert.Equal(default(LogType), type);

        using (CapturedLog log = new CapturedLog())
        {
            // Non-numeric cells become 0. Only the first bad cell ("x") is expected in the log,
            // not "y".
            int[,] matrix = Parser.ParseCSVMatrix("1,2\n3,x\n4,y");
            Assert.Equal(new[,] { { 1, 2 }, { 3, 0 }, { 4, 0 } }, matrix);
            Assert.Equal(new[] { "Error: Failed to parse value in csv file; x is not a number" }, log.Lines.ToArray());
        }

        using (CapturedLog log = new CapturedLog())
        {
            // With the flag set, an empty cell reads as 0 and logs nothing; the empty log asserted
            // below covers both calls.
            Assert.Equal(new[,] { { 1, 0, 2 } }, Parser.ParseCSVMatrix("1,,2", true));
            // A longer later row keeps the first row's width.
            Assert.Equal(new[,] { { 1, 2 }, { 3, 4 } }, Parser.ParseCSVMatrix("1,2\n3,4,"));
            Assert.Empty(log.Lines);
        }
    }
}
