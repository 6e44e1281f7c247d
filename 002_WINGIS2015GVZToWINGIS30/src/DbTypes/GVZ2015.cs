/*
 * Bundles everything read for one substance row: base data, additional information, its documents,
 * GHS data and instruction data. HandleGVZEntries creates one per row, and the properties are
 * get-only, although the documents list is held by reference.
 */
using System.Collections.Generic;

namespace WINGIS2015GVZToWINGIS30.DbTypes
{
    class GVZ2015
    {
        public DbBaseData DbBaseData { get; }
        public DbAdditionalInformation DbAdditionalInformation { get; }
        public List<DbDocument> DbDocuments { get;  }
        public DbGHSData DbGHSData { get; }
        public DbInstructionComplements DbInstructionComplements { get; }

        public GVZ2015(DbBaseData dbBaseData, DbAdditionalInformation dbAdditionalInformation, List<DbDocument> dbDocuments, DbGHSData dbGHSData, DbInstructionComplements dbInstructionComplements)
        {
            this.DbBaseData = dbBaseData;
            this.DbAdditionalInformation = dbAdditionalInformation;
            this.DbDocuments = dbDocuments;
            this.DbGHSData = dbGHSData;
            this.DbInstructionComplements = dbInstructionComplements;
        }
    }
}
