/*
 * Builds the XML document for one instruction in two stages. GetGeneralXmlStructure creates the
 * fixed skeleton with meta data, header values and three empty containers. GetSpecifics then
 * computes the GHS pictograms, the other pictograms and the text blocks, and AddSpecifics places
 * them into those containers. The Datum element holds today's date as yyyy-MM-dd.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using WINGIS2015BetranToWINGIS30.DbTypes;

namespace WINGIS2015BetranToWINGIS30
{
    class GeneralBetranXmlBuilder
    {
        private readonly DbInstruction _instruction;

        public GeneralBetranXmlBuilder(DbInstruction instruction)
        {
            _instruction = instruction;
        }

        public XDocument BuildXML()
        {
            var date = DateTime.Today.ToString("yyyy-MM-dd");
            var xDoc = GetGeneralXmlStructure(_instruction, date);
            XElement[] ghsPictograms, pictograms, textblocks;
            // GetSpecifics rewrites the instruction's GHS list and its texts' parameter lists in
            // place, so a second BuildXML on the same instruction starts from the altered data.
            GetSpecifics(_instruction, out ghsPictograms, out pictograms, out textblocks);
            AddSpecifics(xDoc, ghsPictograms, pictograms, textblocks);
            return xDoc;
        }

        private static void AddSpecifics(XDocument xmlInstruction, XElement[] ghsPictograms, XElement[] pictograms, XElement[] textblocks)
        {
            var pictogramArea = xmlInstruction.Descendants("Piktogramme").Single();
            // GetGhsPictograms returns null when no GHS pictogram remains, and XElement.Add
            // ignores null, so the container then stays empty.
            pictogramArea.Add(ghsPictograms);
            var pictogram2Area = xmlInstruction.Descendants("Piktogramme2").Single();
            pictogram2Area.Add(pictograms);
            var textBlockArea = xmlInstruction.Descendants("TextBloecke").Single();
            textBlockArea.Add(textblocks);
        }

        private static void GetSpecifics(DbInstruction dbInstruction, out XElement[] ghsPictograms, out XElement[] pictograms, out XElement[] textblocks)
        {
            ghsPictograms = SpecificBetranXmlBuilder.GetGhsPictograms(dbInstruction.GHSPictograms);
            pictograms = SpecificBetranXmlBuilder.GetPictograms(dbInstruction.Pictograms);
            textblocks = SpecificBetranXmlBuilder.GetTextBlocks(dbInstruction);
        }

        /// <summary>
        /// Piktogramme, Piktogramme2 and TextBloecke each occur exactly once here, which the Single
        /// lookups in AddSpecifics rely on; the title fills both DateiName and Titel.
        /// </summary>
        private static XDocument GetGeneralXmlStructure(DbInstruction dbInstruction, string date)
        {
            return
                new XDocument(
                new XElement("MYBETRAN", new XAttribute("Version", "1.1"),
                    new XElement("Meta",
                        new XElement("DateiName", dbInstruction.Title),
                        new XElement("Datum", date),
                        new XElement("App", "WINGIS30")),
                    new XElement("Header",
                        new XElement("BetranNr", dbInstruction.InstructionNo),
                        new XElement("Betrieb", dbInstruction.Enterprise),
                        new XElement("Baustelle", dbInstruction.ConstructionSite),
                        new XElement("Titel", dbInstruction.Title),
                        new XElement("Piktogramme"),
                        new XElement("Piktogramme2"),
                        new XElement("Signalwort", "NONE")),
                    new XElement("TextBloecke")));
        }
    }
}
