namespace Siemens.Welrator.Hmi.Utah.Recipe
{
    using System.ComponentModel;
    using Siemens.Welrator.Hmi.Utah.Common.Base;

    /// <summary>
    /// One entry of a recipe; its default value is the stored property "DefaultValue".
    /// </summary>
    public class HmiRecipeEntry : HmiObject, IHmiRecipeEntry
    {
        private const string ColumnPrefix = "RecipeEntry_";

        public HmiRecipeEntry()
            : base(TypeResolver.RecipeEntry)
        {
            this["RecipeIndex"] = 0;
            this["DisplayName"] = string.Empty;
            this["Tag"] = HmiObjectHandle.Empty;
        }

        [DisplayName("Index")]
        [Category("Recipe entry")]
        public int RecipeIndex
        {
            get { return (int)this["RecipeIndex"]; }
            set { this["RecipeIndex"] = value; }
        }

        [DisplayName("Display name")]
        [Category("Recipe entry")]
        public string DisplayNameText
        {
            get { return (string)this["DisplayName"]; }
            set { this["DisplayName"] = value; }
        }

        public HmiObjectHandle Tag
        {
            get { return (HmiObjectHandle)this["Tag"]; }
            set { this["Tag"] = value; }
        }

        [Browsable(false)]
        public bool TriggerUndoRedraw { get; set; }

        [Browsable(false)]
        public bool TriggerRedoRedraw { get; set; }

        /// <summary>
        /// Maps a grid column identifier to the property name: "RecipeEntry_DisplayName" gives
        /// "DisplayName"; an identifier without the prefix comes back unchanged.
        /// </summary>
        public static string GetOriginalPropertyName(string columnIdentifier)
        {
            if (columnIdentifier.StartsWith(ColumnPrefix))
            {
                return columnIdentifier.Substring(ColumnPrefix.Length);
            }
            return columnIdentifier;
        }
    }
}
