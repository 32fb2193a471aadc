/*
 * Checks parts that run in the designer and the property grid rather than in the editing grid: the
 * recipe view's designer sizing, the drop-down path editor, the editor form's resource-driven
 * layout, property names by culture and column header help. Each test builds only what it needs: a
 * design surface, a small project with one recipe, or a local helper. EditorHost stands in for the
 * property grid during a drop-down edit and records what the editor showed. HelpTexts returns
 * fixed help strings in place of real resources.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;
using Xunit;

namespace Siemens.Welrator.Hmi.Utah.Recipe.Tests
{
    public class HostedPartsTests
    {
        [Fact]
        public void DesignerRemovesTopAndBottomSizingOnlyForFitToSizeOnASmartDevice()
        {
            // A design surface hosting a form supplies the designer host, so creating the view
            // there also gives it its designer.
            using (DesignSurface surface = new DesignSurface(typeof(Form)))
            {
                IDesignerHost host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
                RecipeView view = (RecipeView)host.CreateComponent(typeof(RecipeView));
                RecipeViewDesigner designer = Assert.IsType<RecipeViewDesigner>(host.GetDesigner(view));
                SelectionRules sizing = SelectionRules.TopSizeable | SelectionRules.BottomSizeable;

                // Top and bottom sizing are removed only while both FitToSize and SmartDevice are
                // set; left sizing stays, and clearing either flag restores both.
                view.FitToSize = true;
                view.SmartDevice = true;
                Assert.Equal((SelectionRules)0, designer.SelectionRules & sizing);
                Assert.NotEqual((SelectionRules)0, designer.SelectionRules & SelectionRules.LeftSizeable);
                view.SmartDevice = false;
                Assert.Equal(sizing, designer.SelectionRules & sizing);
                view.SmartDevice = true;
                view.FitToSize = false;
                Assert.Equal(sizing, designer.SelectionRules & sizing);
            }
        }

        /// <summary>The property grid's side of a drop-down edit: it shows the list and picks as a user would.</summary>
        private class EditorHost : ITypeDescriptorContext, IWindowsFormsEditorService
        {
            public object Instance { get; set; }
            /// <summary>
            /// The list index to choose; a negative value makes no choice.
            /// </summary>
            public int Pick { get; set; } = -1;
            /// <summary>
            /// Shown and Preselected hold what the editor put in the list before any pick.
            /// </summary>
            public string[] Shown { get; private set; }
            public int Preselected { get; private set; }
            public bool Closed { get; private set; }
            public IContainer Container => null;
            public PropertyDescriptor PropertyDescriptor => null;
            public void OnComponentChanged() { }
            public bool OnComponentChanging() => true;
            /// <summary>
            /// Returns itself as the editor service, which is how the editor reaches
            /// DropDownControl and CloseDropDown.
            /// </summary>
            public object GetService(Type serviceType) => serviceType == typeof(IWindowsFormsEditorService) ? this : null;
            public void CloseDropDown() => Closed = true;
            public DialogResult ShowDialog(Form dialog) => DialogResult.None;

            public void DropDownControl(Control control)
            {
                // The editor must drop down a ListBox of KeyValueListItem entries, or these casts
                // throw.
                ListBox list = (ListBox)control;
                Shown = list.Items.Cast<KeyValueListItem>().Select(i => i.DisplayText).ToArray();
                Preselected = list.SelectedIndex;
                if (Pick >= 0)
                {
                    list.SelectedIndex = Pick;
                    // Calls the list's protected OnKeyDown with Enter through reflection to act as
                    // a user confirming the choice.
                    typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(list, new object[] { new KeyEventArgs(Keys.Enter) });
                }
            }
        }

        [Fact]
        public void PathEditorDropsDownTheConfiguredPathsAndReturnsTheChosenOne()
        {
            TestProject project = new TestProject();
            HmiRecipe recipe = project.AddRecipe("Mixing", 5);
            // Three configured paths, one of them empty.
            recipe["PathValue"] = new[] { "\\Storage Card\\Recipes", "", "\\USB\\Recipes" };
            PropertyDescriptor path = TypeDescriptor.GetProperties(recipe)["Path"];
            UITypeEditor editor = (UITypeEditor)path.GetEditor(typeof(UITypeEditor));
            EditorHost unchosen = new EditorHost { Instance = recipe };
            EditorHost chosen = new EditorHost { Instance = recipe, Pick = 0 };

            // Without a pick the current value comes back unchanged, with pick 0 the first listed
            // path, and a null value returns null.
            Assert.Equal("\\USB\\Recipes\\Mix", editor.EditValue(unchosen, unchosen, "\\USB\\Recipes\\Mix"));
            Assert.Equal("\\Storage Card\\Recipes", editor.EditValue(chosen, chosen, "\\USB\\Recipes\\Mix"));
            Assert.Null(editor.EditValue(unchosen, unchosen, null));

            Assert.IsType<UIRecipeEditor>(editor);
            Assert.Equal(UITypeEditorEditStyle.DropDown, editor.GetEditStyle(unchosen));
            // The empty path is left out of the list, and \USB\Recipes, the start of the current
            // value, is preselected at index 1 of that shorter list.
            Assert.Equal(new[] { "\\Storage Card\\Recipes", "\\USB\\Recipes" }, chosen.Shown);
            Assert.Equal(1, chosen.Preselected);
            Assert.True(chosen.Closed);
        }

        [Fact]
        public void EditorFormLaysOutItsRecipeControlsFromItsResources()
        {
            using (RecipeGridEditorForm form = new RecipeGridEditorForm())
            {
                // The controls are found by the names the form's resources give them, and the
                // positions, sizes, anchors and tags asserted below are read back from the same
                // resources.
                Control name = form.Controls["recipeControlName"];
                Control path = form.Controls["recipeControlPath"];

                Assert.Equal(new Point(12, 12), name.Location);
                Assert.Equal(new Size(260, 20), name.Size);
                Assert.Equal(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right, name.Anchor);
                Assert.True(name.Enabled);
                Assert.Equal("Name", name.Tag);
                Assert.Equal(new Point(12, 40), path.Location);
            }
            // A RecipeControl created on its own, outside the form, throws NullReferenceException.
            Assert.Throws<NullReferenceException>(() => new RecipeControl("recipeControlComment", "Comment"));
        }

        [Fact]
        public void CulturePropertyGivesDisplayNameAndCategoryOfTheBaseObjectsProperty()
        {
            TestProject project = new TestProject();
            // Names and categories come from the entry's own property descriptors, e.g.
            // RecipeIndex shows as Index in Recipe entry.
            CultureProperty names = new CultureProperty(project.AddEntry(project.AddRecipe("Mixing", 5), "Speed", 1));

            Assert.Equal("Index", names.GetDisplayName("RecipeIndex"));
            Assert.Equal("Recipe entry", names.GetCategory("RecipeIndex"));
            Assert.Equal("Display name", names.GetDisplayName("DisplayNameText"));
            // No base object, an unknown property, or an object whose converter exposes no
            // properties all give an empty string rather than null.
            Assert.Equal("", new CultureProperty().GetDisplayName("RecipeIndex"));
            Assert.Equal("", new CultureProperty().GetCategory("RecipeIndex"));
            Assert.Equal("", names.GetDisplayName("Unknown"));
            Assert.Equal("", names.GetCategory("Unknown"));
            CultureProperty unexposed = new CultureProperty(new Unexposed());
            Assert.Equal("", unexposed.GetDisplayName("Name"));
            Assert.Equal("", unexposed.GetCategory("Name"));
        }

        /// <summary>An object whose converter exposes no properties.</summary>
        [TypeConverter(typeof(TypeConverter))]
        private class Unexposed : HmiObject
        {
            /// <summary>
            /// The plain TypeConverter on this class is what leaves it with no properties to
            /// expose.
            /// </summary>
            public Unexposed() : base("Plain")
            {
            }
        }

        private class HelpTexts : ResourceManager
        {
            /// <summary>
            /// Only the keys Name and DisplayName have help text; every other key gives null.
            /// </summary>
            public override string GetString(string name, CultureInfo culture) =>
                name == "Name" ? "Unique name" : name == "DisplayName" ? "Text shown at runtime" : null;
        }

        [Fact]
        public void ColumnHelpGivesTheHelpOfThePropertyUnderTheMouse()
        {
            TestProject project = new TestProject();
            HmiRecipe recipe = project.AddRecipe("Mixing", 5);
            // Two columns here and one in the data grid, so the positions below land in different
            // columns of each.
            Grid entries = new Grid(new RecipeEntryViewData(project.Entries, recipe, new[]
            {
                new HmiObjectColumn("RecipeEntry_Name", "Name"), new HmiObjectColumn("RecipeEntry_DisplayName", "DisplayName"),
            }));
            Grid data = new Grid(new RecipeDataViewData(project.Data, recipe.Handle, new[] { new HmiObjectColumn("RecipeData_Name", "Name") }));
            // Each support maps a screen point to the column under it and looks up that column's
            // property in the given resources.
            RecipeColumnHeaderHelpSupport entryHelp = new RecipeColumnHeaderHelpSupport(entries, new HelpTexts(), project.Entries);
            RecipeColumnHeaderHelpSupport dataHelp = new RecipeColumnHeaderHelpSupport(data, new HelpTexts(), project.Data);

            // At x = 150 the entry grid gives the display name's help, at x = 250 no help (null),
            // and at x = 50 the data grid gives the name's help.
            Assert.Equal("Text shown at runtime", entryHelp.GetHelpString(entries, entries.PointToScreen(new Point(150, 5))));
            Assert.Null(entryHelp.GetHelpString(entries, entries.PointToScreen(new Point(250, 5))));
            Assert.Equal("Unique name", dataHelp.GetHelpString(data, data.PointToScreen(new Point(50, 5))));
        }
    }
}
