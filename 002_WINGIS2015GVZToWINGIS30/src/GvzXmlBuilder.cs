/*
 * Builds the XML document for one enterprise. The root carries a title, creation metadata with
 * today's local date, and an Items list. Each old entry becomes one Item whose values are first
 * normalised by CorrectValueFormatGetter and then placed into fixed child elements, including a
 * BetranDaten block and a Documents block. The converted GISBAU number is used both for the
 * GISBAUNR element and for the INFO document, while the instruction link is looked up from the
 * stored number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using WINGIS2015GVZToWINGIS30.DbTypes;

namespace WINGIS2015GVZToWINGIS30
{
    class GvzXmlBuilder
    {
        private readonly string _enterpriseName;
        private readonly IEnumerable<GVZ2015> _oldEntries;
        private readonly Dictionary<string, string> _betranIdPathDictionary;

        public GvzXmlBuilder(string enterpriseName, IEnumerable<GVZ2015> oldEntries, Dictionary<string, string> betranIdPathDictionary)
        {
            this._enterpriseName = enterpriseName;
            // When built by GvzConverter this is the enterprise's grouping, which is enumerated
            // once by ToList in BuildXML.
            this._oldEntries = oldEntries;
            this._betranIdPathDictionary = betranIdPathDictionary;
        }

        public XDocument BuildXML()
        {
            var xml =
                new XDocument(
                    new XElement("MYWINGIS",
                        new XAttribute("Version", "1.0"),
                        new XElement("Title", this._enterpriseName),
                        new XElement("Meta",
                            new XElement("CreatedAt", DateTime.Today.ToString("yyyy-MM-dd")),
                            new XElement("CreatedBy", "WINGIS2015ToWINGIS30Converter")),
                        new XElement("Items")));

            // Items are appended in the order the entries appear in the group, which is the row
            // order of the main query.
            this._oldEntries.ToList().ForEach(delegate (GVZ2015 oldEntry)
            {
                // The UN number and the packing group are both parsed from the same
                // dangerous-goods text.
                var unNo = CorrectValueFormatGetter.GetUnNo(oldEntry.DbAdditionalInformation.DangerousGoods);
                var adrRidPackingGroup = CorrectValueFormatGetter.GetAdrRidPackingGroup(oldEntry.DbAdditionalInformation.DangerousGoods);

                var signalWord = CorrectValueFormatGetter.GetSignalWord(oldEntry.DbGHSData.SignalWord);

                // The original number, not the converted one, is passed to GetBetran below
                // because only it still holds the "USER:" id.
                var gisbauNr = CorrectValueFormatGetter.GetNewGisbauNr(oldEntry.DbBaseData.GisbauNo);

                // This call rewrites the entry's pictogram list in place, adding the "GHS0"
                // prefix.
                var pictograms = CorrectValueFormatGetter.GetPictograms(oldEntry.DbGHSData.GHSPictograms);

                var betran = CorrectValueFormatGetter.GetBetran(this._betranIdPathDictionary, oldEntry.DbBaseData.GisbauNo);

                // Elements given null content, such as pictograms for an entry without any, are
                // written as empty elements.
                var item = new XElement("Item",
                    new XAttribute("ID", oldEntry.DbBaseData.Id),
                    new XElement("TradeName", oldEntry.DbBaseData.Name),
                    new XElement("GHS_Pictograms", pictograms),
                    new XElement("GHS_SignalWord", signalWord),
                    new XElement("GHS_HPhrases", oldEntry.DbGHSData.HPhrases + " " + oldEntry.DbGHSData.GHSAdditionalClassification),
                    new XElement("GHS_PPhrases", oldEntry.DbGHSData.PPhrases),
                    new XElement("WaterHazardClass", oldEntry.DbAdditionalInformation.WaterHazardClass),
                    new XElement("StorageClass", oldEntry.DbAdditionalInformation.StorageClass),
                    new XElement("EWLProduct", oldEntry.DbAdditionalInformation.WasteCode),
                    new XElement("AdrRidUNNo", unNo),
                    new XElement("AdrRidClass"),
                    new XElement("AdrRidPackingGroup", adrRidPackingGroup),
                    new XElement("GISBAUNR", gisbauNr),
                    new XElement("ArbeitsBereich", oldEntry.DbBaseData.WorkSpace),
                    new XElement("MengenBereich", oldEntry.DbBaseData.AmountRange),
                    new XElement("BetranDaten",
                        new XElement("BetranNr", oldEntry.DbInstructionComplements.InstructionNo),
                        new XElement("Betrieb", oldEntry.DbInstructionComplements.Enterprise),
                        new XElement("Baustelle", oldEntry.DbInstructionComplements.ConstructionSite),
                        new XElement("Augenschutz", oldEntry.DbInstructionComplements.EyeProtection),
                        new XElement("Atemschutz", oldEntry.DbInstructionComplements.RespiratoryProtection),
                        new XElement("Handschutz", oldEntry.DbInstructionComplements.HandProtection),
                        new XElement("Hautschutz", oldEntry.DbInstructionComplements.SkinProtection),
                        new XElement("Koerperschutz", oldEntry.DbInstructionComplements.BodyProtection),
                        new XElement("Arzt", oldEntry.DbInstructionComplements.Doctor),
                        new XElement("Unfalltelefon", oldEntry.DbInstructionComplements.AccidentPhone),
                        new XElement("Ersthelfer", oldEntry.DbInstructionComplements.FirstAidPersonal),
                        new XElement("Entsorgung", oldEntry.DbInstructionComplements.Disposal1)),
                    new XElement("Documents",
                        CorrectValueFormatGetter.GetDocuments(oldEntry, gisbauNr, betran)
                        ));
                // Each item is added to the single Items element created above; Single would throw
                // if the document held none or several.
                xml.Descendants("Items").Single().Add(item);
            });
            return xml;
        }
    }
}
