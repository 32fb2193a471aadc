/*
 * Holds one recipe record's comment, number, display name and values in the object's named
 * property store, with the values kept in one Hashtable keyed by entry name. That table is reached
 * only through the explicit IHmiRecipeData indexer. SetDefaultValues fills it from the recipe's
 * entries, so the record's Parent must be the recipe and its Context must already be set.
 */
namespace Siemens.Welrator.Hmi.Utah.Recipe
{
    using System.Collections;
    using Siemens.Welrator.Hmi.Utah.Common.Base;

    /// <summary>
    /// One data record of a recipe; its values are kept by entry name in the stored property
    /// "EntryHashtable".
    /// </summary>
    public class HmiRecipeData : HmiObject, IHmiRecipeData
    {
        private const string ColumnPrefix = "RecipeData_";

        public HmiRecipeData()
            : base(TypeResolver.RecipeData)
        {
            this["Comment"] = string.Empty;
            this["Number"] = 0;
            this["DisplayName"] = string.Empty;
            this["EntryHashtable"] = new Hashtable();
        }

        public string Comment
        {
            get { return (string)this["Comment"]; }
            set { this["Comment"] = value; }
        }

        public int Number
        {
            get { return (int)this["Number"]; }
            set { this["Number"] = value; }
        }

        public string DisplayNameText
        {
            get { return (string)this["DisplayName"]; }
            set { this["DisplayName"] = value; }
        }

        private Hashtable Values
        {
            get { return (Hashtable)this["EntryHashtable"]; }
        }

        string IHmiRecipeData.this[string entryName]
        {
            // The as-cast gives null both for an entry with no value and for a value that is not a
            // string.
            get { return Values[entryName] as string; }
            set { Values[entryName] = value; }
        }

        public void SetDefaultValues(int index)
        {
            // Context stays null until the record is added to a project, so calling this earlier
            // throws.
            foreach (IHmiObject hmiObject in Context.GetChildren(Parent, TypeResolver.RecipeEntry))
            {
                HmiRecipeEntry entry = (HmiRecipeEntry)hmiObject;
                // -1 selects every entry; index 2, for example, copies only the default of the
                // entry whose RecipeIndex is 2.
                if (index == -1 || entry.RecipeIndex == index)
                {
                    // A missing or non-string DefaultValue stores null.
                    Values[entry.Name] = entry["DefaultValue"] as string;
                }
            }
        }

        /// <summary>
        /// Maps a grid column identifier to the property name: "RecipeData_Name" gives "Name".
        /// </summary>
        public static string GetOriginalPropertyName(string columnIdentifier)
        {
            // "RecipeData_Number" gives "Number"; "Number" comes back as is, and a null identifier
            // throws.
            if (columnIdentifier.StartsWith(ColumnPrefix))
            {
                return columnIdentifier.Substring(ColumnPrefix.Length);
            }
            return columnIdentifier;
        }
    }
}
