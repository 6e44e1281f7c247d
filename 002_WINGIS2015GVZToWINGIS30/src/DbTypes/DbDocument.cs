/*
 * Read-only struct for one linked document row, written by GetDocuments as a SONST Document
 * element.
 */
namespace WINGIS2015GVZToWINGIS30.DbTypes
{
    struct DbDocument
    {
        public string Remarks { get; }
        public string Path { get;}
        public string FileName { get;}

        public DbDocument(string remarks, string path, string fileName)
        {
            Remarks = remarks;
            Path = path;
            FileName = fileName;
        }
    }
}
