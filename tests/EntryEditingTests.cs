/*
 * Drives a grid of recipe entries through drag-and-drop reordering, undo and redo, move-up and
 * move-down checks, drops from other recipes, auto-fill and toolbar insert. The constructor builds
 * one recipe with four entries at indices 1 to 4. It also keeps the grid's reproduction support
 * cast to its entry type, so tests can call Undo, Redo and the move and toolbar members directly.
 * Drags are simulated by writing the dragged objects through the project's formatter into a data
 * object and handing the grid a drop area, and results are read as entry indices, grid rows and
 * recorded transactions.
 */
using System.Linq;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter;
using Siemens.Welrator.Hmi.Utah.Framework;
using Xunit;

namespace Siemens.Welrator.Hmi.Utah.Recipe.Tests
{
    public class EntryEditingTests
    {
        private readonly TestProject project = new TestProject();
        private readonly HmiRecipe recipe;
        /// <summary>
        /// Kept in creation order, so Indices reports where each original entry now sits even after
        /// reorders.
        /// </summary>
        private readonly HmiRecipeEntry[] entries;
        private readonly Grid grid;
        private readonly RecipeEntryReproductionSupport support;

        public EntryEditingTests()
        {
            recipe = project.AddRecipe("Mixing", 5);
            entries = Enumerable.Range(1, 4).Select(i => project.AddEntry(recipe, "Entry" + i, i)).ToArray();
            grid = EntryGrid(recipe);
            // The same object the grid uses; one test swaps the grid's support and uses this field
            // to put it back.
            support = (RecipeEntryReproductionSupport)grid.ReproductionSupport;
        }

        private Grid EntryGrid(HmiRecipe gridRecipe)
        {
            Grid entryGrid = new Grid(new RecipeEntryViewData(project.Entries, gridRecipe, new[]
            {
                new HmiObjectColumn("RecipeEntry_Name", "Name"),
                new HmiObjectColumn("RecipeEntry_DisplayName", "DisplayName"),
                new HmiObjectColumn("RecipeEntry_Tag", "Tag"),
            }));
            // The first argument matches the RecipeIndex property that the tests read to check
            // order.
            entryGrid.ReproductionSupport = new RecipeEntryReproductionSupport("RecipeIndex", gridRecipe,
                new CopyPasteDragDropSupport(project.Project, project.Entries, gridRecipe.Handle, entryGrid));
            return entryGrid;
        }

        private DragEventArgs Drag(DragDropEffects effect, params IHmiObject[] dragged)
        {
            // Packs the dragged objects as a real drag would: the formatter adds them as roots and
            // writes them into a fresh data object, which becomes the drag data with the given
            // effect both allowed and chosen, at position 0,0.
            IUtahFormatter formatter = project.Project.FormatterService.GetFormatter(project.Context);
            IDataObject data = new DataObject();
            formatter.AddRootObjects(dragged);
            formatter.SetBaseData(data);
            return new DragEventArgs(data, 0, 0, 0, effect, effect);
        }

        /// <summary>
        /// A single name cell, so a drop there targets that body row, unlike the header area with
        /// no columns in the limit test.
        /// </summary>
        private static AreaDescription BodyRow(object row) => new AreaDescription(new[] { "RecipeEntry_Name" }, new[] { row });

        private int[] Indices() => entries.Select(e => e.RecipeIndex).ToArray();

