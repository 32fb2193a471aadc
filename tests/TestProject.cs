/*
 * Builds an in-memory project for the recipe tests: one ProjectContext shared by a Project and by
 * managers for devices, recipes, entries and data records, plus one device made at construction.
 * The Add helpers create each object under its parent's handle and set the fields the tests check,
 * so recipes sit under a device and entries and data under a recipe.
 */
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Framework;

namespace Siemens.Welrator.Hmi.Utah.Recipe.Tests
{
    /// <summary>A project in the stand-in with a device and the recipe managers, as the host builds it.</summary>
    internal class TestProject
    {
        public readonly ProjectContext Context = new ProjectContext();
        public readonly Project Project;
        public readonly HmiObjects Devices;
        public readonly HmiObjects Recipes;
        public readonly HmiObjects Entries;
        public readonly RecipeDataManager Data;
        public readonly IHmiObject Device;

        public TestProject()
        {
            Project = new Project(Context);
            // Each manager is given a factory for its object type, and the casts in the Add
            // helpers rely on these factories.
            Devices = new HmiObjects(Context, () => new HmiObject("Device"));
            Recipes = new HmiObjects(Context, () => new HmiRecipe());
            Entries = new HmiObjects(Context, () => new HmiRecipeEntry());
            Data = new RecipeDataManager(Context);
            // The device is created with HmiObjectHandle.Empty as parent; AddRecipe falls back to
            // it when no device is passed.
            Device = Devices.CreateHmiObject(HmiObjectHandle.Empty, "Device");
        }

        public HmiRecipe AddRecipe(string name, int maxNumberOfEntries, IHmiObject device = null)
        {
            HmiRecipe recipe = (HmiRecipe)Recipes.CreateHmiObject((device ?? Device).Handle, name);
            recipe.MaxNumberOfEntries = maxNumberOfEntries;
            return recipe;
        }

        public HmiRecipeEntry AddEntry(HmiRecipe recipe, string name, int recipeIndex, string defaultValue = null)
        {
            HmiRecipeEntry entry = (HmiRecipeEntry)Entries.CreateHmiObject(recipe.Handle, name);
            entry.RecipeIndex = recipeIndex;
            entry.DisplayNameText = name + " value";
            // DefaultValue is written through the indexer and may be null; new data records take
            // their values for this entry from it.
            entry["DefaultValue"] = defaultValue;
            return entry;
        }

        public HmiRecipeData AddData(HmiRecipe recipe, string name, int number, string comment = "")
        {
            HmiRecipeData data = (HmiRecipeData)Data.CreateHmiObject(recipe.Handle, name);
            data.Number = number;
            data.Comment = comment;
            data.DisplayNameText = name;
            return data;
        }
    }
}
