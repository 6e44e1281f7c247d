/*
 * Read-only struct with one substance's GHS data. The extractor has already removed blank
 * pictogram entries, and GetPictograms later rewrites that same list in place while building the
 * XML.
 */
using System.Collections.Generic;

namespace WINGIS2015GVZToWINGIS30.DbTypes
{
    struct DbGHSData
    {
        public List<string> GHSPictograms { get; }
        public string HPhrases { get; }
        public string PPhrases { get; }
        public string SignalWord { get; }
        public string GHSAdditionalClassification { get; }

        public DbGHSData(List<string> ghsPictograms, string hPhrases, string pPhrases, string signalWord, string ghsAdditionalClassification)
        {
            GHSPictograms = ghsPictograms;
            HPhrases = hPhrases;
            PPhrases = pPhrases;
            SignalWord = signalWord;
            GHSAdditionalClassification = ghsAdditionalClassification;
        }
    }
}
