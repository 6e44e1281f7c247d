/*
 * Turns raw field values of one old substance entry into the formats written to the new XML. These
 * are GHS pictogram codes, a signal word code, a rewritten GISBAU number, the UN number and
 * packing group taken from the dangerous-goods text, and the Document elements. GvzXmlBuilder
 * calls these helpers once per entry. GetNewGisbauNr and GetBetran read the same stored number,
 * and the converted number then feeds GetDocuments, where an empty result drops the INFO document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using WINGIS2015GVZToWINGIS30.DbTypes;

namespace WINGIS2015GVZToWINGIS30
{
    static class CorrectValueFormatGetter
    {
        /// <summary>
        /// Each entry is prefixed in place, so the caller's list itself changes; ["1","7"] gives
        /// "GHS01|GHS07". Null or empty input gives null, which leaves the XML element empty.
        /// </summary>
        public static string GetPictograms(List<string> ghsPictograms)
        {
            if (ghsPictograms == null || ghsPictograms.Count == 0)
            {
                return null;
            }

            for (int i = 0; i < ghsPictograms.Count; i++)
            {
                ghsPictograms[i] = "GHS0" + ghsPictograms[i];
            }
            return String.Join("|", ghsPictograms);
        }

        public static string GetNewGisbauNr(string gisbauNo)
        {
            // Any number containing "USER" becomes empty, so that item gets no GISBAUNR value and
            // no INFO document.
            if (String.IsNullOrWhiteSpace(gisbauNo) || gisbauNo.Contains("USER"))
            {
                return "";
            }
            
            // This branch wins even when a dash is also present; everything after the last slash
            // is replaced, so "4/123/456" becomes "4/123/000000".
            if (gisbauNo.Contains("/"))
            {
                return gisbauNo.Substring(0, gisbauNo.LastIndexOf("/") + 1) + "000000";
            }

            // Only the part before the first dash is kept and padded to eleven digits: "12345-6"
            // becomes "4/00000012345/000000". A number with neither character comes back
            // unchanged.
            if (gisbauNo.Contains("-"))
            {
                gisbauNo = gisbauNo.Substring(0, gisbauNo.IndexOf("-"));
                return "4/" + gisbauNo.PadLeft(11, '0') + "/000000";
            }
            
            return gisbauNo;
        }

        /// <summary>
        /// The array order is safety data sheet, INFO link, stored documents, then instruction
        /// link; each part is skipped when its source is blank or absent.
        /// </summary>
        public static XElement[] GetDocuments(GVZ2015 oldEntry, string gisbauNr, KeyValuePair<string, string>? betran = null)
        {
            var elements = new List<XElement>();

            var sds = GetSds(oldEntry.DbAdditionalInformation.SafetyDataSheet);
            if (sds != null)
            {
                elements.Add(sds);
            }

            var info = GetInfo(gisbauNr);
            if (info != null)
            {
                elements.Add(info);
            }

            foreach (var document in oldEntry.DbDocuments)
            {
                // Path and FileName are joined with no separator added, so a stored path must
                // already end with one.
                var element = new XElement("Document",
                    new XElement("Type", "SONST"),
                    new XElement("URL", document.Path + document.FileName),
                    new XElement("Description", document.Remarks));
                elements.Add(element);
            }

            if (betran != null)
            {
                var element = new XElement("Document",
                    new XElement("Type", "BA"),
                    new XElement("URL", betran.Value.Value),
                    new XElement("Description"));
                elements.Add(element);
            }

            return elements.ToArray();
        }

        private static XElement GetInfo(string gisbauNo)
        {
            if (String.IsNullOrWhiteSpace(gisbauNo))
            {
                return null;
            }

            var url = "GISBAUNR=" + gisbauNo;

            return new XElement("Document",
                new XElement("Type", "INFO"),
                new XElement("URL", url),
                new XElement("Description", "Info/Betriebsanweisung (WINGIS)"));
        }

        private static XElement GetSds(string safetyDataSheet)
        {
            if (String.IsNullOrWhiteSpace(safetyDataSheet))
            {
                return null;
            }

            return new XElement("Document",
                new XElement("Type", "SDB"),
                new XElement("URL", safetyDataSheet),
                new XElement("Description", "Sicherheitsdatenblatt"));
        }

        public static string GetSignalWord(string signalWord)
        {
            if (String.IsNullOrWhiteSpace(signalWord))
            {
                return "";
            }

            // Only "G" maps to "DGR"; every other nonblank value becomes "WNG".
            return signalWord == "G" ? "DGR" : "WNG";
        }

        public static string GetUnNo(string dangerousGoods)
        {
            if (String.IsNullOrWhiteSpace(dangerousGoods))
            {
                return "";
            }
            // The first run of four digits is taken, so "UN 1234, 3, II" gives "1234" and a longer
            // run gives only its first four digits; no match gives an empty string.
            var regex = new Regex(@"\d{4}");
            return regex.Match(dangerousGoods).Value;
        }

        public static string GetAdrRidPackingGroup(string dangerousGoods)
        {
            if (String.IsNullOrWhiteSpace(dangerousGoods))
            {
                return "";
            }
            // Matches one to three "I" characters that follow at least one character and sit
            // directly before whitespace or at the very end of the text.
            var regex = new Regex(@"(?<=.)I{1,3}(?=\s|$)");
            return regex.Match(dangerousGoods).Value;
        }

        public static KeyValuePair<string, string>? GetBetran(Dictionary<string, string> betranIdPathDictionary, string gisbauNo)
        {
            // A "noBetran" key turns the lookup off for every entry, and a null dictionary does
            // the same.
            if (betranIdPathDictionary != null && gisbauNo?.Contains("USER") == true && !betranIdPathDictionary.ContainsKey("noBetran"))
            {
                // The first five characters are dropped, so "USER:42" gives the id "42".
                var betranId = gisbauNo.Substring("USER:".Length);
                // Null when no instruction with that id was converted, so no link is added.
                return betranIdPathDictionary.TryGetValue(betranId, out var path) ? new KeyValuePair<string, string>(betranId, path) : null;
            }

            return null;
        }
    }
}
