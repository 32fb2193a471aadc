namespace Siemens.Welrator.Hmi.Utah.Recipe
{
    using Siemens.Welrator.Hmi.Utah.Common.Base;

    /// <summary>
    /// One entry (one value) of a recipe.
    /// </summary>
    public interface IHmiRecipeEntry
    {
        string DisplayNameText { get; set; }

        HmiObjectHandle Tag { get; set; }

        bool TriggerUndoRedraw { set; }

        bool TriggerRedoRedraw { set; }
    }
}