        [Fact]
        public void DraggingAnEntryOntoAnotherRowReordersTheRecipe()
        {
            // Dropping Entry3 onto Entry1 puts it first: Entry1 becomes 2, Entry2 3, Entry3 1,
            // Entry4 stays 4.
            grid.DoDragDrop(BodyRow(entries[0]), Drag(DragDropEffects.Move, entries[2]));

            Assert.Equal(new[] { 2, 3, 1, 4 }, Indices());
            Assert.Same(entries[2], grid.GridData.RowFromIndex(0));
            Assert.Equal(new[] { "Move" }, project.Project.Transactions);

            // A drag of two entries onto Entry4 and a drag of an entry from another recipe both
            // leave that order unchanged.
            grid.DoDragDrop(BodyRow(entries[3]), Drag(DragDropEffects.Move, entries[0], entries[1]));
            HmiRecipeEntry foreign = project.AddEntry(project.AddRecipe("Cooling", 5), "Foreign", 1);
            grid.DoDragDrop(BodyRow(entries[3]), Drag(DragDropEffects.Move, foreign));

            Assert.Equal(new[] { 2, 3, 1, 4 }, Indices());
        }

        [Fact]
        public void UndoAndRedoOfAReorderRestoreTheOrderAndTriggerRedraws()
        {
            // Dropping Entry1 onto Entry4 moves it last (4, 1, 2, 3); Undo restores 1, 2, 3, 4 and
            // sets only the undo redraw flag, and Redo reapplies 4, 1, 2, 3 and sets the redo
            // flag.
            grid.DoDragDrop(BodyRow(entries[3]), Drag(DragDropEffects.Move, entries[0]));

            support.Undo();
            Assert.Equal(new[] { 1, 2, 3, 4 }, Indices());
            Assert.True(entries[0].TriggerUndoRedraw);
            Assert.False(entries[0].TriggerRedoRedraw);
            support.Redo();
            Assert.Equal(new[] { 4, 1, 2, 3 }, Indices());
            Assert.True(entries[0].TriggerRedoRedraw);
        }

        [Fact]
        public void MovesNeedOneBlockOfSelectedRowsAwayFromTheEdge()
        {
            (object[] rows, bool up, bool down)[] cases =
            {
                (new object[] { entries[1], entries[2] }, true, true),
                (new object[] { entries[0] }, false, true),
                (new object[] { entries[3] }, true, false),
                (new object[] { entries[0], entries[2] }, false, false),
                (entries, false, false),
            };
            // Up needs the selected block away from the first row and down away from the last:
            // Entry2 and Entry3 go both ways, Entry1 only down, Entry4 only up, and neither the
            // gapped Entry1 and Entry3 nor all four rows can move.
            foreach (var c in cases)
            {
                grid.Selection = new Selection(new AreaDescription(null, c.rows));
                Assert.Equal((c.up, c.down), (support.CanMoveUp, support.CanMoveDown));
            }
            // An empty selection allows neither move.
            grid.Selection = new Selection();
            Assert.False(support.CanMoveUp || support.CanMoveDown);
        }

        [Fact]
        public void DropsFromOtherRecipesGoLastWithinTheLimitLabelledByDevice()
        {
            // A separate device object, so the far recipe sits under a different device than the
            // near one.
            IHmiObject farDevice = project.Devices.CreateHmiObject(HmiObjectHandle.Empty, "Far device");
            HmiRecipe far = project.AddRecipe("Far", 5, farDevice);
            HmiRecipeEntry[] farEntries = { project.AddEntry(far, "F1", 1), project.AddEntry(far, "F2", 2) };
            HmiRecipeEntry near = project.AddEntry(project.AddRecipe("Near", 5), "N1", 1);
            // No columns, so drops land on the header area rather than a body row.
            AreaDescription header = new AreaDescription(null, new object[] { entries[0] });

            grid.DoDragDrop(header, Drag(DragDropEffects.Move, entries[3]));
            // Copying both far entries would give 4 + 2 = 6 entries, and the count stays at 4.
            grid.DoDragDrop(header, Drag(DragDropEffects.Copy, farEntries));
            Assert.Equal(4, project.Context.GetChildren(recipe.Handle, TypeResolver.RecipeEntry).Count);
            // With the limit raised to 6, N1 moves in as the fifth entry and F2 is copied as the
            // sixth; the next copy of two would reach 8 and is refused, as is Insert.
            recipe.MaxNumberOfEntries = 6;
            grid.DoDragDrop(header, Drag(DragDropEffects.Move, near));
            grid.DoDragDrop(header, Drag(DragDropEffects.Copy, farEntries[1]));
            grid.DoDragDrop(header, Drag(DragDropEffects.Copy, farEntries));
            Assert.False(grid.DoEdit(null, new CommandArgs("Insert")));
            // A fresh recipe's grid accepts both far entries, giving it two rows and the last
            // Paste transaction.
            Grid emptyGrid = EntryGrid(project.AddRecipe("Empty", 5));
            emptyGrid.DoDragDrop(header, Drag(DragDropEffects.Copy, farEntries));

            // Entries from other recipes are appended after the existing ones even though they
            // were dropped on the first row, taking indices 5 and 6.
            Assert.Equal(new[] { "Entry1", "Entry2", "Entry3", "Entry4", "N1", "F2" }, grid.GridData.Collection.Items.Select(e => e.Name));
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, grid.GridData.Collection.Items.Select(e => ((HmiRecipeEntry)e).RecipeIndex));
            Assert.Equal(2, emptyGrid.GridData.GetRowCount());
            Assert.Equal(new[] { "Move", "Move", "Paste", "Paste" }, project.Project.Transactions);
        }

