/*
 * Reads every substance from the old Access database over one OleDb connection. A single join
 * query returns a row per substance together with its enterprise and work area names. For each
 * row, the column values are mapped into the Db structs, and a second parameterised query on the
 * same connection fetches that substance's documents while the main reader is still open. The full
 * list is built before LoadOldData returns, so the connection and commands are disposed before any
 * caller uses the data.
 */
using System.Collections.Generic;
using System.Data.OleDb;
using WINGIS2015GVZToWINGIS30.DbTypes;

namespace WINGIS2015GVZToWINGIS30
{
    static class GvzDatabaseExtractor
    {
        public static List<GVZ2015> LoadOldData(string dbConnectionString)
        {
            using (var connection = new OleDbConnection(dbConnectionString))
            {
                connection.Open();
                using (var command = new OleDbCommand())
                {
                    command.Connection = connection;

                    // The result is a fully built list, so returning from inside the using blocks
                    // is allowed; the reader is closed before the command and connection are
                    // disposed.
                    return HandleGVZEntries(connection, command);
                }
            }
        }

        private static List<GVZ2015> HandleGVZEntries(OleDbConnection connection, OleDbCommand command)
        {
                    var gvz2015Items = new List<GVZ2015>();

                    using (var reader = GetGeneralReader(command))
                    {
                
                        while (reader.Read())
                        {
                            // All four mappers read the current row of the same reader; none of
                            // them advances it.
                            var dbBaseData = GetBaseData(reader);
                            var dbGHSData = GetGHSData(reader);
                            var dbAdditionalInformation = GetAdditionalData(reader);
                            var dbInstructionComplements = GetComplements(reader);

                            // A NULL column comes back as DBNull, whose ToString gives "", so the
                            // id passed on is never null for a NULL value.
                            string id = reader["id"]?.ToString();
                            // This runs one extra query per substance, so n rows cause n + 1
                            // queries in total.
                            var dbDocuments = GetDocuments(connection, id);

                            var gvz2015Item = new GVZ2015(dbBaseData, dbAdditionalInformation, dbDocuments, dbGHSData, dbInstructionComplements);
                            gvz2015Items.Add(gvz2015Item);
                        }

                    }

                    return gvz2015Items;
        }

        private static DbInstructionComplements GetComplements(OleDbDataReader reader)
        {
            // These columns come from gvzstoffe itself, not from the enterprise table joined in
            // the main query.
            string enterprise = reader["be_betrieb"]?.ToString();
            string instructionNo = reader["be_betrannr"]?.ToString();
            string constructionSite = reader["be_baustelle"]?.ToString();

            string eyeProtection = reader["be_augenschutz"]?.ToString();
            string handProtection = reader["be_handschutz"]?.ToString();
            string respiratoryProtection = reader["be_atemschutz"]?.ToString();
            string bodyProtection = reader["be_koerperschutz"]?.ToString();
            string skinProtection = reader["be_hautschutz"]?.ToString();


            string doctor = reader["be_arzt"]?.ToString();
            string accidentPhone = reader["be_unfall"]?.ToString();
            string firstAidPersonal = reader["be_ersthelfer"]?.ToString();

            string disposal1 = reader["be_entsorgung"]?.ToString();
            string disposal2 = reader["be_entsorgungx"]?.ToString();

            return new DbInstructionComplements(enterprise, instructionNo, constructionSite, eyeProtection,
                handProtection, respiratoryProtection, bodyProtection, skinProtection, doctor, accidentPhone,
                firstAidPersonal, disposal1, disposal2);
        }

        private static List<DbDocument> GetDocuments(OleDbConnection connection, string id)
        {
            // A fresh command is used because the caller's command still owns the open main
            // reader.
            using (var command = new OleDbCommand())
            {
                command.Connection = connection;
                using (var reader = GetDocumentsReader(command, id))
                {
                    var documents = new List<DbDocument>();
                    while (reader.Read())
                    {
                        var path = reader["path"]?.ToString();
                        var fileName = reader["filename"]?.ToString();
                        var remarks = reader["remarks"]?.ToString();
                       
                        documents.Add(new DbDocument(remarks, path, fileName));
                    }
                    return documents;
                }
            }
        }

        private static OleDbDataReader GetDocumentsReader(OleDbCommand command, string entryID)
        {
           // Through the inner join, only rows whose stoffid matches the given substance id are
           // returned.
           command.CommandText =
            "SELECT gvzdokumente.path,"
            +  "gvzdokumente.filename,"
            +  "gvzdokumente.remarks "
            +  "FROM   gvzdokumente "
            +  "INNER JOIN gvzstoffe "
            +        "ON gvzdokumente.stoffid = gvzstoffe.id "
            +  "WHERE  gvzstoffe.id  = ? ;";
           // OleDb binds "?" placeholders by position, so the "@id" name has no effect; a null id
           // is sent as an empty string.
           command.Parameters.AddWithValue("@id", entryID ?? string.Empty);
            
           return command.ExecuteReader();
        }


        private static DbAdditionalInformation GetAdditionalData(OleDbDataReader reader)
        {
            var waterHazardClass = reader["wgk"]?.ToString();
            var dangerousGoods = reader["ggvse"]?.ToString();
            var storageClass = reader["lagerklasse"]?.ToString();
            var giscode = reader["giscode"]?.ToString();
            var wasteCode = reader["abfallschluessel"]?.ToString();
            var safetyDataSheet = reader["sicherheitsdatenblatt"].ToString();
            return new DbAdditionalInformation(waterHazardClass, dangerousGoods, storageClass, giscode, wasteCode, safetyDataSheet);
        }

