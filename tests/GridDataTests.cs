/*
 * Tests the grid view data for recipe entries and recipe data records against a TestProject: row
 * order, creation through New with and without a starting row, the recipe's entry limit, default
 * values, and the binding of indexed Item columns through IndexedObjectAttribute. Each test builds
 * its own project, so tests share no objects beyond the column arrays.
 */
using System.Linq;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;
using Xunit;

namespace Siemens.Welrator.Hmi.Utah.Recipe.Tests
{
    public class GridDataTests
    {
        /// <summary>
        /// Each view gets a single name column; the tests read rows back through RowFromIndex
        /// rather than through the columns.
        /// </summary>
        private static readonly HmiObjectColumn[] EntryColumns = { new HmiObjectColumn("RecipeEntry_Name", "Name") };
        private static readonly HmiObjectColumn[] DataColumns = { new HmiObjectColumn("RecipeData_Name", "Name") };

        /// <summary>
        /// Collects the row names in view order, from index 0 to GetRowCount() - 1, casting each
        /// row to IHmiObject.
        /// </summary>
        private static string[] RowNames(HmiObjectViewData view) =>
            Enumerable.Range(0, view.GetRowCount()).Select(i => ((IHmiObject)view.RowFromIndex(i)).Name).ToArray();

        [Fact]
        public void EntriesListInRecipeIndexOrderAndNewTakesTheLastPlace()
        {
            TestProject project = new TestProject();
            HmiRecipe recipe = project.AddRecipe("Mixing", 5);
            project.AddEntry(recipe, "Alpha", 2);
            project.AddEntry(recipe, "Zulu", 1);
            RecipeEntryViewData view = new RecipeEntryViewData(project.Entries, recipe, EntryColumns);

            // Alpha (index 2) is added before Zulu (index 1), so this order shows the view sorts
            // by RecipeIndex, not by creation.
            Assert.Equal(new[] { "Zulu", "Alpha" }, RowNames(view));
            HmiRecipeEntry created = (HmiRecipeEntry)view.New(null);

            // The highest index so far is 2, so the new entry is expected to get 3 and to sit in
            // the last row, position 2.
            Assert.Equal(3, created.RecipeIndex);
            Assert.Same(created, view.RowFromIndex(2));
        }

        [Fact]
        public void NewAddsEntriesOnlyWhileTheRecipeHasRoom()
        {
            TestProject project = new TestProject();
            HmiRecipe recipe = project.AddRecipe("Mixing", 2);
            project.AddEntry(recipe, "Speed", 1);
            RecipeEntryViewData view = new RecipeEntryViewData(project.Entries, recipe, EntryColumns);

            Assert.NotNull(view.New(null));
            // A limit of 2 with one entry leaves room for one more: the first New returns an
            // entry, the second returns null and the count stays at 2.
            Assert.Null(view.New(null));
            Assert.Equal(2, view.GetRowCount());
        }

        [Fact]
        public void NewDataRecordFromAStartingRowCopiesCommentAndNumberAndTakesDefaultValues()
        {
            TestProject project = new TestProject();
            HmiRecipe recipe = project.AddRecipe("Mixing", 5);
            project.AddEntry(recipe, "Speed", 1, "100");
            project.AddEntry(recipe, "Temperature", 2, "20");
            HmiRecipeData batch = project.AddData(recipe, "Batch1", 7, "first");
            RecipeDataViewData view = new RecipeDataViewData(project.Data, recipe.Handle, DataColumns);

            // New from batch should copy its Comment and Number but take the entries' default
            // values and a fresh name; New(null) must still produce a non-empty name, and with
            // batch these make three rows.
            IHmiRecipeData created = (IHmiRecipeData)view.New(batch);
            IHmiObject plain = view.New(null);

            Assert.Equal(recipe.Handle, ((IHmiObject)created).Parent);
            Assert.NotEqual("Batch1", ((IHmiObject)created).Name);
            Assert.Equal("first", created.Comment);
            Assert.Equal(7, created.Number);
            Assert.Equal("100", created["Speed"]);
            Assert.Equal("20", created["Temperature"]);
            Assert.False(string.IsNullOrEmpty(plain.Name));
            Assert.Equal(3, view.GetRowCount());
        }

        [Fact]
        public void SetDefaultValuesForOneIndexResetsOnlyThatEntry()
        {
            TestProject project = new TestProject();
            HmiRecipe recipe = project.AddRecipe("Mixing", 5);
            project.AddEntry(recipe, "Speed", 1, "100");
            project.AddEntry(recipe, "Temperature", 2, "20");
            IHmiRecipeData data = project.AddData(recipe, "Batch1", 1);
            data["Speed"] = "1";
            data["Temperature"] = "2";

            // Index 2 is Temperature's RecipeIndex, so only it returns to its default "20" while
            // Speed keeps the written "1".
            data.SetDefaultValues(2);

            Assert.Equal("1", data["Speed"]);
            Assert.Equal("20", data["Temperature"]);
        }

        [Fact]
        public void ItemColumnBindsToTheRecordsValueForThatEntry()
        {
            TestProject project = new TestProject();
            HmiRecipe recipe = project.AddRecipe("Mixing", 5);
            HmiRecipeData data = project.AddData(recipe, "Batch1", 1);
            RecipeDataViewData view = new RecipeDataViewData(project.Data, recipe.Handle, DataColumns);

            // Item[Speed] names an indexed member, so the factory returns an
            // IndexedObjectAttribute whose write lands in the record's value for Speed, even
            // though this recipe has no Speed entry; a plain name such as Comment gets an
            // ObjectAttribute.
            ObjectAttribute value = view.ObjectAttributeFactory(data, "Item[Speed]");
            value.WriteAttribute("150");

            Assert.IsType<IndexedObjectAttribute>(value);
            Assert.Equal("150", ((IHmiRecipeData)data)["Speed"]);
            Assert.Equal("150", value.ReadAttribute());
            Assert.IsType<ObjectAttribute>(view.ObjectAttributeFactory(data, "Comment"));
        }

        [Fact]
        public void IndexedBindingRefusesAMissingObjectOrAMemberWithoutEntryHashtable()
        {
            TestProject project = new TestProject();
            HmiRecipeData data = project.AddData(project.AddRecipe("Mixing", 5), "Batch1", 1);

            // A null object fails with referringObjectNull; a path without the EntryHashtable[...]
            // form fails with memberNotfound, here on a write.
            DataBindingException noObject = Assert.Throws<DataBindingException>(() => new IndexedObjectAttribute(null, "EntryHashtable[Speed]").ReadAttribute());
            DataBindingException noMember = Assert.Throws<DataBindingException>(() => new IndexedObjectAttribute(data, "Speed").WriteAttribute("1"));

            Assert.Equal(DataBindingException.ReasonID.referringObjectNull, noObject.Reason);
            Assert.Equal(DataBindingException.ReasonID.memberNotfound, noMember.Reason);
        }
    }
}
