namespace Siemens.Welrator.Hmi.Utah.Recipe
{
    /// <summary>
    /// The manager of the recipe data records.
    /// </summary>
    public interface IRecipeDataManager
    {
        /// <summary>
        /// True while an auto-fill of the data grid runs.
        /// </summary>
        bool AutoFillOut { get; set; }
    }
}
