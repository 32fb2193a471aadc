// The start: does the engineering host's part. It builds a small project in the stand-in, creates
// the recipe classes as the host would and runs each job once, printing one line per job.
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Recipe;

namespace Example
{
    /// <summary>
    /// Runs the jobs in a fixed order over one shared project: J9 drags on the grid built for J6
    /// and fills the entry that J7's New returned, and J10 counts only the undo labels added after
    /// J9, so the jobs cannot be reordered or run alone.
    /// </summary>
    public static class Program
    {
        /// <summary>The property grid's drop-down service: the user picks the second path.</summary>
        private class DropDownService : ITypeDescriptorContext, IWindowsFormsEditorService
        {
            public object Instance { get; set; }
            /// <summary>
            /// Every item of the last drop-down, joined with ", "; null until DropDownControl has
            /// run.
            /// </summary>
            public string Offered { get; private set; }
            public IContainer Container => null;
            public PropertyDescriptor PropertyDescriptor => null;
            public void OnComponentChanged() { }
            public bool OnComponentChanging() => true;
            /// <summary>
            /// Answers only a request for the editor service, with itself; every other service type
            /// gets null.
            /// </summary>
            public object GetService(Type serviceType) => serviceType == typeof(IWindowsFormsEditorService) ? this : null;
            public void CloseDropDown() { }
            /// <summary>
            /// Shows no dialog and reports DialogResult.None, so an editor that needs a modal form
            /// gets no choice here.
            /// </summary>
            public DialogResult ShowDialog(Form dialog) => DialogResult.None;

            /// <summary>
            /// Acts as the user's pick without showing anything. The control must be a ListBox,
            /// else the cast throws, and it must hold at least two items, else setting
            /// SelectedIndex to 1 throws ArgumentOutOfRangeException.
            /// </summary>
            public void DropDownControl(Control control)
            {
                ListBox list = (ListBox)control;
                Offered = string.Join(", ", list.Items.Cast<object>());
                list.SelectedIndex = 1;
            }
        }

        /// <summary>
        /// Lists the view's rows in row order by Name, e.g. "Speed, Temperature"; a row that is not
        /// an IHmiObject makes the cast throw.
        /// </summary>
        private static string Names(HmiObjectViewData view) =>
            string.Join(", ", Enumerable.Range(0, view.GetRowCount()).Select(i => ((IHmiObject)view.RowFromIndex(i)).Name));

        /// <summary>
        /// Windows Forms controls, OLE drag-and-drop and the design surface expect a
        /// single-threaded apartment.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            // The project: a device, the recipe "Mixing" with two paths, two entries and two data records.
            ProjectContext context = new ProjectContext();
            Project project = new Project(context);
            // Each HmiObjects registers itself in the shared context under its prototype's type,
            // here "Device", "Recipe", "RecipeEntry" and "RecipeData"; a later manager of the same
            // type would replace the earlier one.
            HmiObjects devices = new HmiObjects(context, () => new HmiObject("Device"));
            HmiObjects recipes = new HmiObjects(context, () => new HmiRecipe());
            HmiObjects entryManager = new HmiObjects(context, () => new HmiRecipeEntry());
            RecipeDataManager dataManager = new RecipeDataManager(context);
            // An empty parent makes the device a root object, so its Device property returns the
            // device itself.
            IHmiObject device = devices.CreateHmiObject(HmiObjectHandle.Empty, "Panel");
            HmiRecipe recipe = (HmiRecipe)recipes.CreateHmiObject(device.Handle, "Mixing");
            recipe.MaxNumberOfEntries = 5;
            recipe["PathValue"] = new[] { "\\Storage Card\\Recipes", "\\USB\\Recipes" };
            // The name is first made unique among the recipe's entries, then each Hashtable pair
            // overwrites the constructor's default; RecipeIndex must be a boxed int, because its
            // getter casts to int.
            HmiRecipeEntry speed = (HmiRecipeEntry)entryManager.CreateHmiObject(recipe.Handle, "Speed",
                new Hashtable { { "RecipeIndex", 1 }, { "DefaultValue", "100" }, { "DisplayName", "Value1" } });
            HmiRecipeEntry temperature = (HmiRecipeEntry)entryManager.CreateHmiObject(recipe.Handle, "Temperature",
                new Hashtable { { "RecipeIndex", 2 }, { "DefaultValue", "20" }, { "DisplayName", "Value2" } });
            HmiRecipeData batch1 = (HmiRecipeData)dataManager.CreateHmiObject(recipe.Handle, "Batch1",
                new Hashtable { { "Number", 1 }, { "Comment", "first" } });
            HmiRecipeData batch2 = (HmiRecipeData)dataManager.CreateHmiObject(recipe.Handle, "Batch2",
                new Hashtable { { "Number", 2 }, { "Comment", "second" } });
            // Copies every entry's DefaultValue into the record, so both records hold Speed "100"
            // and Temperature "20". This must follow the entries' creation, because an entry added
            // later has no value and reads as null.
            batch1.SetDefaultValues(-1);
            batch2.SetDefaultValues(-1);

