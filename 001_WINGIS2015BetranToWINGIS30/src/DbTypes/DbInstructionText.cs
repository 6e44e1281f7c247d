/*
 * Holds one text row of an instruction: its target block letter, phrase id, group, five parameters
 * and line-break flag.
 */
using System.Collections.Generic;

namespace WINGIS2015BetranToWINGIS30.DbTypes
{
    class DbInstructionText
    {
        public string InstructionId { get; }
        public string InstructionBlock { get; }
        public string PhraseId { get; }
        public string Group { get; }
        public List<string> Parameters { get; }
        public bool NewLine { get; }
        /// <summary>
        /// Filled only for texts whose phrase id is 36 characters long and that have a free-text
        /// row; otherwise null.
        /// </summary>
        public string FreeTextPhrase { get; set; }

        public DbInstructionText(string instructionId, string instructionBlock, string phraseId, string group, List<string> parameters, bool newLine)
        {
            InstructionId = instructionId;
            InstructionBlock = instructionBlock;
            PhraseId = phraseId;
            Group = group;
            Parameters = parameters;
            NewLine = newLine;
        }
    }
}
