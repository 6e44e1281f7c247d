/*
 * Builds register databases through TestDatabase, runs GvzConverter.Convert on them, and reads the
 * .wxmw file written for each company. Some tests first run BetranConverter on a small user
 * database so that a register entry can link to an instruction file by its "USER:<id>" GISBAU
 * number. Companies and work areas are added before the substances that reference them, and
 * substance ids come from a counter that counts up for each test.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using WINGIS2015BetranToWINGIS30;
using WINGIS2015GVZToWINGIS30;
using Xunit;

namespace WINGIS2015ToWINGIS30.Tests
{
    /// <summary>
    /// Converts register databases made from the schema through GvzConverter.Convert, with the
    /// dictionary that BetranConverter.Convert returns.
    /// </summary>
    public class GvzConverterTests
    {
        /// <summary>
        /// Each test instance has its own directory. Both the input databases and the converted
        /// files are written there.
        /// </summary>
        private readonly string _directory = Directory.CreateTempSubdirectory().FullName;
        private readonly string _register;
        /// <summary>
        /// The last id given out by AddSubstance. It starts at 0, so the first substance gets id 1.
        /// </summary>
        private int _substanceId;

        public GvzConverterTests()
        {
            _register = TestDatabase.Create(_directory, "register.db");
        }

        [Fact]
        public void Convert_WritesOneFilePerCompanyWithDocumentsAndInstructionLink()
        {
            // Only b1 exists, so USER:b1 can be linked and any other user id cannot.
            var betranIdPathDictionary = ConvertInstructions();
            AddWorkArea(1, "Firma A", "Lager");
            AddWorkArea(2, "Firma B", "Werkstatt");
            var lacquer = AddSubstance(1, "Lack", "4/1234/5678", ("sicherheitsdatenblatt", "sdb/lack.pdf"));
            // The document row points at the lacquer through stoffid, and path and filename are
            // joined into one URL.
            TestDatabase.Insert(_register, "gvzdokumente", ("stoffid", lacquer), ("path", "docs/"), ("filename", "lack.pdf"), ("remarks", "Anleitung"));
            AddSubstance(1, "Verduenner", "USER:b1");
            AddSubstance(2, "Kleber", "");

            var result = new GvzConverter(_register, _directory, betranIdPathDictionary).Convert();

            Assert.Equal("kein Fehler", result);
            var companyA = LoadItems("Firma A");
            Assert.Equal(new[] { "Lack", "Verduenner" }, companyA.Keys);
            Assert.Equal(new[] { "Kleber" }, LoadItems("Firma B").Keys);
            // The expected order is SDB, then INFO, then SONST. The INFO value changes the GISBAU
            // number's last part "5678" into "000000".
            Assert.Equal(new[] { "SDB:sdb/lack.pdf", "INFO:GISBAUNR=4/1234/000000", "SONST:docs/lack.pdf" }, Documents(companyA["Lack"]));
            Assert.Equal(new[] { "BA:" + betranIdPathDictionary["b1"] }, Documents(companyA["Verduenner"]));
        }

        [Fact]
        public void Convert_FormatsGisbauNumberSignalWordAndDangerousGoods()
        {
            AddWorkArea(1, "Firma A", "Lager");
            // The UN number and the packing group are taken from the ggvse text. The "(D/E)"
            // suffix and the class "3" do not appear in the output.
            AddSubstance(1, "S1", "USER:b1", ("ghs_signalwort", "G"), ("ggvse", "UN 1090 3 II (D/E)"));
            AddSubstance(1, "S2", "4/1234/5678", ("ghs_signalwort", "X"), ("ggvse", "UN 1263 3 II"));
            // The part before the hyphen, "123", is expected padded to eleven digits, as
            // "4/00000000123/000000". The text "kein Gefahrgut" gives no UN number.
            AddSubstance(1, "S3", "123-45", ("ghs_signalwort", " "), ("ggvse", "kein Gefahrgut"));
            AddSubstance(1, "S4", "GP10");
            AddSubstance(1, "S5", " ");

            new GvzConverter(_register, _directory).Convert();

            var items = LoadItems("Firma A").Values.Select(item => string.Join(",",
                new[] { "GISBAUNR", "GHS_SignalWord", "AdrRidUNNo", "AdrRidPackingGroup" }.Select(name => item.Element(name).Value)));
            // One row per substance, in the Items' document order, S1 to S5.
            Assert.Equal(new[]
            {
                ",DGR,1090,II",
                "4/1234/000000,WNG,1263,II",
                "4/00000000123/000000,,,",
                "GP10,,,",
                ",,,"
            }, items);
        }

        [Fact]
        public void Convert_WithoutMatchingInstruction_AddsNoInstructionLink()
        {
            var betranIdPathDictionary = ConvertInstructions();
            AddWorkArea(1, "Firma A", "Lager");
            AddSubstance(1, "Unbekannt", "USER:b9");
            AddSubstance(1, "Verduenner", "USER:b1");
            var withoutDictionary = Path.Combine(_directory, "without");
            // The second converter writes to another directory, because both runs write a file
            // with the same company name.
            Directory.CreateDirectory(withoutDictionary);

            new GvzConverter(_register, _directory, betranIdPathDictionary).Convert();
            new GvzConverter(_register, withoutDictionary).Convert();

            Assert.Empty(Documents(LoadItems("Firma A")["Unbekannt"]));
            // Without a dictionary, even the known USER:b1 gets no BA link.
            Assert.Empty(Documents(LoadItems("Firma A", withoutDictionary)["Verduenner"]));
        }

        [Fact]
        public void Convert_EmptyRegister_ReportsNoEntries()
        {
            Assert.Equal("keine Einträge im GVZ", new GvzConverter(_register, _directory).Convert());
        }

        private Dictionary<string, string> ConvertInstructions()
        {
            var user = TestDatabase.Create(_directory, "user.db");
            TestDatabase.Insert(user, "betriebsanweisungen", ("newid", "b1"), ("titel", "Lackieren"), ("piktogramme", 0));
            return new BetranConverter(user, _directory).Convert();
        }

        private void AddWorkArea(int id, string company, string workArea)
        {
            // The company and its work area share the same id. gvzarbeitsbereiche points at the
            // company through betriebid.
            TestDatabase.Insert(_register, "gvzbetriebe", ("id", id), ("bezeichnung", company));
            TestDatabase.Insert(_register, "gvzarbeitsbereiche", ("id", id), ("betriebid", id), ("bezeichnung", workArea));
        }

        private int AddSubstance(int workAreaId, string name, string gisbauNo, params (string, object)[] values)
        {
            var id = ++_substanceId;
            // Extra columns, such as the signal word or the data sheet path, are added after these
            // four.
            var columns = new List<(string, object)> { ("id", id), ("arbeitsbereichid", workAreaId), ("bezeichnung", name), ("gisbaunr", gisbauNo) };
            TestDatabase.Insert(_register, "gvzstoffe", columns.Concat(values).ToArray());
            return id;
        }

        private Dictionary<string, XElement> LoadItems(string company, string directory = null)
        {
            var path = Path.Combine(directory ?? _directory, "WINGIS2015Converted_" + company + ".wxmw");
            // Items are keyed by TradeName, so two substances with the same name in one company
            // would make ToDictionary throw.
            return XDocument.Load(path).Descendants("Item").ToDictionary(item => item.Element("TradeName").Value);
        }

        private static IEnumerable<string> Documents(XElement item)
        {
            // Writes each Document as "Type:URL".
            return item.Descendants("Document").Select(document => document.Element("Type").Value + ":" + document.Element("URL").Value);
        }
    }
}