        private static DbGHSData GetGHSData(OleDbDataReader reader)
        {
            var ghsPictogram1 = reader["ghs_piktogramm1"]?.ToString();
            var ghsPictogram2 = reader["ghs_piktogramm2"]?.ToString();
            var ghsPictogram3 = reader["ghs_piktogramm3"]?.ToString();
            var ghsPictogram4 = reader["ghs_piktogramm4"]?.ToString();
            var ghsPictogram5 = reader["ghs_piktogramm5"]?.ToString();

            // The five numbered columns are gathered into one list, and blank entries are then
            // removed so that only filled pictograms remain.
            var ghsPictograms = new List<string>{ghsPictogram1, ghsPictogram2, ghsPictogram3, ghsPictogram4, ghsPictogram5};
            DeleteEmptyStrings(ghsPictograms);

            var hPhrases = reader["ghs_hsaetze"]?.ToString();
            var pPhrases = reader["ghs_psaetze"]?.ToString();
            var signalWord = reader["ghs_signalwort"]?.ToString();
            var ghsAdditionalClassification = reader["ghs_sonstigeeinstufung"]?.ToString();
            return new DbGHSData(ghsPictograms, hPhrases, pPhrases, signalWord, ghsAdditionalClassification);
        }

        private static void DeleteEmptyStrings(List<string> stringList)
        {
            // Walking backwards keeps the indices of unvisited items unchanged after RemoveAt;
            // ["1","","7","",""] becomes ["1","7"].
            for(int i = (stringList.Count - 1); i >= 0; i--)
            {
                if(string.IsNullOrWhiteSpace(stringList[i]))
                {
                    stringList.RemoveAt(i);
                }
            }
        }

        private static DbBaseData GetBaseData(OleDbDataReader reader)
        {
            // Only gvzstoffe.id is selected, so the plain name "id" is unambiguous here.
            var id = reader["id"].ToString();
            // Three selected columns share the name bezeichnung, so each is read by its
            // table-qualified name.
            var enterprise = reader["gvzbetriebe.bezeichnung"]?.ToString();
            var workSpace = reader["gvzarbeitsbereiche.bezeichnung"]?.ToString();
            var name = reader["gvzstoffe.bezeichnung"]?.ToString();
            var amountRange = reader["mengenbereich"]?.ToString();
            // ADO.NET name lookup falls back to a case-insensitive match, so "gisbauNr" finds the
            // gisbaunr column.
            var gisbauNr = reader["gisbauNr"].ToString();
            return new DbBaseData(id, enterprise, name, workSpace, amountRange, gisbauNr);
        }

        private static OleDbDataReader GetGeneralReader(OleDbCommand command)
        {
            // Inner joins drop substances without a matching work area and work areas without a
            // matching enterprise. Jet SQL needs the first join in parentheses when two joins are
            // chained.
            command.CommandText = 
            "SELECT gvzbetriebe.bezeichnung,"
            +  "gvzarbeitsbereiche.bezeichnung,"
            +  "gvzstoffe.bezeichnung,"
            +  "gvzstoffe.id,"
            +  "gvzstoffe.mengenbereich,"
            +  "gvzstoffe.gisbaunr,"
            +  "gvzstoffe.wgk,"
            +  "gvzstoffe.abfallschluessel,"
            +  "gvzstoffe.ggvse,"
            +  "gvzstoffe.sicherheitsdatenblatt,"
            +  "gvzstoffe.lagerklasse,"
            +  "gvzstoffe.giscode,"
            +  "gvzstoffe.be_betrieb,"
            +  "gvzstoffe.be_betrannr,"
            +  "gvzstoffe.be_baustelle,"
            +  "gvzstoffe.be_augenschutz,"
            +  "gvzstoffe.be_handschutz,"
            +  "gvzstoffe.be_atemschutz,"
            +  "gvzstoffe.be_koerperschutz,"
            +  "gvzstoffe.be_hautschutz,"
            +  "gvzstoffe.be_arzt,"
            +  "gvzstoffe.be_unfall,"
            +  "gvzstoffe.be_ersthelfer,"
            +  "gvzstoffe.be_entsorgung,"
            +  "gvzstoffe.be_entsorgungx,"
            +  "gvzstoffe.ghs_piktogramm1,"
            +  "gvzstoffe.ghs_piktogramm2,"
            +  "gvzstoffe.ghs_piktogramm3,"
            +  "gvzstoffe.ghs_piktogramm4,"
            +  "gvzstoffe.ghs_piktogramm5,"
            +  "gvzstoffe.ghs_hsaetze,"
            +  "gvzstoffe.ghs_psaetze,"
            +  "gvzstoffe.ghs_signalwort,"
            +  "gvzstoffe.ghs_sonstigeeinstufung "
            + "FROM   (gvzarbeitsbereiche "
            +         "INNER JOIN gvzbetriebe "
            +                 "ON gvzarbeitsbereiche.betriebid = gvzbetriebe.id) "
            +        "INNER JOIN gvzstoffe "
            +                "ON gvzarbeitsbereiche.id = gvzstoffe.arbeitsbereichid;";

            return command.ExecuteReader();
        }

      
    }
}
