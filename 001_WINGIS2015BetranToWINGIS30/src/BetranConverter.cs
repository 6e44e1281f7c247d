/*
 * Converts each instruction read from the given database into its own XML file in the destination
 * directory. Convert loads all instructions through BetranDatabaseExtractor, then SaveToXml builds
 * a document per instruction with GeneralBetranXmlBuilder, derives a file name from the document's
 * Titel element, saves it and records the path under the instruction id. The returned map holds
 * instruction ids with their saved paths, or, when nothing was loaded, a single "noBetran" entry
 * carrying a message for the user.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using WINGIS2015BetranToWINGIS30.DbTypes;

namespace WINGIS2015BetranToWINGIS30
{
    public class BetranConverter
    {
        private readonly string _connectionStringUser;
        private readonly string _destinationDirectory;

        /// <summary>
        /// Only stores settings: the database path is spliced into an OLE DB connection string, and
        /// nothing is opened until Convert runs.
        /// </summary>
        public BetranConverter(string databasePath, string destinationDirectory)
        {
            _destinationDirectory = destinationDirectory;
            _connectionStringUser =
                @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source= " +
                databasePath +
                @";User Id=admin;Password=;";
        }

        public Dictionary<string, string> Convert()
        {
            var dbInstructions = BetranDatabaseExtractor.LoadOldDbData(_connectionStringUser);

            if (dbInstructions.Count != 0)
            {
                return SaveToXml(dbInstructions, _destinationDirectory);
            }
            return new Dictionary<string, string> { {"noBetran", "Keine Betriebsanweisung zur Konvertierung vorhanden \n Winguser.mdb leer?"} };
        }

        private Dictionary<string, string> SaveToXml(List<DbInstruction> dbInstructions, string destinationPath)
        {
            var paths = new Dictionary<string, string>();
            // Appends a trailing directory separator so the file name can be concatenated directly;
            // an empty destination string throws here.
            destinationPath = destinationPath[destinationPath.Length - 1] != Path.DirectorySeparatorChar ? destinationPath + Path.DirectorySeparatorChar : destinationPath;
            foreach (var instruction in dbInstructions)
            {
                var xmlBuilder = new GeneralBetranXmlBuilder(instruction);
                var xDoc = xmlBuilder.BuildXML();
                var title = DeleteIllegalFileNameChars(xDoc);
                var path = destinationPath + "WINGIS2015Converted_" + title + ".wxmb";
                // A file name that an earlier instruction already took gets this instruction's id,
                // so no file is overwritten.
                if (paths.Values.Contains(path, StringComparer.OrdinalIgnoreCase))
                {
                    path = destinationPath + "WINGIS2015Converted_" + title + "_" + instruction.Id + ".wxmb";
                }
                // Keys are instruction ids, so a repeated id makes Add throw, after the files of
                // earlier instructions have already been written.
                paths.Add(instruction.Id, path);
                xDoc.Save(path);
            }
            return paths;
        }

        /// <summary>
        /// Reads the single Titel element, where Single throws if it is absent or repeated, and
        /// replaces each character that the file system forbids in names with '_'; for example
        /// "Säge/Holz" becomes "Säge_Holz".
        /// </summary>
        private static string DeleteIllegalFileNameChars(XDocument xDoc)
        {
            var title = xDoc.Descendants("Titel").Single().Value;
            foreach (var illegalChar in Path.GetInvalidFileNameChars())
            {
                title = title.Replace(illegalChar, '_');
            }
            return title;
        }
    }
}
