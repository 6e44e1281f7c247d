/*
 * Builds user databases from the schema, fills them with instructions and their texts, and runs
 * BetranConverter.Convert on them. It then checks the returned id-to-path dictionary and the XML
 * written for each instruction. The texts and free texts are tied to an instruction only by string
 * ids, so the ids passed to AddInstruction, AddText and the free-text insert must match.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using WINGIS2015BetranToWINGIS30;
using Xunit;

namespace WINGIS2015ToWINGIS30.Tests
{
    /// <summary>
    /// Converts user databases made from the schema through BetranConverter.Convert.
    /// </summary>
    public class BetranConverterTests
    {
        /// <summary>
        /// The free text's newid, and also the phrase id of the S-block text, so that text is
        /// looked up in UserBetranFreiTexte.
        /// </summary>
        private const string FreeTextId = "0123456789abcdef0123456789abcdef0123";

        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own temporary directory
        /// and databases.
        /// </summary>
        private readonly string _directory = Directory.CreateTempSubdirectory().FullName;

        [Fact]
        public void Convert_WritesOneFileWithPictogramsAndTextBlocksPerInstruction()
        {
            var database = TestDatabase.Create(_directory, "user.db");
            // The GHS values "0", " " and null are in this list, but only GHS01, GHS05 and GHS07
            // are expected, so those three values must add no pictogram. The value 529 sets three
            // bits (1, 16 and 512), and three Piktogramme2 names are expected.
            AddInstruction(database, "b1", "Saegen", 529, "Kreissaege", "1", "0", " ", "5", null, "7");
            AddInstruction(database, "b2", "Bohren", 0, "");
            // b3 has the same title as b1, so the file names must differ.
            AddInstruction(database, "b3", "Saegen", 0, "");
            TestDatabase.Insert(database, "UserBetranFreiTexte", ("newid", FreeTextId), ("Text", "Eigener Text"));
            // The two G-block texts are added out of order: sort 4 comes before sort 2 here, but
            // the expected BG block lists the sort 2 text first.
            AddText(database, "b1", "G", "5", "T", 4, false, "a", "b", "c");
            AddText(database, "b1", "G", "223", "G", 2, true);
            AddText(database, "b1", "S", FreeTextId, "", 1, false);
            AddText(database, "b1", "V", "27", "+", 3, true);
            var destination = Path.Combine(_directory, "out");
            Directory.CreateDirectory(destination);

            var paths = new BetranConverter(database, destination).Convert();

            Assert.Equal(new[] { "b1", "b2", "b3" }, paths.Keys.OrderBy(key => key));
            Assert.Equal(Path.Combine(destination, "WINGIS2015Converted_Saegen.wxmb"), paths["b1"]);
            Assert.Equal(Path.Combine(destination, "WINGIS2015Converted_Bohren.wxmb"), paths["b2"]);
            // The first instruction with a title gets the plain name, and a later instruction with
            // the same title gets its id appended.
            Assert.Equal(Path.Combine(destination, "WINGIS2015Converted_Saegen_b3.wxmb"), paths["b3"]);
            Assert.All(paths.Values, path => Assert.True(File.Exists(path)));

            var xDoc = XDocument.Load(paths["b1"]);
            Assert.Equal("Saegen", xDoc.Descendants("Titel").Single().Value);
            Assert.Equal("BA-b1", xDoc.Descendants("BetranNr").Single().Value);
            Assert.Equal(new[] { "GHS01", "GHS05", "GHS07" }, xDoc.Descendants("Piktogramme").Elements().Select(element => element.Value));
            Assert.Equal(new[] { "ZUTRITT", "AUGEN", "HAND" }, xDoc.Descendants("Piktogramme2").Elements().Select(element => element.Value));
            var blocks = xDoc.Descendants("TextBlock").ToDictionary(block => block.Attribute("Block").Value, Describe);
            // The subtitle becomes a BH free text.
            Assert.Equal("FREIBH,Kreissaege,,,0", blocks["BH"]);
            Assert.Equal("G50,,,,1|T5,a,b,c,0", blocks["BG"]);
            // The BS text gets its wording from UserBetranFreiTexte, not from parameters.
            Assert.Equal("FREIBS,Eigener Text,,,0", blocks["BS"]);
            Assert.Equal("BSAUK,,,,1", blocks["BV"]);
            // BE has no texts but is still written as an empty TextBlock.
            Assert.Equal("", blocks["BE"]);
        }

        [Fact]
        public void Convert_EmptyDatabase_GivesSingleNoBetranEntry()
        {
            var database = TestDatabase.Create(_directory, "user.db");

            var paths = new BetranConverter(database, _directory).Convert();

            // With no instructions, the converter returns a single placeholder entry instead of an
            // empty dictionary.
            Assert.Equal("noBetran", Assert.Single(paths).Key);
        }

        [Fact]
        public void Convert_PictogramValueAboveAllFlags_Throws()
        {
            var database = TestDatabase.Create(_directory, "user.db");
            // 1024 is the value that the test name calls above all flags.
            AddInstruction(database, "b1", "Saegen", 1024, "");

            Assert.Throws<ArgumentOutOfRangeException>(() => new BetranConverter(database, _directory).Convert());
        }

        /// <summary>
        /// Writes each Text element as "TextID,P1,P2,P3,CRLF" and joins the texts with "|". A block
        /// without texts gives "".
        /// </summary>
        private static string Describe(XElement block)
        {
            return string.Join("|", block.Elements("Text").Select(text =>
                string.Join(",", new[] { "TextID", "P1", "P2", "P3", "CRLF" }.Select(name => text.Element(name).Value))));
        }

        private static void AddInstruction(string database, string id, string title, int pictograms, string subtitle, params string[] ghsPictograms)
        {
            var values = new List<(string, object)>
            {
                ("newid", id), ("titel", title), ("untertitel", subtitle), ("betriebsanweisungnr", "BA-" + id),
                ("betrieb", "Firma A"), ("baustelle", "Bau 1"), ("piktogramme", pictograms)
            };
            // ghspiktogramm columns are numbered from 1 and filled only for the values given.
            values.AddRange(ghsPictograms.Select((pictogram, index) => ("ghspiktogramm" + (index + 1), (object)pictogram)));
            TestDatabase.Insert(database, "betriebsanweisungen", values.ToArray());
        }

        private static void AddText(string database, string instructionId, string block, string phraseId, string group, int sort, bool newLine, params string[] parameters)
        {
            var values = new List<(string, object)>
            {
                ("betrannewid", instructionId), ("betranblock", block), ("newnr", phraseId), ("gruppe", group), ("sort", sort), ("newline", newLine)
            };
            // All five param columns are always written. Missing parameters are null because
            // ElementAtOrDefault returns null past the end, and Insert stores null as NULL.
            values.AddRange(Enumerable.Range(0, 5).Select(index => ("param" + (index + 1), (object)parameters.ElementAtOrDefault(index))));
            TestDatabase.Insert(database, "betrantexte", values.ToArray());
        }
    }
}