            // J1: the recipe view on a design surface, fit to size on a smart device.
            using (DesignSurface surface = new DesignSurface(typeof(Form)))
            {
                // CreateComponent builds the view together with the RecipeViewDesigner named by
                // its Designer attribute.
                IDesignerHost host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
                RecipeView view = (RecipeView)host.CreateComponent(typeof(RecipeView));
                // Both flags are set before SelectionRules is read, so J1 prints the rules for
                // this combination.
                view.FitToSize = true;
                view.SmartDevice = true;
                SelectionRules rules = ((ControlDesigner)host.GetDesigner(view)).SelectionRules;
                Console.WriteLine("J1 designer: " + host.GetDesigner(view).GetType().Name + ", fit to size on a smart device: " + rules);
            }

            // J2: the view type to its display text and back.
            TypeConverter converter = TypeDescriptor.GetConverter(typeof(ViewTypeEs));
            string text = converter.ConvertToString(ViewTypeEs.DataChange);
            Console.WriteLine("J2 converter: DataChange -> \"" + text + "\" -> " + converter.ConvertFromString(text));

            // J3: the recipe's Path in the property grid.
            UITypeEditor editor = (UITypeEditor)TypeDescriptor.GetProperties(recipe)["Path"].GetEditor(typeof(UITypeEditor));
            DropDownService dropDown = new DropDownService { Instance = recipe };
            // Whatever the editor returns is cast to string and stored in the recipe's "Path"
            // property, which starts as an empty string.
            recipe.Path = (string)editor.EditValue(dropDown, dropDown, recipe.Path);
            Console.WriteLine("J3 path editor: offered " + dropDown.Offered + "; chosen " + recipe.Path);

            // J4: the editor form and its controls.
            using (RecipeGridEditorForm form = new RecipeGridEditorForm())
            {
                Console.WriteLine("J4 property control: " + string.Join("; ", form.Controls.Cast<Control>()
                    .Select(c => c.Tag + " at " + c.Location.X + "," + c.Location.Y + " size " + c.Width + "x" + c.Height + " anchor " + c.Anchor)));
            }

            // J5: names of an entry's property.
            CultureProperty names = new CultureProperty(speed);
            Console.WriteLine("J5 property names: RecipeIndex is \"" + names.GetDisplayName("RecipeIndex") + "\" in \"" + names.GetCategory("RecipeIndex") + "\"");

            // J6 and J7: the entries grid, the help of the column under the mouse, and New, which adds an entry at the end.
            RecipeEntryViewData entryData = new RecipeEntryViewData(entryManager, recipe, new[]
            {
                new HmiObjectColumn("RecipeEntry_Name", "Name"), new HmiObjectColumn("RecipeEntry_DisplayName", "DisplayName"),
            });
            Grid entryGrid = new Grid(entryData);
            // J6: help of the column under the mouse in the entries grid.
            RecipeColumnHeaderHelpSupport help = new RecipeColumnHeaderHelpSupport(entryGrid,
                new ResourceManager("Example.ColumnHelp", typeof(Program).Assembly), entryManager);
            // PointToScreen turns the client point (150, 5) into the screen coordinates that the
            // help lookup takes.
            Console.WriteLine("J6 column help: " + help.GetHelpString(entryGrid, entryGrid.PointToScreen(new Point(150, 5))));

            IHmiObject added = entryData.New(null);
            Console.WriteLine("J7 entries: " + Names(entryData) + "; New gave " + added.Name + " with RecipeIndex " + ((HmiRecipeEntry)added).RecipeIndex);

