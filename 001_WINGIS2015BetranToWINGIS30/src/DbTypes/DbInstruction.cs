/*
 * Holds one instruction's header row as read from the database, which the XML builders turn into
 * the document header and pictograms.
 */
using System.Collections.Generic;

namespace WINGIS2015BetranToWINGIS30.DbTypes
{
    class DbInstruction
    {
        public string Id { get; }
        public string Title { get; }
        public string Subtitle { get; }
        /// <summary>
        /// Set after construction by the extractor to a deferred filter over all loaded texts.
        /// </summary>
        public IEnumerable<DbInstructionText> InstructionTexts { get; set; }
        /// <summary>
        /// Sum of power-of-two pictogram flags, decoded into elements by GetPictograms.
        /// </summary>
        public int Pictograms { get; }
        public string InstructionNo { get; }
        public string Enterprise { get; }
        public string ConstructionSite { get; }
        public List<string> GHSPictograms { get; }

        public DbInstruction(string id, string title, string subtitle, int pictograms, string instructionNo, string enterprise, string constructionSite, List<string> ghsPictograms)
        {
            Id = id;
            Title = title;
            Subtitle = subtitle;
            Pictograms = pictograms;
            InstructionNo = instructionNo;
            Enterprise = enterprise;
            ConstructionSite = constructionSite;
            GHSPictograms = ghsPictograms;
        }
    }
}
