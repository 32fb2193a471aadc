namespace Siemens.Welrator.Hmi.Utah.Recipe
{
    /// <summary>
    /// One data record of a recipe: a value for each of the recipe's entries.
    /// </summary>
    public interface IHmiRecipeData
    {
        /// <summary>
        /// The record's value for the entry of that name.
        /// </summary>
        string this[string entryName] { get; set; }

        string Comment { get; set; }

        int Number { get; set; }

        string DisplayNameText { get; set; }

        /// <summary>
        /// Sets the value of the entry whose RecipeIndex is index, or of every entry for -1, to
        /// the entry's default value.
        /// </summary>
        void SetDefaultValues(int index);
    }
}