            // J8: the data grid; New from Batch1, and the Speed column of Batch2.
            RecipeDataViewData dataView = new RecipeDataViewData(dataManager, recipe.Handle, new[]
            {
                new HmiObjectColumn("RecipeData_Name", "Name"), new HmiObjectColumn("RecipeData_Number", "Number"),
            });
            // This is typed as IHmiRecipeData because HmiRecipeData implements the value indexer
            // only explicitly; fromBatch1["Speed"] gives null when the record holds no string for
            // Speed.
            IHmiRecipeData fromBatch1 = (IHmiRecipeData)dataView.New(batch1);
            // Batch2's Speed held "100" from SetDefaultValues; it is written as "120" and read
            // back in the print below.
            dataView.ObjectAttributeFactory(batch2, "Item[Speed]").WriteAttribute("120");
            Console.WriteLine("J8 data: " + Names(dataView) + "; New from Batch1 has comment \"" + fromBatch1.Comment + "\", number "
                + fromBatch1.Number + ", Speed " + fromBatch1["Speed"] + "; Item[Speed] of Batch2 reads "
                + dataView.ObjectAttributeFactory(batch2, "Item[Speed]").ReadAttribute());

            // J9: drag Temperature onto Speed's row, then auto-fill the display names.
            RecipeEntryReproductionSupport entrySupport = new RecipeEntryReproductionSupport("RecipeIndex", recipe,
                new CopyPasteDragDropSupport(project, entryManager, recipe.Handle, entryGrid));
            entryGrid.ReproductionSupport = entrySupport;
            IUtahFormatter formatter = project.FormatterService.GetFormatter(context);
            // AddRootObjects stores a detached snapshot of Temperature, and SetBaseData puts the
            // snapshots into the data object under ProjectMerger.ObjectsFormat. The order matters,
            // because SetBaseData takes the list as it is at that moment.
            IDataObject dragged = new DataObject();
            formatter.AddRootObjects(new[] { temperature });
            formatter.SetBaseData(dragged);
            // The drop target is Speed's row in the Name column; both the allowed and the current
            // effect are Move, with no key state and position 0, 0.
            entryGrid.DoDragDrop(new AreaDescription(new[] { "RecipeEntry_Name" }, new object[] { speed }),
                new DragEventArgs(dragged, 0, 0, 0, DragDropEffects.Move, DragDropEffects.Move));
            // The source cells are the display names of Speed and Temperature, "Value1" and
            // "Value2"; the target is the entry added in J7.
            entryGrid.DoAutoFillout(new AreaDescription(new[] { "RecipeEntry_DisplayName" }, new object[] { speed, temperature }),
                new AreaDescription(new[] { "RecipeEntry_DisplayName" }, new object[] { added }));
            Console.WriteLine("J9 entries editing: after dragging Temperature onto Speed: " + Names(entryData)
                + "; auto-filled display name " + ((HmiRecipeEntry)added).DisplayNameText);

            // J10: copy Batch1 and Batch2, paste them, then auto-fill the numbers of the copies.
            Grid dataGrid = new Grid(dataView);
            dataGrid.ReproductionSupport = new RecipeDataReproductionSupport(dataManager,
                new CopyPasteDragDropSupport(project, dataManager, recipe.Handle, dataGrid));
            // Transactions holds the labels of finished transactions; the print below skips those
            // recorded before J10.
            int stepsBefore = project.Transactions.Count;
            dataGrid.Selection = new Selection(new AreaDescription(null, new object[] { batch1, batch2 }));
            dataGrid.DoEdit(null, new CommandArgs("Copy"));
            // Created with no arguments, so Arguments is an empty array. The paste handling must
            // replace it with a ReproductionResultArgs, or the read below throws.
            CommandArgs paste = new CommandArgs("Paste");
            dataGrid.DoEdit(null, paste);
            object[] copies = ((ReproductionResultArgs)paste.Arguments[0]).Result.Cast<object>().ToArray();
            // The source numbers are those given to Batch1 and Batch2 at creation, 1 and 2; the
            // targets are the pasted copies.
            dataGrid.DoAutoFillout(new AreaDescription(new[] { "RecipeData_Number" }, new object[] { batch1, batch2 }),
                new AreaDescription(new[] { "RecipeData_Number" }, copies));
            Console.WriteLine("J10 data editing: after copy and paste: " + Names(dataView) + "; numbers of the copies "
                + string.Join(", ", copies.Cast<IHmiRecipeData>().Select(c => c.Number)) + "; undo steps " + string.Join(", ", project.Transactions.Skip(stepsBefore)));
        }
    }
}
