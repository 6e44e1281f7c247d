/*
 * Read-only struct with the identifying columns of one substance row; Enterprise is the key by
 * which GvzConverter groups entries into output files.
 */
namespace WINGIS2015GVZToWINGIS30.DbTypes
{
    struct DbBaseData
    {
        public string Enterprise { get; }
        public string Id { get; }
        public string Name { get; }
        public string WorkSpace { get; }
        public string AmountRange { get; }
        public string GisbauNo { get; }

        /// <summary>
        /// The parameters start with id, then enterprise, which differs from the property order, so
        /// positional callers must follow this signature.
        /// </summary>
        public DbBaseData(string id, string enterprise, string name, string workSpace, string amountRange, string gisbauNo)
        {
            Id = id;
            Enterprise = enterprise;
            Name = name;
            WorkSpace = workSpace;
            AmountRange = amountRange;
            GisbauNo = gisbauNo;
        }
    }
}
