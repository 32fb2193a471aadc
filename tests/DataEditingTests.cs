/*
 * Exercises copy, cut, paste, delete, insert and auto-fill on a grid of recipe data records,
 * driving the grid through its edit commands the way toolbar buttons would. The constructor builds
 * the fixture for each test: one recipe holding one entry and five records, with the first
 * record's entry value changed. DataGrid connects a grid to a view of one recipe's records and to
 * the reproduction support that carries out the edits. Assertions then read the record count from
 * the project context, the paste result handed back in the command arguments, and the list of
 * transactions the project recorded.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter;
using Siemens.Welrator.Hmi.Utah.Framework;
using Xunit;

namespace Siemens.Welrator.Hmi.Utah.Recipe.Tests
{
    public class DataEditingTests
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so each test gets its own project; all
        /// records, grids and recorded transactions live in it.
        /// </summary>
        private readonly TestProject project = new TestProject();
        private readonly HmiRecipe recipe;
        private readonly HmiRecipeData[] records;
        private readonly Grid grid;

        public DataEditingTests()
        {
            recipe = project.AddRecipe("Mixing", 5);
            project.AddEntry(recipe, "Speed", 1, "100");
            // Records Batch1 to Batch5 get numbers 1 to 5 and comments "comment 1" to "comment 5",
            // kept in creation order so records[0] is Batch1; the next line gives Batch1 a Speed
            // value of "150", differing from the entry's "100", so a copy can be checked for
            // carrying the record's own value.
            records = Enumerable.Range(1, 5).Select(i => project.AddData(recipe, "Batch" + i, i, "comment " + i)).ToArray();
            ((IHmiRecipeData)records[0])["Speed"] = "150";
            grid = DataGrid(recipe);
        }

        private Grid DataGrid(HmiRecipe gridRecipe)
        {
            // Four columns bound by property name over the given recipe's records; other tests
            // call this for a second recipe to get a grid that should refuse pasted rows.
            Grid dataGrid = new Grid(new RecipeDataViewData(project.Data, gridRecipe.Handle, new[]
            {
                new HmiObjectColumn("RecipeData_Name", "Name"),
                new HmiObjectColumn("RecipeData_DisplayName", "DisplayName"),
                new HmiObjectColumn("RecipeData_Number", "Number"),
                new HmiObjectColumn("RecipeData_Comment", "Comment"),
            }));
            // The support is attached after the grid exists because its copy-paste-drag-drop
            // helper is handed the grid itself, together with the project, the record store and
            // the recipe handle.
            dataGrid.ReproductionSupport = new RecipeDataReproductionSupport(project.Data,
                new CopyPasteDragDropSupport(project.Project, project.Data, gridRecipe.Handle, dataGrid));
            return dataGrid;
        }

        /// <summary>
        /// A null column list makes the area cover whole rows, while Cell covers one column of one
        /// row; the copied-cell test depends on this difference.
        /// </summary>
        private static Selection Rows(params object[] rows) => new Selection(new AreaDescription(null, rows));

        private static Selection Cell(string column, object row) => new Selection(new AreaDescription(new[] { column }, new[] { row }));

        /// <summary>
        /// Counts stored records through the context rather than grid rows, so deletes and pastes
        /// are checked against the objects themselves.
        /// </summary>
        private int RecordCount(HmiRecipe parent) => project.Context.GetChildren(parent.Handle, TypeResolver.RecipeData).Count;

        /// <summary>
        /// Lets the grid update a throwaway button for Paste and reads back whether the grid
        /// enabled it, the same state a real toolbar would show.
        /// </summary>
        private bool PasteEnabled(Grid target)
        {
            ToolStripButton button = new ToolStripButton();
            target.UpdateUI(button, new CommandArgs("Paste"));
            return button.Enabled;
        }

        [Fact]
        public void CopiedRowsPasteAsCopiesIntoTheSameRecipe()
        {
            grid.Selection = Rows(records[4]);
            // Nothing pasteable has been copied yet, so Paste starts disabled.
            Assert.False(PasteEnabled(grid));
            grid.Selection = Rows(records[0], records[1]);
            Assert.True(grid.DoEdit(null, new CommandArgs("Copy")));

            // Pasting the two copied rows onto Batch5 adds two records: 5 + 2 = 7.
            grid.Selection = Rows(records[4]);
            CommandArgs pasteArgs = new CommandArgs("Paste");
            Assert.True(PasteEnabled(grid));
            Assert.True(grid.DoEdit(null, pasteArgs));

            // The grid hands the paste outcome back in the command arguments; the first result
            // keeps Batch1's parent, comment, number 1 and Speed value 150, but not its name.
            ReproductionResultArgs result = Assert.IsType<ReproductionResultArgs>(pasteArgs.Arguments[0]);
            HmiRecipeData copy = (HmiRecipeData)result.Result[0];
            Assert.Equal(7, RecordCount(recipe));
            Assert.Equal(2, result.Result.Count);
            Assert.Equal(recipe.Handle, copy.Parent);
            Assert.NotEqual("Batch1", copy.Name);
            Assert.Equal("comment 1", copy.Comment);
            Assert.Equal(1, copy.Number);
            Assert.Equal("150", ((IHmiRecipeData)copy)["Speed"]);
            // Only successful edits are recorded, one transaction each named after its command;
            // the button updates add none.
            Assert.Equal(new[] { "Copy", "Paste" }, project.Project.Transactions);
        }

        [Fact]
        public void RowsFromAnotherRecipeAreNotPasted()
        {
            // A second recipe with its own grid, so the copy below puts a row of another recipe on
            // the clipboard.
            HmiRecipe other = project.AddRecipe("Cooling", 5);
            HmiRecipeData cooling = project.AddData(other, "Cool1", 1);
            Grid otherGrid = DataGrid(other);
            otherGrid.Selection = Rows(cooling);
            otherGrid.DoEdit(null, new CommandArgs("Copy"));

            grid.Selection = Rows(records[0]);

            // That row is refused both as a button state and as a command, and the count stays at
            // 5.
            Assert.False(PasteEnabled(grid));
            Assert.False(grid.DoEdit(null, new CommandArgs("Paste")));
            Assert.Equal(5, RecordCount(recipe));
        }

        [Fact]
        public void CutMovesRowsToTheClipboardAndDeleteIsRefusedWithTheDefaultRow()
        {
            ToolStripButton delete = new ToolStripButton();
            // Delete is disabled whenever the selection includes the default input row, even
            // alongside a real record.
            grid.Selection = Rows(records[1], Grid.DefaultInputRow);
            grid.UpdateUI(delete, new CommandArgs("Delete"));

            Assert.False(delete.Enabled);
            Assert.False(grid.DoEdit(null, new CommandArgs("Delete")));
            Assert.Equal(5, RecordCount(recipe));

            // Cut removes Batch1 and Delete removes Batch2, leaving 5 - 2 = 3; Batch1 is gone from
            // the context, yet its clipboard copy still pastes and brings the count to 4.
            grid.Selection = Rows(records[0]);
            Assert.True(grid.DoEdit(null, new CommandArgs("Cut")));
            grid.Selection = Rows(records[1]);
            Assert.True(grid.DoEdit(null, new CommandArgs("Delete")));

            Assert.Equal(3, RecordCount(recipe));
            Assert.Null(project.Context.GetHmiObject(records[0].Id));
            Assert.True(grid.DoEdit(null, new CommandArgs("Paste")));
            Assert.Equal(4, RecordCount(recipe));
            // The refused Delete earlier left no transaction.
            Assert.Equal(new[] { "Cut", "Delete", "Paste" }, project.Project.Transactions);
        }

        [Fact]
        public void CopiedCellCarriesTheRecipeIdAndOnlyANameCellOfAnotherRecipeRefusesIt()
        {
            // Copying a single comment cell also stores the source recipe's Id on the clipboard
            // under the support's RecipeId format.
            grid.Selection = Cell("RecipeData_Comment", records[0]);
            grid.DoEdit(null, new CommandArgs("Copy"));
            Grid otherGrid = DataGrid(project.AddRecipe("Cooling", 5));

            IDataObject copied = project.Project.FormatterService.GetClipboardData();
            Assert.Equal(recipe.Id, copied.GetData(RecipeDataReproductionSupport.RecipeId));
            // A name cell in the default input row of another recipe's grid refuses the paste,
            // while the same cell in the source grid accepts it.
            otherGrid.Selection = Cell("RecipeData_Name", Grid.DefaultInputRow);
            Assert.False(PasteEnabled(otherGrid));
            grid.Selection = Cell("RecipeData_Name", Grid.DefaultInputRow);
            Assert.True(PasteEnabled(grid));
            // A comment cell in the other grid's default input row accepts the paste, and its
            // first row then carries the copied comment.
            otherGrid.Selection = Cell("RecipeData_Comment", Grid.DefaultInputRow);
            Assert.True(otherGrid.DoEdit(null, new CommandArgs("Paste")));
            Assert.Equal("comment 1", ((HmiRecipeData)otherGrid.GridData.RowFromIndex(0)).Comment);
        }

        [Fact]
        public void WithoutDataManagerOrBodyRowsStillPasteAndInsertFollowsTheBaseCheck()
        {
            // The support is rebuilt with a null record store, and its helper gets a null grid.
            grid.ReproductionSupport = new RecipeDataReproductionSupport(null,
                new CopyPasteDragDropSupport(project.Project, project.Data, recipe.Handle, null));
            grid.Selection = Rows(records[0]);
            grid.DoEdit(null, new CommandArgs("Copy"));

            // Paste still adds a record (5 + 1 = 6) while Insert returns false.
            Assert.True(grid.DoEdit(null, new CommandArgs("Paste")));
            Assert.False(grid.DoEdit(null, new CommandArgs("Insert")));
            Assert.Equal(6, RecordCount(recipe));
        }

        [Fact]
        public void AutoFillContinuesDisplayNamesAndNumbers()
        {
            object[] sources = { records[0], records[1] };
            object[] targets = { records[2], records[3], records[4] };
            // The two sources are now numbered 1 and 10.
            records[1].Number = 10;
            // The targets' display names are cleared so the fill has to write them; the expected
            // Batch3 to Batch5 equal the targets' own record names.
            Array.ForEach(records.Skip(2).ToArray(), r => r.DisplayNameText = "");

            grid.DoAutoFillout(new AreaDescription(new[] { "RecipeData_DisplayName" }, sources), new AreaDescription(new[] { "RecipeData_DisplayName" }, targets));
            grid.DoAutoFillout(new AreaDescription(new[] { "RecipeData_Number" }, sources), new AreaDescription(new[] { "RecipeData_Number" }, targets));

            Assert.Equal(new[] { "Batch3", "Batch4", "Batch5" }, records.Skip(2).Select(r => r.DisplayNameText));
            // Numbers continue from the last source by one per target: 10 gives 11, 12, 13, not
            // the step from 1 to 10.
            Assert.Equal(new[] { 11, 12, 13 }, records.Skip(2).Select(r => r.Number));
            // Each fill is recorded as one Paste transaction.
            Assert.Equal(new[] { "Paste", "Paste" }, project.Project.Transactions);
        }

        [Fact]
        public void AutoFillOutIsSetWhileAFillRunsAndRowPastesThenDoNothing()
        {
            grid.Selection = Rows(records[0]);
            grid.DoEdit(null, new CommandArgs("Copy"));
            bool duringFill = false;
            bool pastedDuringFill = true;
            // A plugin registered for the comment column is called during that column's fill and
            // records, from inside it, whether the record store reports a fill in progress and
            // whether a row paste succeeds.
            grid.ReproductionSupport.AutoFilloutColumnPlugins["RecipeData_Comment"] = (g, source, target) =>
            {
                duringFill = project.Data.AutoFillOut;
                pastedDuringFill = grid.DoEdit(null, new CommandArgs("Paste"));
            };

            grid.DoAutoFillout(new AreaDescription(new[] { "RecipeData_Comment" }, new object[] { records[0] }), new AreaDescription(new[] { "RecipeData_Comment" }, new object[] { records[1] }));

            // The flag is set while the plugin runs and a row paste there returns false;
            // afterwards the flag is cleared again.
            Assert.True(duringFill);
            Assert.False(pastedDuringFill);
            Assert.False(project.Data.AutoFillOut);
            // A built-in display-name fill also leaves the flag cleared and adds no record.
            records[2].DisplayNameText = "";
            grid.DoAutoFillout(new AreaDescription(new[] { "RecipeData_DisplayName" }, new object[] { records[2] }), new AreaDescription(new[] { "RecipeData_DisplayName" }, new object[] { records[3] }));
            Assert.Equal("Batch4", records[3].DisplayNameText);
            Assert.False(project.Data.AutoFillOut);
            Assert.Equal(5, RecordCount(recipe));
        }
    }
}