        [Fact]
        public void AutoFillContinuesDisplayNamesAndClearsTagsOnlyAfterAnEmptySourceTag()
        {
            entries[0].DisplayNameText = "Value1";
            entries[1].DisplayNameText = "Value2";
            // Entry1, Entry3 and Entry4 get a tag while Entry2's stays empty.
            entries[0].Tag = recipe.Handle;
            entries[2].Tag = recipe.Handle;
            entries[3].Tag = recipe.Handle;
            AreaDescription Area(string column, params object[] rows) => new AreaDescription(new[] { column }, rows);

            // Display names continue the numbered sequence: Value1, Value2 give Value3, Value4.
            grid.DoAutoFillout(Area("RecipeEntry_DisplayName", entries[0], entries[1]), Area("RecipeEntry_DisplayName", entries[2], entries[3]));
            // Source order matters: the empty Entry2 tag comes first and the last source, Entry1,
            // has a tag, so Entry3 keeps its tag.
            grid.DoAutoFillout(Area("RecipeEntry_Tag", entries[1], entries[0]), Area("RecipeEntry_Tag", entries[2]));
            Assert.False(entries[2].Tag.IsEmpty);
            // Now the empty tag is the last source, and both targets' tags are cleared.
            grid.DoAutoFillout(Area("RecipeEntry_Tag", entries[0], entries[1]), Area("RecipeEntry_Tag", entries[2], entries[3]));

            Assert.Equal(new[] { "Value3", "Value4" }, new[] { entries[2].DisplayNameText, entries[3].DisplayNameText });
            Assert.True(entries[2].Tag.IsEmpty && entries[3].Tag.IsEmpty);
        }

        [Fact]
        public void InsertFromTheToolBarAddsAnEntryWithinTheLimitAndOtherwiseFollowsTheBaseCheck()
        {
            CommandArgs insert = new CommandArgs("Insert");
            // A support built without a grid refuses Insert.
            grid.ReproductionSupport = new RecipeEntryReproductionSupport("RecipeIndex", recipe,
                new CopyPasteDragDropSupport(project.Project, project.Entries, recipe.Handle, null));
            Assert.False(grid.DoEdit(null, insert));
            grid.ReproductionSupport = support;
            support.ToolBar = true;

            // With ToolBar set, Insert adds a fifth entry and resets the flag, so the next Insert
            // falls back to the base check and is refused, leaving 4 + 1 = 5 rows.
            Assert.True(grid.DoEdit(null, insert));
            Assert.False(support.ToolBar);
            Assert.False(grid.DoEdit(null, insert));
            Assert.Equal(5, grid.GridData.GetRowCount());
        }
    }
}
