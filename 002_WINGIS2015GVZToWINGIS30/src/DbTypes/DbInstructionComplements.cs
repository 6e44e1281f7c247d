/*
 * Holds the operating-instruction columns of one substance as a reference type with get-only
 * properties. GvzDatabaseExtractor fills it from the be_ columns of the main query, and
 * GvzXmlBuilder writes its values into the BetranDaten element of each item.
 */
namespace WINGIS2015GVZToWINGIS30.DbTypes
{
    class DbInstructionComplements
    {
        public string Enterprise { get; }
        public string InstructionNo { get; }
        public string ConstructionSite { get; }
        public string EyeProtection { get; }
        public string HandProtection { get; }
        public string RespiratoryProtection { get; }
        public string BodyProtection { get; }
        public string SkinProtection { get; }
        public string Doctor { get; }
        public string AccidentPhone { get; }
        public string FirstAidPersonal { get; }
        public string Disposal1 { get; }
        public string Disposal2 { get; }

        /// <summary>
        /// All thirteen parameters are strings taken by position, so the argument order in
        /// GetComplements must match this list exactly; swapping two protection values would
        /// compile and silently move data into the wrong element.
        /// </summary>
        public DbInstructionComplements(string enterprise, string instructionNo, string constructionSite, string eyeProtection, string handProtection, string respiratoryProtection, string bodyProtection, string skinProtection, string doctor, string accidentPhone, string firstAidPersonal, string disposal1, string disposal2)
        {
            Enterprise = enterprise;
            InstructionNo = instructionNo;
            ConstructionSite = constructionSite;
            EyeProtection = eyeProtection;
            HandProtection = handProtection;
            RespiratoryProtection = respiratoryProtection;
            BodyProtection = bodyProtection;
            SkinProtection = skinProtection;
            Doctor = doctor;
            AccidentPhone = accidentPhone;
            FirstAidPersonal = firstAidPersonal;
            Disposal1 = disposal1;
            Disposal2 = disposal2;
        }
    }
}
