/*
 * Read-only struct holding one substance's classification columns and safety data sheet link.
 * GvzXmlBuilder parses DangerousGoods for UN number and packing group, and GetDocuments turns
 * SafetyDataSheet into the SDB document.
 */
namespace WINGIS2015GVZToWINGIS30.DbTypes
{
    struct DbAdditionalInformation
    {
        public string WaterHazardClass { get; }
        public string DangerousGoods { get; }
        public string StorageClass { get; }
        public string Giscode { get; }
        public string WasteCode { get; }
        public string SafetyDataSheet { get; }

        public DbAdditionalInformation(string waterHazardClass, string dangerousGoods, string storageClass, string giscode, string wasteCode, string safetyDataSheet)
        {
            WaterHazardClass = waterHazardClass;
            DangerousGoods = dangerousGoods;
            StorageClass = storageClass;
            Giscode = giscode;
            WasteCode = wasteCode;
            SafetyDataSheet = safetyDataSheet;
        }
    }
}
