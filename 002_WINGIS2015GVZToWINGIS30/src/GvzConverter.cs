/*
 * Converts one old database into XML files. Convert loads every substance, groups the entries by
 * enterprise name and writes one .wxmw file per enterprise into the destination directory, then
 * returns a German status text. The optional dictionary maps instruction ids to file paths for the
 * BA document links.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WINGIS2015GVZToWINGIS30.DbTypes;

namespace WINGIS2015GVZToWINGIS30
{
    public class GvzConverter
    {
        private readonly string _connectionString;
        private readonly string _destinationDirectory;
        /// <summary>
        /// Stays null when the two-argument constructor is used; GetBetran then adds no instruction
        /// links.
        /// </summary>
        private readonly Dictionary<string, string> _betranIdPathDictionary;

        public GvzConverter(string databasePath, string destinationDirectory, Dictionary<string, string> betranIdPathDictionary)
        {
            this._destinationDirectory = destinationDirectory;
            // Jet OLE DB opens the database file with the default admin user and an empty
            // password.
            this._connectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source= " + databasePath + ";User Id=admin;Password=;";
            this._betranIdPathDictionary = betranIdPathDictionary;
        }
        public GvzConverter(string databasePath, string destinationDirectory)
        {
            this._destinationDirectory = destinationDirectory;
            this._connectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source= " + databasePath + ";User Id=admin;Password=;";
        }

        public string Convert()
        {
            var oldData = GvzDatabaseExtractor.LoadOldData(this._connectionString);
            // When the database holds no rows, no file is written and the "no entries" text is
            // returned.
            var groupedByEnterprise = oldData.GroupBy(entry => entry.DbBaseData.Enterprise);
            if (groupedByEnterprise.Count() != 0)
            {
                this.SaveToXML(groupedByEnterprise, this._destinationDirectory);
                return "kein Fehler";
            }
            else
            {
                return "keine Einträge im GVZ";
            }
        }

        private void SaveToXML(IEnumerable<IGrouping<string, GVZ2015>> groupedByEnterprise, string destinationPath)
        {
            foreach (var enterprise in groupedByEnterprise)
            {
                var key = enterprise.Key;
                // Each enterprise group gets its own builder and document, so the title of each
                // file is that group's key.
                var xmlBuilder = new GvzXmlBuilder(key, enterprise, this._betranIdPathDictionary);
                var xml = xmlBuilder.BuildXML();
                // Appends a trailing directory separator once; an empty destination path throws here.
                destinationPath = destinationPath[destinationPath.Length-1] != Path.DirectorySeparatorChar ? destinationPath + Path.DirectorySeparatorChar : destinationPath;
                // Example: with destination "out" and enterprise "A:B" on Windows, this saves to
                // "out\WINGIS2015Converted_A_B.wxmw".
                var savePath = destinationPath + "WINGIS2015Converted_" + DeleteIllegalFileNameChars(key) + ".wxmw";
                xml.Save(savePath);
            }
        }

        private static string DeleteIllegalFileNameChars(string enterpriseName)
        {
            var replaced = enterpriseName;
            // Every character the platform forbids in file names is replaced by an underscore, one
            // character at a time.
            foreach(var invalidChar in Path.GetInvalidFileNameChars())
            {
                replaced = replaced.Replace(invalidChar, '_');
            }

            return replaced;
        }
    }
}
