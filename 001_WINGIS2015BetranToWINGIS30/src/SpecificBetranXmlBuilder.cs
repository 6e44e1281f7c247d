/*
 * Turns an instruction's stored codes into the XML elements that fill the document's pictogram and
 * text-block containers. GetGhsPictograms and GetPictograms decode the two pictogram fields.
 * GetTextBlocks routes each instruction text into one of six fixed blocks as either a free-text
 * element or a standard phrase element whose id comes from the text's group and phrase id.
 * Standard phrases have their parameters merged by a map from the Parameters resource before P1 to
 * P3 are written, and after every insertion RemapDoublePhrases renames certain ids in the block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using WINGIS2015BetranToWINGIS30.DbTypes;
using WINGIS2015BetranToWINGIS30.Properties;

namespace WINGIS2015BetranToWINGIS30
{
    static class SpecificBetranXmlBuilder
    {
        /// <summary>
        /// Changes the caller's list: "0" entries are removed and the rest get a "GHS0" prefix, so
        /// "2" becomes "GHS02". Returns null, not an empty array, when nothing remains.
        /// </summary>
        public static XElement[] GetGhsPictograms(List<string> ghsPictograms)
        {
            ghsPictograms.RemoveAll(pic => pic == "0");
            if (ghsPictograms.Count == 0)
            {
                return null;
            }
            for (int i = 0; i < ghsPictograms.Count; i++)
            {
                ghsPictograms[i] = "GHS0" + ghsPictograms[i];
            }
            var ghsPictogramElements = new List<XElement>();
            foreach (var ghsPictogram in ghsPictograms)
            {
                var xmlPictogram = new XElement("Piktogramm", ghsPictogram);
                ghsPictogramElements.Add(xmlPictogram);
            }
            return ghsPictogramElements.ToArray();
        }

        public static XElement[] GetTextBlocks(DbInstruction instruction)
        {
            // All six blocks are emitted in this order even when empty, and BH receives the
            // subtitle before any database text.
            var instructionBlockElements = new List<XElement>
            {
                new XElement("TextBlock", new XAttribute("Block", "BH")),
                new XElement("TextBlock", new XAttribute("Block", "BG")),
                new XElement("TextBlock", new XAttribute("Block", "BS")),
                new XElement("TextBlock", new XAttribute("Block", "BV")),
                new XElement("TextBlock", new XAttribute("Block", "BE")),
                new XElement("TextBlock", new XAttribute("Block", "BX"))
            };

            AddSubtitle(instructionBlockElements, instruction);

            foreach (var newPhrase in instruction.InstructionTexts)
            {
                // The text's block letter selects its container; for example "G" goes to BG.
                // Single throws for any letter other than H, G, S, V, E or X.
                var instructionBlock = "B" + newPhrase.InstructionBlock;
                var block = instructionBlockElements.Single(blockElement => blockElement.Attribute("Block").Value == instructionBlock);
                var crlf = newPhrase.NewLine ? 1 : 0;

                XElement textElement;
                // A free text that was found takes precedence over group and phrase id.
                if (newPhrase.FreeTextPhrase != null)
                {
                    textElement = BuildFreeTextElement(instructionBlock, newPhrase, crlf);
                }
                else
                {
                    // For any group other than "+", the id is the group followed by the phrase id;
                    // group "G" with phrase "12" gives "G12".
                    if (newPhrase.Group != "+")
                    {
                        var phraseId = newPhrase.Group + newPhrase.PhraseId;
                        textElement = PrepareStdTextElement(newPhrase, phraseId, crlf);
                    }
                    else
                    {
                        string phraseId;
                        // Listed "+" phrase numbers map to fixed ids. Any other number keeps the
                        // "+" prefix, for example "+5", and CorrectParameters then leaves its
                        // parameters as they are.
                        switch (newPhrase.PhraseId)
                        {
                            case "2":
                                phraseId =  "P526";
                                break;
                            case "3":
                                phraseId = "P527";
                                break;
                            case "4":
                                phraseId = "P76";
                                break;
                            case "6":
                                phraseId = "P54";
                                break;
                            case "27":
                                phraseId = "BSAUK";
                                break;
                            case "28":
                                phraseId = "BSEUK";
                                break;
                            case "29":
                                phraseId = "BSHUK";
                                break;
                            case "30":
                                phraseId = "BSUUK";
                                break;
                            case "31":
                                phraseId = "BSKUK";
                                break;
                            case "35":
                                phraseId = "BVUUK";
                                break;
                            case "33":
                                phraseId = "BVZUK";
                                break;
                            case "42":
                                phraseId = "BEEHUK";
                                break;
                            case "38":
                                phraseId = "BEAUK";
                                break;
                            case "40":
                                phraseId = "BEEUK";
                                break;
                            case "39":
                                phraseId = "BEUUK";
                                break;
                            case "41":
                                phraseId = "BEVUK";
                                break;
                            default:
                                phraseId = newPhrase.Group + newPhrase.PhraseId;
                                break;
                        }
                        textElement = PrepareStdTextElement(newPhrase, phraseId, crlf);
                    }
                }

                block.Add(textElement);
                // Runs over the whole block after each addition. No target id is also a source id,
                // so elements renamed earlier stay as they are. The parameter correction above has
                // already used the id from before the renaming.
                RemapDoublePhrases(block);
            }
            return instructionBlockElements.ToArray();
        }

        private static void AddSubtitle(List<XElement> instructionBlockElements, DbInstruction instruction)
        {
            // The subtitle goes in as a free text whose [#1] placeholder is filled by P1, with no
            // line break.
            var headerBlock = instructionBlockElements.Single(blockElement => blockElement.Attribute("Block").Value == "BH");
            var subtitle =
            new XElement("Text",
                    new XElement("TextID", "FREIBH"),
                    new XElement("Text", "[#1]"),
                    new XElement("P1", instruction.Subtitle),
                    new XElement("P2"),
                    new XElement("P3"),
                    new XElement("CRLF", "0")
                    );
            headerBlock.Add(subtitle);
        }

        /// <summary>
        /// The id is "FREI" plus the block name, for example "FREIBE". The [#1] in Text is filled
        /// by P1, and CRLF is 1 for a line break, otherwise 0.
        /// </summary>
        private static XElement BuildFreeTextElement(string instructionBlock, DbInstructionText dbInstructionText, int crlf)
        {
            return
                new XElement("Text",
                    new XElement("TextID", "FREI" + instructionBlock),
                    new XElement("Text", "[#1]"),
                    new XElement("P1", dbInstructionText.FreeTextPhrase),
                    new XElement("P2"),
                    new XElement("P3"),
                    new XElement("CRLF", crlf));
        }

        /// <summary>
        /// Standard phrases get an empty Text element, the phrase id and the first three parameters
        /// after correction.
        /// </summary>
        private static XElement PrepareStdTextElement(DbInstructionText dbInstructionText, string phraseId, int crlf)
        {
            CorrectParameters(dbInstructionText.Parameters, phraseId);
            var parameterElements = PrepareParameters(dbInstructionText);
            return
                new XElement("Text",
                new XElement("TextID", phraseId),
                new XElement("Text"),
                parameterElements,
                new XElement("CRLF", crlf));
        }

        /// <summary>
        /// Merges parameters in place using the resource map. The element named after the phrase id
        /// holds a digit string: its first digit is the target index, and each later digit names an
        /// entry appended to the target. For "02", entry 0 gets entry 2 appended and entry 2 is
        /// removed. For "012", entries 1 and 2 are appended in turn and nothing is removed. The
        /// resource is parsed again on each call. Ids starting with '+' or '#', which can't be XML
        /// element names, skip the lookup, and an empty id throws at the index.
        /// </summary>
        private static void CorrectParameters(List<string> parameters, string phraseId)
        {
            var parameterMap = XDocument.Parse(Resources.Parameters);
            if (phraseId[0] == '+' || phraseId[0] == '#')
            {
                return;
            }
            var targetElement = parameterMap.Descendants(phraseId).SingleOrDefault();
            if (targetElement != null)
            {
                var order = targetElement.Value;

                var targetIndex = int.Parse(order[0].ToString());

                for (int i = 1; i < order.Length; i++)
                {
                    parameters[targetIndex] += parameters[int.Parse(order[i].ToString())];
                    if (order != "012")
                    {
                        parameters.RemoveAt(int.Parse(order[i].ToString()));
                    }
                }
            }
        }

        /// <summary>
        /// Needs at least three parameters; merging can shorten the list of five, and entries past
        /// the third are not written.
        /// </summary>
        private static List<XElement> PrepareParameters(DbInstructionText dbInstructionText)
        {
            var parameterElements = new List<XElement>();
            for (var i = 0; i < 3; i++)
            {
                var parameter = new XElement("P" + (i + 1), dbInstructionText.Parameters[i]);
                parameterElements.Add(parameter);
            }
            return parameterElements;
        }

        /// <summary>
        /// Decodes the flag sum by subtracting flag values from Access (512) down to Hand (1),
        /// which works because each is a power of two. Example: 530 gives ZUTRITT (512), AUGEN (16)
        /// and ATEM (2), with 0 left. Cross is consumed without an element, and the three
        /// respiratory flags yield at most one ATEM. Any remainder, such as from 1024 or a negative
        /// value, throws ArgumentOutOfRangeException.
        /// </summary>
        public static XElement[] GetPictograms(int dbInstructionPictograms)
        {
            var pictogramElements = new List<XElement>();
            if (dbInstructionPictograms - (int)Pictograms.Access >= 0)
            {
                var pictogram = new XElement("Piktogramm", "ZUTRITT");
                pictogramElements.Add(pictogram);
                dbInstructionPictograms -= (int)Pictograms.Access;
            }
            if (dbInstructionPictograms - (int)Pictograms.Smoking >= 0)
            {
                var pictogram = new XElement("Piktogramm", "RAUCHEN");
                pictogramElements.Add(pictogram);
                dbInstructionPictograms -= (int)Pictograms.Smoking;
            }
            if (dbInstructionPictograms - (int)Pictograms.Fire >= 0)
            {
                var pictogram = new XElement("Piktogramm", "FEUER");
                pictogramElements.Add(pictogram);
                dbInstructionPictograms -= (int)Pictograms.Fire;
            }
            if (dbInstructionPictograms - (int)Pictograms.Cross >= 0)
            {
                dbInstructionPictograms -= (int)Pictograms.Cross;
            }
            if (dbInstructionPictograms - (int)Pictograms.Visor >= 0)
            {
                var pictogram = new XElement("Piktogramm", "VISIER");
                pictogramElements.Add(pictogram);
                dbInstructionPictograms -= (int)Pictograms.Visor;
            }
            if (dbInstructionPictograms - (int)Pictograms.Eyes >= 0)
            {
                var pictogram = new XElement("Piktogramm", "AUGEN");
                pictogramElements.Add(pictogram);
                dbInstructionPictograms -= (int)Pictograms.Eyes;
            }
            if (dbInstructionPictograms - (int)Pictograms.RespiratoryOld2 >= 0)
            {
                var pictogram = new XElement("Piktogramm", "ATEM");
                pictogramElements.Add(pictogram);
                dbInstructionPictograms -= (int)Pictograms.RespiratoryOld2;
            }
            if (dbInstructionPictograms - (int)Pictograms.Respiratory >= 0)
            {
                if (pictogramElements.All(pic => pic.Value != "ATEM"))
                {
                    var pictogram = new XElement("Piktogramm", "ATEM");
                    pictogramElements.Add(pictogram);
                }
                dbInstructionPictograms -= (int)Pictograms.Respiratory;
            }
            if (dbInstructionPictograms - (int)Pictograms.RespiratoryOld1 >= 0)
            {
                if (pictogramElements.All(pic => pic.Value != "ATEM"))
                {
                    var pictogram = new XElement("Piktogramm", "ATEM");
                    pictogramElements.Add(pictogram);
                }
                dbInstructionPictograms -= (int)Pictograms.RespiratoryOld1;
            }
            if (dbInstructionPictograms - (int)Pictograms.Hand >= 0)
            {
                var pictogram = new XElement("Piktogramm", "HAND");
                pictogramElements.Add(pictogram);
                dbInstructionPictograms -= (int)Pictograms.Hand;
            }
            if (dbInstructionPictograms != 0)
            {
                throw new ArgumentOutOfRangeException();
            }
            return pictogramElements.ToArray();
        }

        /// <summary>
        /// Renames known ids in every Text element of the block; for example both X13 and X17
        /// become X26. Inner Text elements have no TextID child, so SingleOrDefault gives null and
        /// no case matches.
        /// </summary>
        private static void RemapDoublePhrases(XElement correctInstructionBlockElement)
        {
            foreach (var phrase in correctInstructionBlockElement.Descendants("Text"))
            {
                var id = phrase.Descendants("TextID").SingleOrDefault();
                switch (id?.Value)
                {
                    case "G223":
                        id.Value = "G50";
                        break;
                    case "G227":
                        id.Value = "G41";
                        break;
                    case "G226":
                        id.Value = "G40";
                        break;
                    case "G238":
                        id.Value = "G239";
                        break;
                    case "X13":
                        id.Value = "X26";
                        break;
                    case "X17":
                        id.Value = "X26";
                        break;
                    case "T131":
                        id.Value = "T75";
                        break;
                    case "T130":
                        id.Value = "T74";
                        break;
                    case "P99":
                        id.Value = "H49";
                        break;
                }
            }
        }
        /// <summary>
        /// Powers of two; GetPictograms checks them from Access down to Hand, and the order of
        /// those checks sets the output order.
        /// </summary>
        private enum Pictograms
        {
            Hand = 1,
            RespiratoryOld1 = 2,
            Respiratory = 4,
            RespiratoryOld2 = 8,
            Eyes = 16,
            Visor = 32,
            Cross = 64,
            Fire = 128,
            Smoking = 256,
            Access = 512
        }
    }
}
