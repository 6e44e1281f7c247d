/*
 * Pairs a list of user-field values with a list of their names; nothing in the struct checks that
 * both lists have the same length.
 */
using System.Collections.Generic;

namespace WINGIS2015GVZToWINGIS30.DbTypes
{
    struct DbUserFields
    {
        public List<string> UserFields { get; }
        public List<string> UserFieldsNames { get; }

        public DbUserFields(List<string> userFields, List<string> userFieldsNames)
        {
            UserFields = userFields;
            UserFieldsNames = userFieldsNames;
        }
    }
}
