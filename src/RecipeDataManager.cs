namespace Siemens.Welrator.Hmi.Utah.Recipe
{
    using Siemens.Welrator.Hmi.Utah.Common.Base;

    /// <summary>
    /// Creates and lists the recipe data records.
    /// </summary>
    public class RecipeDataManager : HmiObjects, IRecipeDataManager
    {
        public RecipeDataManager(ProjectContext context)
            : base(context, () => new HmiRecipeData())
        {
        }

        public bool AutoFillOut { get; set; }
    }
}
