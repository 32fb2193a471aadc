/*
 * Adapts the grid's copy, cut, paste, delete and auto-fill handling to rows of recipe data that
 * belong to one parent recipe, Parent. Row copies and cell data objects are stamped with the
 * parent's Id under RecipeId. Row paste checks that stamp, or the live parent of each pasted root,
 * so that rows only go back into the recipe they came from. Each Do* entry point first stores the
 * selection and grid in targetSelection and targetGrid, which the Can* checks and the row helpers
 * then read, and it runs row changes inside one named undo transaction.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Collections;

using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.Framework;

namespace Siemens.Welrator.Hmi.Utah.Recipe
{
    public class RecipeDataReproductionSupport : CopyPasteDragDropSupport
    {
        #region Fields

        /// <summary>
        /// Stays null when the base manager field is null or the manager passed in is not an
        /// IRecipeDataManager; auto-fill is then not flagged and row pastes are not held back.
        /// </summary>
        IRecipeDataManager dataManager;

        /// <summary>
        /// The property that SetNumber writes during number auto-fill; the constructor fixes it to
        /// "Number".
        /// </summary>
        string numberPropertyName;

        /// <summary>
        /// One-shot flag: CanEditInsert allows the insert without asking the base and then clears
        /// the flag.
        /// </summary>
        bool toolBar = false;

        /// <summary>
        /// Data object key under which the parent recipe's Guid is stored; CanEditPaste and
        /// IsDifferentRecipe read it back.
        /// </summary>
        public const string RecipeId = "ParentRecipe_id";

        #endregion

        #region Constructors

        /// <summary>
        /// Auto-fill plugins are keyed by grid column identifier. They are registered only when the
        /// base manager field is set and the base exposes a plugin table.
        /// </summary>
        public RecipeDataReproductionSupport(IHmiObjects manager, CopyPasteDragDropSupport reproductionSupport) : base(reproductionSupport)
        {
            this.numberPropertyName = "Number";
            
            if (this.manager != null)
            {
                this.dataManager = manager as IRecipeDataManager;
                
                if (this.AutoFilloutColumnPlugins != null)
                {
                    this.AutoFilloutColumnPlugins["RecipeData_Name"] = new AutoFilloutPlugin(this.DoAutoFilloutNameColumn);
                    this.AutoFilloutColumnPlugins["RecipeData_DisplayName"] = new AutoFilloutPlugin(this.DoAutoFilloutDisplayNameColumn);
                    this.AutoFilloutColumnPlugins["RecipeData_Number"] = new AutoFilloutPlugin(this.DoAutoFilloutNumber);
                }
            }
        }

        #endregion

        #region Properties

        public bool ToolBar
        {
            set { toolBar = value; }
            get { return toolBar;}
        }
        #endregion

        #region Methods

        protected override bool CanEditInsert(object sender, CommandArgs commandArgs)
        {
            bool allowed = true;
            
            // The base check decides when the call does not come from the toolbar.
            if (!this.ToolBar)
            {
                allowed = base.CanEditInsert(sender, commandArgs);
                return allowed;
            }
            // Clearing the flag limits it to a single check; the next call goes through the base
            // again unless ToolBar is set anew.
            this.ToolBar = false;
            return allowed;
        }

        /// <summary>
        /// Dropping HMI objects on row headers is refused here, and DropUtahObjectsInRowHeader
        /// below does nothing.
        /// </summary>
        protected override bool CanDropUtahObjectsInRowHeader(IGrid grid, AreaDescription area, DragEventArgs args)
        {
            return false;            
        }

        protected override bool CanDropTextInBodyDefaultInputRowCell(IGrid grid, String columnIdent, DragEventArgs args)
        {
            // The base check works on the property name that GetOriginalPropertyName returns, not
            // on the grid's column identifier.
            columnIdent = HmiRecipeData.GetOriginalPropertyName(columnIdent);
            return base.CanDropTextInBodyDefaultInputRowCell(grid, columnIdent, args);
        }

        protected override bool CanPasteTextInBodyDefaultInputRowCell(IGrid grid, String columnIdent, CommandArgs args)
        {
            columnIdent = HmiRecipeData.GetOriginalPropertyName(columnIdent);
            if (columnIdent == "Name")
            {
                // Text copied from a cell of another recipe carries that recipe's Guid and may not
                // be pasted into the Name column. Text without the stamp is allowed.
                if (IsDifferentRecipe(args.Arguments[0] as IDataObject))
                {
                    return false;
                }
            }
            return base.CanPasteTextInBodyDefaultInputRowCell(grid, columnIdent, args);
        }

        protected override void GridAutoFilloutBegin(object sender, AutoFillOutEventArgs args)
        {
            if (this.dataManager != null)
            {
                // AutoFillOut stays true until GridAutoFilloutEnd, and DoEditPaste skips row
                // pastes while it is set.
                this.dataManager.AutoFillOut = true;
            }
            base.GridAutoFilloutBegin(sender, args);
        }

        protected override void GridAutoFilloutEnd(object sender, AutoFillOutEventArgs args)
        {
            if (this.dataManager != null)
            {
                // The flag is reset before the base ends the fill, so pastes after the fill run
                // normally.
                this.dataManager.AutoFillOut = false;
            }
            base.GridAutoFilloutEnd(sender, args);
        }

        private void DoAutoFilloutNumber(IGrid grid, AreaDescription sourceArea, AreaDescription targetArea)
        {
            // The target rows continue the last source row's number, one up per row.
            if (sourceArea.RowIdentifiers != null && 0 != sourceArea.RowIdentifiers.Length && targetArea.RowIdentifiers != null && 0 != targetArea.RowIdentifiers.Length)
            {
                // Only the last source row's number is used; the source rows before it are
                // ignored.
                IHmiRecipeData lastSource = HmiObjectViewData.ConvertToIHmiObject(this.CheckForDefaultRowForPaste(sourceArea.RowIdentifiers[sourceArea.RowIdentifiers.Length - 1]), context) as IHmiRecipeData;
                if (lastSource != null)
                {
                    Cursor tmpCursor = Cursor.Current;
                    Cursor.Current = Cursors.WaitCursor;
                    try
                    {
                        // All number changes form one undo step, labelled as a paste.
                        using (TransactionHelper helper = new TransactionHelper(this.myResourceManager.GetString("PasteUndo"), this.transactionHost))
                        {
                            // Example: the last source row has Number 5 and three target rows
                            // follow, so ++number gives them 6, 7 and 8. A target row that
                            // SetNumber cannot write still uses up its number.
                            int number = lastSource.Number;
                            foreach (object row in targetArea.RowIdentifiers)
                            {
                                SetNumber(HmiObjectViewData.ConvertToIHmiObject(this.CheckForDefaultRowForPaste(row), context), ++number);
                            }
                        }
                    }
                    finally
                    {
                        Cursor.Current = tmpCursor;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the display names of the target recipe data rows,
        /// continuing the sequences of the display names of the source rows.
        /// </summary>
        protected void DoAutoFilloutDisplayNameColumn(IGrid grid, AreaDescription sourceArea, AreaDescription targetArea)
        {
            // Works only when exactly one source column is selected and both areas have rows;
            // otherwise nothing changes.
            if (sourceArea.ColumnIdentifiers != null && 1 == sourceArea.ColumnIdentifiers.Length && sourceArea.RowIdentifiers != null && 0 != sourceArea.RowIdentifiers.Length && targetArea.RowIdentifiers != null && 0 != targetArea.RowIdentifiers.Length)
            {
                Cursor tmpCursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;
                try
                {
                    // A one-cell area in the source column. Its row is swapped for each target
                    // row, so GetReferringObject resolves the object behind that column in that
                    // row.
                    AreaDescription tempAreaSource = new AreaDescription(new string[] { sourceArea.ColumnIdentifiers[0] }, new object[] { sourceArea.RowIdentifiers[0] } );
                    ArrayList sequenceHelper = new ArrayList();
                    string name;

                    foreach (object row in sourceArea.RowIdentifiers)
                    {
                        IHmiRecipeData recipeData = HmiObjectViewData.ConvertToIHmiObject(row, context) as IHmiRecipeData;
                        if (recipeData != null)
                        {
                            name = recipeData.DisplayNameText;
                            // Rows with an empty or null display name add no sequence. If every
                            // source name is empty, sequenceHelper stays empty and the target rows
                            // stay unchanged.
                            if (name != String.Empty && name != null)
                            {
                                sequenceHelper.Add(new NumberSequencer(name));
                            }
                        }
                    }

                    CalculateSequence(sequenceHelper);

                    // All display name changes form one undo step, labelled as a paste.
                    using (TransactionHelper helper = new TransactionHelper(this.myResourceManager.GetString("PasteUndo"), this.transactionHost))
                    {
                        int index = 0;
                        foreach (object row in targetArea.RowIdentifiers)
                        {
                            tempAreaSource.RowIdentifiers = new object[] { row };
                            object referringObject = this.GetReferringObject(grid, tempAreaSource);
                            if (0 < sequenceHelper.Count && referringObject != null && referringObject is IHmiObject)
                            {
                                // Targets take the source sequencers in turn. With two named
                                // source rows, targets one, two and three use sequencers 0, 1 and
                                // 0. index advances only for rows that get a name, so a skipped
                                // row does not shift the cycle.
                                string newName = ((NumberSequencer)sequenceHelper[((index++) % sequenceHelper.Count)]).NextValue();
                                IHmiObject recipeData = ((IHmiObject)referringObject).BaseHmiObject;

                                if (recipeData != null)
                                {
                                    ((IHmiRecipeData)recipeData).DisplayNameText = newName;
                                }
                            }
                        }
                    }
                }
                finally
                {
                    Cursor.Current = tmpCursor;
                }
            }
        }

        /// <summary>
        /// Null rows, and rows whose base object does not implement IPropertyAccess, are left as
        /// they are.
        /// </summary>
        private void SetNumber(IHmiObject hmiObject, int newIndex)
        {
            if (hmiObject != null && hmiObject.BaseHmiObject is IPropertyAccess)
            {
                ((IPropertyAccess)hmiObject.BaseHmiObject).SetProperty(this.numberPropertyName, newIndex);
            }
        }

        protected override void DropUtahObjectsInRowHeader(IGrid grid, AreaDescription area, DragEventArgs args)
        {
        }
        
        protected override bool CanEditCopy(object sender, CommandArgs commandArgs)
        {
            bool allowed = false;
            
            // Copying whole rows is always offered; for cells the base decides.
            if (this.IsCommandForRowArea(sender, commandArgs))
            {
                allowed = true;
            }
            else
            {
                allowed = base.CanEditCopy(sender, commandArgs);
            }
            return allowed;
        }

        protected override bool CanEditDelete(Object sender, CommandArgs commandArgs)
        {
            bool allowed = false;

            // Delete is offered only for a selection that has no default input row selection; the
            // sender and command are not consulted.
            if (targetSelection != null && targetSelection.DefaultRowSelection == null)
            {
                allowed = true;
            }
            return allowed;
        }

        /// <summary>
        /// Returns 1 when the data object may be pasted and 0 otherwise. For rows, a stored Guid
        /// that differs from Parent.Id rejects the paste at once, and every root must be recipe
        /// data. A matching Guid accepts the roots by type alone; without a Guid, each root's
        /// parent is checked against Parent. Example: a matching Guid with two recipe data roots
        /// gives 1, but a third root of another type gives 0. An empty root list gives 0.
        /// </summary>
        protected int CanEditPaste(Object sender, CommandArgs commandArgs)
        {
            int returnValue = 0;

            IDataObject dataObject = commandArgs.Arguments[0] as IDataObject;
            
            if (this.IsCommandForRowArea(sender, commandArgs))
            {
                Object storedId = dataObject.GetData(RecipeDataReproductionSupport.RecipeId);
                // Set when the Guid matches, so the parent lookup below is skipped.
                bool finish = false;
                if (storedId is Guid)
                {
                    finish = true;
                    if ((Guid)storedId != this.Parent.Id)
                    {
                        return returnValue;
                    }
                }

                IList objectInfos = this.GetMerger(dataObject).GetRootObjectInfos();                
                for (int index = 0; index < objectInfos.Count; index++)
                {
                    RootObjectInfo rootObjectInfo = objectInfos[index] as RootObjectInfo;
                    if (TypeResolver.RecipeData != rootObjectInfo.Handle.HmiType)
                    {
                        returnValue = 0;
                        break;
                    }
                    else
                    {
                        if (finish)
                        {
                            returnValue = 1;
                        }
                        else if (this.manager != null)
                        {
                            // With no stored Guid, each root's live object is looked up and must
                            // have the same parent as this recipe; one of another recipe makes the
                            // whole paste fail. A root that no longer exists leaves the result
                            // unchanged.
                            IHmiObject rootObject = this.manager.GetHmiObject(rootObjectInfo.Handle.Id);
                            if (rootObject != null)
                            {
                                if (this.Parent.Id == rootObject.Parent.Id)
                                {
                                    returnValue = 1;
                                }
                                else
                                {
                                    returnValue = 0;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // Without a manager no parent lookup is possible, so recipe data roots
                            // are accepted by type alone.
                            returnValue = 1;
                        }
                    }
                }
            }
            else
            {
                // targetSelection is replaced by the joined areas before the base paste check runs
                // on it.
                targetSelection = this.JoinAreasAndDefaultArea(targetSelection);
                returnValue = (CopyPasteSupport.IsAllowed(base.CanPaste(targetGrid, targetSelection, commandArgs)) ? 1 : 0);
            }

            return returnValue;
        }

        /// <summary>
        /// Enables the delete command from CanEditDelete. The stored selection and grid are what
        /// DeleteSelectedRows later reads.
        /// </summary>
        public override bool DoEditDeleteUpdateUI(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs)
        {
            this.targetSelection = targetSelection;
            targetGrid = grid;
            CopyPasteSupport.UpdateUiElements(sender, commandArgs, this.CanEditDelete(sender, commandArgs));
            return true;
        }

        public override bool DoEditPasteUpdateUI(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs)
        {
            this.targetSelection = targetSelection;
            targetGrid = grid;           
            // The UI check always reads the clipboard, not a data object carried in the command
            // arguments.
            IDataObject dataObject = this.FormatterService.GetClipboardData();
            CommandArgs internalCommandArgs = this.PrepareCommandArgsWithDataObject(dataObject, commandArgs);

            // The command is enabled only for the result 1.
            CopyPasteSupport.UpdateUiElements(sender, commandArgs, (0 < this.CanEditPaste(sender, internalCommandArgs)));
            return true;
        }

        /// <summary>
        /// Row copies run CopySelectedRows inside a "CopyUndo" transaction under a wait cursor;
        /// cell copies go to the base. Returns false when copying is not allowed.
        /// </summary>
        public override bool DoEditCopy(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs)
        {
            bool result = false;

            this.targetSelection = targetSelection;
            targetGrid = grid;

            if (this.CanEditCopy(sender, commandArgs))
            {
                if (this.IsCommandForRowArea(sender, commandArgs))
                {
                    Cursor tmpCursor = Cursor.Current;
                    Cursor.Current = Cursors.WaitCursor;
                    try
                    {
                        using (TransactionHelper helper = new TransactionHelper(this.myResourceManager.GetString("CopyUndo"), this.transactionHost))
                        {
                            result = CopySelectedRows(commandArgs);
                        }
                    }
                    finally
                    {
                        Cursor.Current = tmpCursor;
                    }
                }
                else
                {
                    result = base.DoEditCopy(sender, grid, targetSelection, commandArgs);
                }
            }
            return result;
        }

        public override bool DoEditCut(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs)
        {
            bool result = false;

            this.targetSelection = targetSelection;
            targetGrid = grid;

            // CanEditCut is the inherited check. Cut works on whole rows only: without a multi-row
            // selection, CopySelectedRows returns false and nothing is deleted.
            if (this.CanEditCut(sender, commandArgs))
            {
                Cursor tmpCursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;
                try
                {
                    using (TransactionHelper helper = new TransactionHelper(this.myResourceManager.GetString("CutUndo"), this.transactionHost))
                    {
                        result = CutSelectedRows(commandArgs);
                    }
                }
                finally
                {
                    Cursor.Current = tmpCursor;
                }
            }
            return result;
        }

        public override bool DoEditPaste(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs)
        {
            bool result = false;

            this.targetSelection = targetSelection;
            targetGrid = grid;
            // A data object carried by the command, as from a drag, takes precedence over the
            // clipboard.
            IDataObject dataObject = base.GetDataObjectFromCommandArgs(commandArgs);

            if (dataObject == null)
            {
                dataObject = this.FormatterService.GetClipboardData();
            }

            CommandArgs internalCommandArgs = this.PrepareCommandArgsWithDataObject(dataObject, commandArgs);
            int pasteResult = this.CanEditPaste(sender, internalCommandArgs);
            // Only a result of exactly 1 pastes; 0 leaves everything unchanged and returns false.
            if (1 == pasteResult)
            {
                if (this.IsCommandForRowArea(sender, commandArgs))
                {
                    // While an auto-fill is running, row pastes do nothing and return false, which
                    // keeps the fill's own changes separate. Without a data manager no fill is
                    // marked, so the rows are pasted.
                    if (this.dataManager == null || !this.dataManager.AutoFillOut)
                    {
                        Cursor tmpCursor = Cursor.Current;
                        Cursor.Current = Cursors.WaitCursor;
                        try
                        {
                            using (TransactionHelper helper = new TransactionHelper(this.myResourceManager.GetString("PasteUndo"), this.transactionHost))
                            {
                                result = PasteSelectedRows(internalCommandArgs);
                            }
                        }
                        finally
                        {
                            Cursor.Current = tmpCursor;
                        }
                    }
                }
                else
                {
                    // Cell pastes go to the base with the original command arguments.
                    result = base.DoEditPaste(sender, grid, targetSelection, commandArgs);
                }
            }
            return result;
        }

        public override bool DoEditDelete(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs)
        {
            bool result = false;

            this.targetSelection = targetSelection;
            targetGrid = grid;

            if (this.CanEditDelete(sender, commandArgs))
            {
                Cursor tmpCursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;
                try
                {
                    using (TransactionHelper helper = new TransactionHelper(this.myResourceManager.GetString("DeleteUndo"), this.transactionHost))
                    {
                        result = DeleteSelectedRows();
                    }
                }
                finally
                {
                    Cursor.Current = tmpCursor;
                }
            }
            return result;
        }

        protected override IDataObject CreateDataObjectForCell(IDataObject dataObject, IGrid grid, AreaDescription cellArea, CommandArgs args)
        {
            IDataObject result = base.CreateDataObjectForCell(dataObject, grid, cellArea, args);
            // Cell data gets the same parent stamp as row copies;
            // CanPasteTextInBodyDefaultInputRowCell reads it through IsDifferentRecipe.
            result.SetData(RecipeDataReproductionSupport.RecipeId, this.Parent.Id);
            return result;
        }

        private bool IsDifferentRecipe(IDataObject dataObject)
        {
            if (dataObject != null)
            {
                Object storedId = dataObject.GetData(RecipeDataReproductionSupport.RecipeId);
                // A missing stamp, or a value of another type, counts as the same recipe.
                if (storedId != null && storedId is Guid)
                {
                    if ((Guid)storedId != this.Parent.Id)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private bool CutSelectedRows(CommandArgs commandArgs)
        {
            // Rows are deleted only after they have reached the clipboard or the data object, and
            // both steps run inside the caller's single transaction.
            bool result = CopySelectedRows(commandArgs);
            if (result)
            {
                result = DeleteSelectedRows();
            }
            return result;
        }

        private bool DeleteSelectedRows()
        {
            bool result = true;

            // Without a body, selection, grid or multi-row selection nothing is deleted, yet the
            // result is still true.
            if (this.Body == null || this.targetSelection == null || this.targetGrid == null || false == targetSelection.IsMultiRowsSelected(this.targetGrid.Columns))
            {
                return result;
            }

            foreach (AreaDescription selectArea in this.targetSelection)
            {
                foreach (object rowIdentifier in selectArea.RowIdentifiers)
                {
                    // Each selected row in every area is deleted through its HMI object; rows that
                    // give no object are passed over.
                    IHmiObject hmiObject = HmiObjectViewData.ConvertToIHmiObject(this.CheckForDefaultRowForPaste(rowIdentifier), context);
                    if (hmiObject != null)
                    {
                        hmiObject.Delete();
                    }
                }
                result = true;
            }

            return result;
        }
        
        private bool CopySelectedRows(CommandArgs commandArgs)
        {
            bool result = false;

            IDataObject dataObject = base.GetDataObjectFromCommandArgs(commandArgs);
            IDataObject dataObjectForReproductionSupport = dataObject;

            if (dataObjectForReproductionSupport == null)
            {
                dataObjectForReproductionSupport = FormatterService.CreateDataObject();
            }

            // Proceeds only when a selection and a grid exist and IsMultiRowsSelected holds for
            // the grid's columns. Otherwise the result stays false and no stamp is written.
            if (false == (this.targetSelection == null || this.targetGrid == null || false == targetSelection.IsMultiRowsSelected(this.targetGrid.Columns)))
            {
                IList sourceObjects = new ArrayList();
                Guid parentId = Guid.Empty;
                foreach (AreaDescription selectArea in this.targetSelection)
                {
                    foreach (object rowIdentifier in selectArea.RowIdentifiers)
                    {
                        IHmiObject hmiObject = HmiObjectViewData.ConvertToIHmiObject(this.CheckForDefaultRowForPaste(rowIdentifier), context);
                        if (hmiObject != null)
                        {
                            // Objects whose parent is itself recipe data are left out, so only
                            // rows whose parent is not recipe data are copied.
                            if (TypeResolver.RecipeData != hmiObject.Parent.HmiType)
                            {
                                // The stamp uses the parent of the first collected row; the
                                // parents of later rows are not compared.
                                if (parentId == Guid.Empty)
                                {
                                    parentId = hmiObject.Parent.Id;
                                }

                                sourceObjects.Add(hmiObject);
                            }
                        }
                    }
                }

                if (0 < sourceObjects.Count)
                {
                    IUtahFormatter utahFormatter = this.FormatterService.GetFormatter(this.MainProject.ProjectContext);
                    result = utahFormatter.AddRootObjects(sourceObjects);
                    // The parent stamp is written before the formatter takes the data object as
                    // base data, whether or not AddRootObjects succeeded.
                    dataObjectForReproductionSupport.SetData(RecipeDataReproductionSupport.RecipeId, parentId);
                    utahFormatter.SetBaseData(dataObjectForReproductionSupport);

                    if (result)
                    {
                        // With no data object in the command, the rows go to the clipboard;
                        // otherwise the formatter's data object replaces Arguments[0] for the
                        // caller.
                        if (dataObject == null && dataObjectForReproductionSupport != null)
                        {
                            result = utahFormatter.CopyToClipboard(commandArgs.CommandID);
                        }
                        else
                        {
                            commandArgs.Arguments[0] = utahFormatter.DataObject;
                        }
                    }
                }
            }
            return result;
        }
        
        /// <summary>
        /// Pastes the recipe data roots of the data object under Parent and returns true when at
        /// least one object was pasted. Roots of other types are dropped without notice.
        /// </summary>
        private bool PasteSelectedRows(CommandArgs args)
        {
            bool result = false;

            IDataObject dataObject = args.Arguments[0] as IDataObject;
            if (false == (this.targetSelection == null || this.targetGrid == null || false == targetSelection.IsMultiRowsSelected(this.targetGrid.Columns)))
            {
                IProjectMerger merger = this.GetMerger(dataObject);
                if (merger != null)
                {
                    IList infos = merger.GetRootObjectInfos();

                    if (false == this.Parent.IsEmpty && infos != null)
                    {
                        ArrayList objectHandles = new ArrayList();

                        for (int index = 0; index < infos.Count; index++)
                        {
                            RootObjectInfo info = infos[index] as RootObjectInfo;

                            if (TypeResolver.RecipeData == info.Handle.HmiType)
                            {
                                objectHandles.Add(info.Handle);
                            }
                        }

                        IList pastedObjects = null;
                        if (0 < objectHandles.Count)
                        {
                            // Reparenting before the paste puts every pasted row into this recipe,
                            // whichever recipe it was copied from.
                            merger.SetParent(objectHandles, this.Parent);
                            pastedObjects = merger.PasteObjects(objectHandles);
                            if (null != pastedObjects && 0 < pastedObjects.Count)
                            {
                                result = true;
                            }
                        }

                        // pastedObjects is still null here when no recipe data root was found.
                        ReproductionResultArgs pasteResultArgs = new ReproductionResultArgs(pastedObjects, ReproductionResultArgs.ReproductionOperation.PasteOperation);

                        ArrayList temporaryArgs = null;

                        if (null != args.Arguments)
                        {
                            temporaryArgs = new ArrayList(args.Arguments);
                        }
                        else
                        {
                            temporaryArgs = new ArrayList();
                        }

                        // The result arguments are inserted in front, so after the call
                        // Arguments[0] holds the ReproductionResultArgs and the data object moves
                        // to index 1.
                        temporaryArgs.Insert(0, pasteResultArgs);
                        args.Arguments = temporaryArgs.ToArray();
                    }
                }
            }
            return result;
        }

        #endregion
    }
}
