/*
 * Lets a designer pick one of the recipe's configured paths from a drop-down list. EditValue reads
 * the recipe's path array, keeps the non-empty entries under contiguous keys from 0, fills a list
 * box sized to at most five rows, pre-selects the longest path that the current value starts with,
 * and returns the chosen text. The edSvc field is shared: EditValue opens the drop-down through it
 * and ValueChanged closes it, so a click or the Enter key ends the edit.
 */
namespace Siemens.Welrator.Hmi.Utah.Recipe
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;
    using Siemens.Welrator.Hmi.Utah.Common.Base;
    using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
    using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
    using ListBox = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ListBox;

    /// <summary>
    /// Property editor that shows the configured recipe paths
    /// in a drop-down list.
    /// </summary>
    public class UIRecipeEditor : UICeLocationEditor

    {
        /// <summary>
        /// Replaced on each EditValue call, so the click and key handlers always close the
        /// drop-down that the current call opened.
        /// </summary>
        private IWindowsFormsEditorService edSvc;

        /// <summary>
        /// Edits the value.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="provider">The provider.</param>
        /// <param name="value">The value.</param>
        /// <returns>edited value</returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            bool wasNull = false;
            // A null value is edited as an empty string; wasNull lets a drop-down closed with
            // nothing selected return null again rather than "".
            if (value == null)
            {
                wasNull = true;
                value = String.Empty;
            }
            if ((null != context) && (null != context.Instance) && (null != provider))
            {
                edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                if ((null != edSvc) && (value is string))
                {
                    Hashtable entryHashTable = new Hashtable();
                    IHmiObject recipeObject = HmiObjectHelper.IHmiObjectFromObject(context.Instance);

                    if ((null != recipeObject) && (TypeResolver.Recipe == recipeObject.HmiType))
                    {
                        IPropertyAccess recipeAccess = recipeObject.Proxy as IPropertyAccess;
                        if (null != recipeAccess)
                        {
                            string[] path = recipeAccess["PathValue"] as string[];
                            // j counts only the kept entries, so keys stay contiguous: paths {"A",
                            // "", "B"} become 0 -> "A" and 1 -> "B". The loops below rely on this,
                            // because they look up entries by index from 0 to Count - 1.
                            int j = 0;
                            for (int i = 0;  i < path.Length; i++)
                            {
                                if (path[i] != String.Empty)
                                {
                                    entryHashTable.Add(j++,path[i]);
                                }
                            }
                        }
                    }

                    ListBox listBox = new ListBox();
                    listBox.SelectionMode = SelectionMode.One;
                    listBox.BorderStyle = BorderStyle.None;
                    listBox.SetAutotestId("bbed20bc-e237-4dc0-aa61-e223057c1392");
                    listBox.KeyDown += ListBox_KeyDown;

                    Hashtable pathItems = new Hashtable();
                    for (int i = 0; i < entryHashTable.Count; i++)
                    {
                        pathItems.Add(i, new KeyValueListItem(i, entryHashTable[i] as string));
                    }

                    // Holds the Key of the pre-selected item, or -1 while no path matches the
                    // current value.
                    int key = -1;
                    using (Graphics g = listBox.CreateGraphics())
                    {
                        // Both the width and the single-row height come from measuring the first
                        // path.
                        Size size = g.MeasureString(entryHashTable[0] as string, listBox.Font).ToSize();
                        // calculate height -> maximum 5 rows
                        int row = 5;
                        if (entryHashTable.Count < row)
                        {
                            row = entryHashTable.Count;
                        }
                        // With 3 paths the list is 3 rows high; with 8 it stays at 5.
                        size.Height = size.Height * row;

                        listBox.Size = size;

                        listBox.SelectedItem = null;
                        for (int i = 0; i < pathItems.Count; i++)
                        {
                            listBox.Items.Add(pathItems[i]);
                            // An item is pre-selected when the current value starts with its text.
                            // With several matches, the longest one wins.
                            if (((string)value).StartsWith(((KeyValueListItem)listBox.Items[i]).DisplayText)
                                && (key < 0 || ((KeyValueListItem)pathItems[key]).DisplayText.Length <= ((KeyValueListItem)pathItems[i]).DisplayText.Length))
                            {
                                // The <= test means that a later item of equal length replaces an
                                // earlier match. For the value "A\B\C" with the paths "A" and
                                // "A\B", "A\B" ends up selected.
                                listBox.SelectedItem = pathItems[i];
                                key = ((KeyValueListItem)pathItems[i]).Key;
                            }
                        }

                    }

                    listBox.Click += new EventHandler(ValueChanged);
                    // DropDownControl returns only after the drop-down closes, so the selection
                    // read below is the user's final choice.
                    edSvc.DropDownControl(listBox);

                    if (null != listBox.SelectedItem)
                    {
                        // The value is replaced only when the user picks an item other than the
                        // pre-selected one, or when the value started out empty. Confirming the
                        // pre-selected prefix therefore keeps the longer current value: "A\B\C"
                        // does not shrink to "A\B".
                        if ((((KeyValueListItem)listBox.SelectedItem).Key != key) || ((string)value == String.Empty))
                        {
                            value = ((KeyValueListItem)listBox.SelectedItem).DisplayText;
                        }
                    }
                    else if (wasNull)
                    {
                        value = null;
                    }
                    listBox.Click -= new EventHandler(ValueChanged);
                    listBox.KeyDown -= ListBox_KeyDown;
                    listBox.Dispose();
                }
            }

            // When the context, provider or editor service is missing, or the value is not a
            // string, the value comes back unchanged (or as "" when it was null).
            return value;
        }

        private void ValueChanged(object sender, System.EventArgs e)
        {
            if(null != edSvc)
            {
                // Closing the drop-down makes the DropDownControl call in EditValue return.
                edSvc.CloseDropDown();
            }
        }

        private void ListBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter confirms the selected item, as a click does.
            if (e.KeyCode == Keys.Enter)
            {
                ValueChanged(sender, e);
            }
        }
    }

    /// <summary>
    /// Defines where the CE project file of the recipes is located.
    /// </summary>
    public enum RecipeCELocation
    {
        /// <summary>
        /// The project is on card 1.
        /// </summary>
        Card1 = 1,

        /// <summary>
        /// The project is on card 2.
        /// </summary>
        Card2 = 2,

        /// <summary>
        /// The project is on UNC path.
        /// </summary>
        Unc = 3
    }
}
