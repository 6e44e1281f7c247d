/*
 * Reads every instruction and every instruction text from the database over one connection and one
 * reused command, then links them. Base rows and text rows are read in two passes, each reader
 * disposed before the shared command gets its next query. Texts whose phrase id is 36 characters
 * long then get their free text from a further query, and each instruction gets the texts whose
 * InstructionId equals its Id.
 */
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;
using WINGIS2015BetranToWINGIS30.DbTypes;

namespace WINGIS2015BetranToWINGIS30
{
    static class BetranDatabaseExtractor
    {
        public static List<DbInstruction> LoadOldDbData(string userDbConnectionString)
        {
            using (var connection = new OleDbConnection(userDbConnectionString))
            {
                connection.Open();
                using (var command = new OleDbCommand())
                {
                    command.Connection = connection;

                    var instructions = new List<DbInstruction>();
                    using (var reader = GetBaseDataReader(command))
                    {
                        if (reader != null)
                            while (reader.Read())
                            {
                                var instruction = GetInstruction(reader);
                                instructions.Add(instruction);
                            }
                    }

                    var instructionTexts = new List<DbInstructionText>();
                    using (var reader = GetTextReader(command))
                    {
                        if (reader != null)
                            while (reader.Read())
                            {
                                var instructionText = GetInstructionText(reader);
                                instructionTexts.Add(instructionText);
                            }
                    }

                    // Runs only after the text reader is closed, because GetFreeTextPhrase
                    // replaces the shared command's text and parameters. If no free-text row
                    // exists, FreeTextPhrase stays null and the text is later treated as a
                    // standard phrase.
                    foreach (var instructionText in instructionTexts)
                    {
                        if (instructionText.PhraseId.Length == 36)
                        {
                            instructionText.FreeTextPhrase = GetFreeTextPhrase(command, instructionText.PhraseId);
                        }
                    }

                    foreach (var dbInstruction in instructions)
                    {
                        // The Where is deferred and filters the shared text list each time
                        // InstructionTexts is enumerated. Texts are shared objects, so later
                        // changes to their Parameters show through every enumeration. Texts whose
                        // id matches no instruction are never attached.
                        dbInstruction.InstructionTexts =
                        instructionTexts.Where(text => text.InstructionId == dbInstruction.Id);
                    }
                    return instructions;
                }
            }
        }

        private static string GetFreeTextPhrase(OleDbCommand command, string phraseId)
        {
            // OLE DB binds '?' placeholders by position, so the parameter name plays no part in
            // matching; Parameters.Clear drops any earlier binding on the reused command.
            command.CommandText = @"SELECT Text FROM UserBetranFreiTexte WHERE newid = ?";
            command.Parameters.Clear();
            command.Parameters.AddWithValue("@newid", phraseId);
            using (var reader = command.ExecuteReader())
            {
                if (reader != null)
                    while (reader.Read())
                    {
                        // The first matching row decides; further rows are ignored, and no row
                        // gives null.
                        return reader["Text"].ToString();
                    }
            }
            return null;
        }

        private static DbInstructionText GetInstructionText(OleDbDataReader reader)
        {
            // ToString turns a database null into an empty string, so missing values arrive as ""
            // rather than null.
            var instructionId = reader["betrannewid"].ToString();
            var instructionBlock = reader["betranblock"].ToString();
            var phraseId = reader["newnr"].ToString();
            var group = reader["gruppe"].ToString();
            var parameters = new List<string>
            {
                reader["param1"].ToString(),
                reader["param2"].ToString(),
                reader["param3"].ToString(),
                reader["param4"].ToString(),
                reader["param5"].ToString()
            };
            // bool.Parse accepts only "True" or "False" in any letter case; any other text,
            // including "" from a null column, throws.
            var newLine = bool.Parse(reader["newline"].ToString());
            return new DbInstructionText(instructionId, instructionBlock, phraseId, group, parameters, newLine);
        }

        private static OleDbDataReader GetTextReader(OleDbCommand command)
        {
            // Ordering by sort, then gruppe, fixes the order in which texts are appended inside
            // each XML text block.
            command.CommandText =
                @"SELECT betrantexte.betrannewid,        betrantexte.betranblock,        betrantexte.newnr,        betrantexte.gruppe,        betrantexte.param1,        betrantexte.param2,        betrantexte.param3,        betrantexte.param4,        betrantexte.param5,        betrantexte.newline FROM   betrantexte ORDER BY betrantexte.sort, betrantexte.gruppe";
            return command.ExecuteReader();
        }

        private static DbInstruction GetInstruction(OleDbDataReader reader)
        {
            var id = reader["newid"].ToString();
            var title = reader["titel"].ToString();
            var subtitle = reader["untertitel"].ToString();
            var instructionNo = reader["betriebsanweisungnr"].ToString();
            var enterprise = reader["betrieb"].ToString();
            var constructionSite = reader["baustelle"].ToString();
            // The column must hold an integer; an empty or non-numeric value throws here.
            var pictograms = int.Parse(reader["piktogramme"].ToString());
            var ghsPictograms = new List<string>{
            reader["ghspiktogramm1"].ToString(),
            reader["ghspiktogramm2"].ToString(),
            reader["ghspiktogramm3"].ToString(),
            reader["ghspiktogramm4"].ToString(),
            reader["ghspiktogramm5"].ToString(),
            reader["ghspiktogramm6"].ToString()
            };
            // Blank GHS slots are dropped here; slots holding "0" are removed later by the XML
            // builder.
            DeleteEmptyStrings(ghsPictograms);
            return new DbInstruction(id, title, subtitle, pictograms, instructionNo, enterprise, constructionSite, ghsPictograms);
        }

        private static void DeleteEmptyStrings(List<string> stringList)
        {
            // Walks backwards so that removals don't shift entries not yet visited; Remove deletes
            // the first equal string, which is blank as well.
            for (var index = stringList.Count - 1; index >= 0; index--)
            {
                var entry = stringList[index];
                if (string.IsNullOrWhiteSpace(entry))
                {
                    stringList.Remove(entry);
                }
            }
        }

        private static OleDbDataReader GetBaseDataReader(OleDbCommand command)
        {
            command.CommandText =
                @"SELECT betriebsanweisungen.newid,        betriebsanweisungen.titel,        betriebsanweisungen.untertitel,        betriebsanweisungen.betriebsanweisungnr,        betriebsanweisungen.betrieb,        betriebsanweisungen.baustelle,        betriebsanweisungen.piktogramme,        betriebsanweisungen.ghspiktogramm1,        betriebsanweisungen.ghspiktogramm2,        betriebsanweisungen.ghspiktogramm3,        betriebsanweisungen.ghspiktogramm4,        betriebsanweisungen.ghspiktogramm5,        betriebsanweisungen.ghspiktogramm6 FROM   betriebsanweisungen";
            return command.ExecuteReader();
        }
    }
}
