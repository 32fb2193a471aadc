// Plain stand-in for the engineering host: copy, paste, drag and drop, auto-fill and reordering
// support behind the grid. No painting and no system clipboard. Not the host itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.Framework;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter
{
    public delegate void AutoFilloutPlugin(IGrid grid, AreaDescription sourceArea, AreaDescription targetArea);

    public static class GridDebug
    {
        public static void AddMessageToLogFile(object sender, Exception exception) =>
            Console.Error.WriteLine(sender + ": " + exception.Message);
    }

    public class AutoFillOutEventArgs : EventArgs
    {
        public AutoFillOutEventArgs(AreaDescription sourceArea, AreaDescription targetArea)
        {
            SourceArea = sourceArea;
            TargetArea = targetArea;
        }

        public AreaDescription SourceArea { get; }
        public AreaDescription TargetArea { get; }
    }

    public class ReproductionResultArgs : EventArgs
    {
        public enum ReproductionOperation { PasteOperation }

        public ReproductionResultArgs(IList result, ReproductionOperation operation)
        {
            Result = result;
            Operation = operation;
        }

        public IList Result { get; }
        public ReproductionOperation Operation { get; }
    }

    /// <summary>Continues a value's trailing number: "Batch2" with step 2 gives "Batch4", then "Batch6".</summary>
    public class NumberSequencer
    {
        private readonly string prefix;
        private readonly int digits;
        private long number;

        public NumberSequencer(string value)
        {
            int start = value.Length;
            while (start > 0 && char.IsDigit(value[start - 1]))
            {
                start--;
            }
            prefix = value.Substring(0, start);
            digits = value.Length - start;
            number = digits > 0 ? long.Parse(value.Substring(start)) : 0;
        }

        public int Step { get; set; } = 1;

        public string NextValue()
        {
            number += Step;
            return prefix + number.ToString().PadLeft(digits, '0');
        }
    }

    public static class CopyPasteSupport
    {
        public static bool IsAllowed(DragDropEffects effect) => effect != DragDropEffects.None;

        /// <summary>Enables or disables the sender, a control or a tool strip item.</summary>
        public static void UpdateUiElements(object sender, CommandArgs commandArgs, bool enabled) =>
            sender?.GetType().GetProperty("Enabled")?.SetValue(sender, enabled);
    }

    /// <summary>Copy, cut, paste, delete, insert, drag and drop and auto-fill for the objects of one grid.</summary>
    public class CopyPasteDragDropSupport
    {
        protected IHmiObjects manager;
        protected ProjectContext context;
        protected HmiObjectHandle parent;
        protected ResourceManager myResourceManager;
        protected Project transactionHost;
        protected Selection targetSelection;
        protected IGrid targetGrid;

        /// <summary>The support the host builds for the grid that lists the parent's objects of the manager's type.</summary>
        public CopyPasteDragDropSupport(Project project, IHmiObjects manager, HmiObjectHandle parent, IGrid body)
        {
            transactionHost = project;
            context = project.ProjectContext;
            this.manager = manager;
            this.parent = parent;
            Body = body;
            myResourceManager = new ResourceManager(typeof(CopyPasteDragDropSupport));
            AutoFilloutColumnPlugins = new Dictionary<string, AutoFilloutPlugin>();
        }

        /// <summary>Takes over the state of another support, so that a specialised one can replace it.</summary>
        public CopyPasteDragDropSupport(CopyPasteDragDropSupport other)
        {
            transactionHost = other.transactionHost;
            context = other.context;
            manager = other.manager;
            parent = other.parent;
            Body = other.Body;
            myResourceManager = other.myResourceManager;
            AutoFilloutColumnPlugins = new Dictionary<string, AutoFilloutPlugin>(other.AutoFilloutColumnPlugins);
        }

        /// <summary>The auto-fill of each column, by column identifier.</summary>
        public Dictionary<string, AutoFilloutPlugin> AutoFilloutColumnPlugins { get; }

        protected HmiObjectHandle Parent => parent;
        protected string HmiType => manager.GetHmiPrototype().HmiType;
        protected IGrid Body { get; }
        protected Project MainProject => transactionHost;
        protected FormatterService FormatterService => transactionHost.FormatterService;

        #region Entry points for the grid

        public virtual bool DoEditCopyUpdateUI(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs) =>
            UpdateUI(sender, grid, targetSelection, commandArgs, CanEditCopy);

        public virtual bool DoEditCutUpdateUI(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs) =>
            UpdateUI(sender, grid, targetSelection, commandArgs, CanEditCut);

        public virtual bool DoEditDeleteUpdateUI(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs) =>
            UpdateUI(sender, grid, targetSelection, commandArgs, CanEditDelete);

        public virtual bool DoEditInsertUpdateUI(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs) =>
            UpdateUI(sender, grid, targetSelection, commandArgs, CanEditInsert);

        public virtual bool DoEditPasteUpdateUI(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs) =>
            UpdateUI(sender, grid, targetSelection, commandArgs, (s, a) => CopyPasteSupport.IsAllowed(
                CanPaste(grid, targetSelection, PrepareCommandArgsWithDataObject(FormatterService.GetClipboardData(), a))));

        /// <summary>Copies the first selected cell's text.</summary>
        public virtual bool DoEditCopy(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs)
        {
            SetTarget(grid, targetSelection);
            if (!CanEditCopy(sender, commandArgs))
            {
                return false;
            }
            AreaDescription area = targetSelection.Cast<AreaDescription>().First();
            AreaDescription cellArea = new AreaDescription(new[] { area.ColumnIdentifiers[0] }, new[] { area.RowIdentifiers[0] });
            IDataObject dataObject = GetDataObjectFromCommandArgs(commandArgs);
            IDataObject cellData = CreateDataObjectForCell(dataObject ?? FormatterService.CreateDataObject(), grid, cellArea, commandArgs);
            if (dataObject == null)
            {
                FormatterService.SetClipboardData(cellData);
            }
            return true;
        }

        public virtual bool DoEditCut(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs) =>
            CanEditCut(sender, commandArgs) && DoEditCopy(sender, grid, targetSelection, commandArgs)
            && DoEditDelete(sender, grid, targetSelection, commandArgs);

        /// <summary>Pastes text into the selected cells; a default input row gets a new object first.</summary>
        public virtual bool DoEditPaste(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs)
        {
            SetTarget(grid, targetSelection);
            CommandArgs args = PrepareCommandArgsWithDataObject(
                GetDataObjectFromCommandArgs(commandArgs) ?? FormatterService.GetClipboardData(), commandArgs);
            if (!CopyPasteSupport.IsAllowed(CanPaste(grid, targetSelection, args)))
            {
                return false;
            }
            using (new TransactionHelper(myResourceManager.GetString("PasteUndo"), transactionHost))
            {
                foreach (AreaDescription area in targetSelection)
                {
                    WriteText(grid, area, ((IDataObject)args.Arguments[0]).GetData(DataFormats.Text) as string);
                }
            }
            return true;
        }

        /// <summary>Deletes the objects of selected whole rows, or clears selected cells.</summary>
        public virtual bool DoEditDelete(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs)
        {
            SetTarget(grid, targetSelection);
            if (!CanEditDelete(sender, commandArgs))
            {
                return false;
            }
            using (new TransactionHelper(myResourceManager.GetString("DeleteUndo"), transactionHost))
            {
                foreach (AreaDescription area in targetSelection)
                {
                    if (IsCommandForRowArea(sender, commandArgs))
                    {
                        area.RowIdentifiers.Select(r => HmiObjectViewData.ConvertToIHmiObject(CheckForDefaultRowForPaste(r), context))
                            .Where(o => o != null).ToList().ForEach(o => o.Delete());
                    }
                    else
                    {
                        WriteText(grid, area, null);
                    }
                }
            }
            return true;
        }

        /// <summary>Inserts a new object, from the first selected row where there is one.</summary>
        public virtual bool DoEditInsert(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs)
        {
            SetTarget(grid, targetSelection);
            if (!CanEditInsert(sender, commandArgs))
            {
                return false;
            }
            AreaDescription first = targetSelection.Cast<AreaDescription>().FirstOrDefault();
            return grid.GridData.New(first == null ? null : CheckForDefaultRowForPaste(first.RowIdentifiers[0])) != null;
        }

        /// <summary>A drop onto a row header (the area has no columns), the default input row or a body row.</summary>
        public virtual void GridDragDrop(IGrid grid, AreaDescription area, DragEventArgs args)
        {
            SetTarget(grid, new Selection(area));
            if (area.ColumnIdentifiers == null)
            {
                if (CanDropUtahObjectsInRowHeader(grid, area, args))
                {
                    DropUtahObjectsInRowHeader(grid, area, args);
                }
            }
            else if (area.RowIdentifiers.Contains(Grid.DefaultInputRow))
            {
                if (area.ColumnIdentifiers.All(c => CanDropTextInBodyDefaultInputRowCell(grid, c, args)))
                {
                    WriteText(grid, area, args.Data.GetData(DataFormats.Text) as string);
                }
            }
            else
            {
                DropInBodyRow(grid, area, args);
            }
        }

        /// <summary>Auto-fill: Begin, the source column's plugin, End.</summary>
        public void GridAutoFillout(IGrid grid, AreaDescription sourceArea, AreaDescription targetArea)
        {
            AutoFillOutEventArgs args = new AutoFillOutEventArgs(sourceArea, targetArea);
            GridAutoFilloutBegin(grid, args);
            if (AutoFilloutColumnPlugins.TryGetValue(sourceArea.ColumnIdentifiers[0], out AutoFilloutPlugin plugin))
            {
                plugin(grid, sourceArea, targetArea);
            }
            GridAutoFilloutEnd(grid, args);
        }

        #endregion

        #region Rules and hooks

        protected virtual bool CanEditCopy(object sender, CommandArgs commandArgs) =>
            targetSelection != null && targetSelection.Count > 0;

        protected virtual bool CanEditCut(object sender, CommandArgs commandArgs) =>
            CanEditCopy(sender, commandArgs) && CanEditDelete(sender, commandArgs);

        protected virtual bool CanEditDelete(object sender, CommandArgs commandArgs) =>
            targetSelection != null && targetSelection.Count > 0;

        protected virtual bool CanEditInsert(object sender, CommandArgs commandArgs) => Body != null;

        /// <summary>Text may go into a cell of the default input row when its column is a property of the objects.</summary>
        protected virtual bool CanPasteTextInBodyDefaultInputRowCell(IGrid grid, string columnIdent, CommandArgs args) =>
            IsPrototypeProperty(columnIdent);

        protected virtual bool CanDropTextInBodyDefaultInputRowCell(IGrid grid, string columnIdent, DragEventArgs args) =>
            IsPrototypeProperty(columnIdent);

        protected virtual bool CanDropUtahObjectsInRowHeader(IGrid grid, AreaDescription area, DragEventArgs args) =>
            GetMerger(args.Data)?.GetRootObjects(HmiType).Count > 0;

        /// <summary>Copies or moves the dropped objects under this grid's parent.</summary>
        protected virtual void DropUtahObjectsInRowHeader(IGrid grid, AreaDescription area, DragEventArgs args)
        {
            IProjectMerger merger = GetMerger(args.Data);
            using (new TransactionHelper(myResourceManager.GetString("PasteUndo"), transactionHost))
            {
                ((IProjectMergerDragDrop)merger).DropObjects(parent, "", merger.GetRootObjectInfos(), args.Effect);
            }
        }

        /// <summary>Dropped text goes into the cells of the row.</summary>
        protected virtual void DropInBodyRow(IGrid grid, AreaDescription area, DragEventArgs args)
        {
            string text = args.Data.GetData(DataFormats.Text) as string;
            if (text != null)
            {
                WriteText(grid, area, text);
            }
        }

        protected virtual void GridAutoFilloutBegin(object sender, AutoFillOutEventArgs args)
        {
        }

        protected virtual void GridAutoFilloutEnd(object sender, AutoFillOutEventArgs args)
        {
        }

        /// <summary>The data object holds the cell's text.</summary>
        protected virtual IDataObject CreateDataObjectForCell(IDataObject dataObject, IGrid grid, AreaDescription cellArea, CommandArgs args)
        {
            object value = CellAttribute(grid, GetReferringObject(grid, cellArea), cellArea.ColumnIdentifiers[0]).ReadAttribute();
            dataObject.SetData(DataFormats.Text, Convert.ToString(value));
            return dataObject;
        }

        /// <summary>Copy when the data holds text and every default-input-row cell of the selection takes it.</summary>
        protected DragDropEffects CanPaste(IGrid grid, Selection selection, CommandArgs args)
        {
            IDataObject dataObject = GetDataObjectFromCommandArgs(args);
            if (dataObject == null || !(dataObject.GetData(DataFormats.Text) is string) || selection == null || selection.Count == 0)
            {
                return DragDropEffects.None;
            }
            foreach (AreaDescription area in selection)
            {
                if (area.ColumnIdentifiers == null || (area.RowIdentifiers.Contains(Grid.DefaultInputRow)
                    && !area.ColumnIdentifiers.All(c => CanPasteTextInBodyDefaultInputRowCell(grid, c, args))))
                {
                    return DragDropEffects.None;
                }
            }
            return DragDropEffects.Copy;
        }

        #endregion

        #region Helpers for the supports

        protected bool IsCommandForRowArea(object sender, CommandArgs commandArgs) =>
            targetSelection != null && targetGrid != null && targetSelection.IsMultiRowsSelected(targetGrid.Columns);

        protected object CheckForDefaultRowForPaste(object rowIdentifier) =>
            rowIdentifier == Grid.DefaultInputRow ? null : rowIdentifier;

        /// <summary>The object of the area's first row; null for the default input row.</summary>
        protected object GetReferringObject(IGrid grid, AreaDescription area) =>
            HmiObjectViewData.ConvertToIHmiObject(CheckForDefaultRowForPaste(area.RowIdentifiers[0]), context);

        protected IProjectMerger GetMerger(IDataObject dataObject) =>
            dataObject == null ? null : new ProjectMerger(context, dataObject, Body?.GridData);

        protected IDataObject GetDataObjectFromCommandArgs(CommandArgs commandArgs) =>
            commandArgs?.Arguments != null && commandArgs.Arguments.Length > 0 ? commandArgs.Arguments[0] as IDataObject : null;

        /// <summary>Makes the data object the command's only argument.</summary>
        protected CommandArgs PrepareCommandArgsWithDataObject(IDataObject dataObject, CommandArgs commandArgs)
        {
            commandArgs.Arguments = new object[] { dataObject };
            return commandArgs;
        }

        /// <summary>One area over all columns and rows of the selection's areas.</summary>
        protected Selection JoinAreasAndDefaultArea(Selection selection)
        {
            List<AreaDescription> areas = selection.Cast<AreaDescription>().ToList();
            if (areas.Count == 0 || areas.Any(a => a.ColumnIdentifiers == null))
            {
                return selection;
            }
            return new Selection(new AreaDescription(
                areas.SelectMany(a => a.ColumnIdentifiers).Distinct().ToArray(),
                areas.SelectMany(a => a.RowIdentifiers).Distinct().ToArray()));
        }

        /// <summary>Gives each sequencer a step of the number of sequencers, so that they interleave.</summary>
        protected void CalculateSequence(IList sequencers)
        {
            foreach (NumberSequencer sequencer in sequencers)
            {
                sequencer.Step = sequencers.Count;
            }
        }

        /// <summary>Names the target rows by continuing the source rows' names.</summary>
        protected void DoAutoFilloutNameColumn(IGrid grid, AreaDescription sourceArea, AreaDescription targetArea)
        {
            List<NumberSequencer> sequencers = sourceArea.RowIdentifiers
                .Select(r => HmiObjectViewData.ConvertToIHmiObject(CheckForDefaultRowForPaste(r), context))
                .Where(o => o != null).Select(o => new NumberSequencer(o.Name)).ToList();
            CalculateSequence(sequencers);
            using (new TransactionHelper(myResourceManager.GetString("PasteUndo"), transactionHost))
            {
                int index = 0;
                foreach (object row in targetArea.RowIdentifiers)
                {
                    IPropertyAccess target = HmiObjectViewData.ConvertToIHmiObject(CheckForDefaultRowForPaste(row), context) as IPropertyAccess;
                    if (target != null && sequencers.Count > 0)
                    {
                        target.SetProperty("Name", sequencers[index++ % sequencers.Count].NextValue());
                    }
                }
            }
        }

        private bool UpdateUI(object sender, IGrid grid, Selection selection, CommandArgs commandArgs, Func<object, CommandArgs, bool> check)
        {
            SetTarget(grid, selection);
            CopyPasteSupport.UpdateUiElements(sender, commandArgs, check(sender, commandArgs));
            return true;
        }

        private void SetTarget(IGrid grid, Selection selection)
        {
            targetGrid = grid;
            targetSelection = selection;
        }

        private bool IsPrototypeProperty(string name)
        {
            ((IPropertyAccess)manager.GetHmiPrototype()).GetProperty(name, out PropertyResults result);
            return result == PropertyResults.Success;
        }

        private ObjectAttribute CellAttribute(IGrid grid, object rowObject, string columnIdentifier) =>
            grid.GridData.ObjectAttributeFactory(rowObject, grid.Columns.First(c => c.Identifier == columnIdentifier).Member);

        /// <summary>Writes the text into the area's cells; a default input row gets a new object first.</summary>
        private void WriteText(IGrid grid, AreaDescription area, string text)
        {
            foreach (object row in area.RowIdentifiers)
            {
                object rowObject = row == Grid.DefaultInputRow ? grid.GridData.New(null) : row;
                foreach (string column in area.ColumnIdentifiers)
                {
                    CellAttribute(grid, rowObject, column).WriteAttribute(text);
                }
            }
        }

        #endregion
    }

    /// <summary>Adds reordering by dragging one grid's rows onto its body rows, with undo and redo of the last reorder.</summary>
    public class ChangeSortingSupport : CopyPasteDragDropSupport
    {
        private readonly string sortingColumn;
        private readonly bool redrawOnUndo;
        private IList<IHmiObject> orderBefore;
        private IList<IHmiObject> orderAfter;
        private List<IHmiObject> lastMoved;

        public ChangeSortingSupport(string sortingColumn, CopyPasteDragDropSupport reproductionSupport, bool redrawOnUndo)
            : base(reproductionSupport)
        {
            this.sortingColumn = sortingColumn;
            this.redrawOnUndo = redrawOnUndo;
        }

        /// <summary>Restores the order before the last reorder.</summary>
        public void Undo() => Restore(orderBefore, TriggerUndoRedraw);

        /// <summary>Applies the last reorder again.</summary>
        public void Redo() => Restore(orderAfter, TriggerRedoRedraw);

        /// <summary>A reorder needs objects of this grid's type, and the grid sorted by the sorting column.</summary>
        protected virtual bool ChangeSortingAllowed(IGrid grid, DragEventArgs args) =>
            GetMerger(args.Data)?.GetRootObjects(HmiType).Count > 0
            && (grid.GridData.Collection.MemberSelector.SorterString ?? "").StartsWith(sortingColumn + " ");

        protected virtual void ChangeSortingEnd(IHmiObject refObject, IList movedObjects, IList rootObjects, bool direction)
        {
        }

        protected virtual void TriggerUndoRedraw(IHmiObject triggerObject)
        {
        }

        protected virtual void TriggerRedoRedraw(IHmiObject triggerObject)
        {
        }

        /// <summary>Dragged rows of this grid move to the row they are dropped on.</summary>
        protected override void DropInBodyRow(IGrid grid, AreaDescription area, DragEventArgs args)
        {
            if (!ChangeSortingAllowed(grid, args))
            {
                base.DropInBodyRow(grid, area, args);
                return;
            }
            IList rootObjects = GetMerger(args.Data).GetRootObjects(HmiType);
            List<IHmiObject> moved = rootObjects.Cast<HmiObjectHandle>().Select(h => h.GetHmiObject(context)).Where(o => o != null).ToList();
            IHmiObject refObject = HmiObjectViewData.ConvertToIHmiObject(area.RowIdentifiers[0], context);
            orderBefore = grid.GridData.Collection.Items.ToList();
            int targetIndex = orderBefore.IndexOf(refObject);
            using (new TransactionHelper(myResourceManager.GetString("MoveUndo"), transactionHost))
            {
                orderAfter = grid.GridData.MoveRows(moved, targetIndex);
            }
            lastMoved = moved;
            ChangeSortingEnd(refObject, moved, rootObjects, targetIndex > orderBefore.IndexOf(moved[0]));
        }

        private void Restore(IList<IHmiObject> order, Action<IHmiObject> trigger)
        {
            if (order == null)
            {
                return;
            }
            Body.GridData.SetRowOrder(order);
            if (redrawOnUndo)
            {
                lastMoved.ForEach(trigger);
            }
            Body.GridData.Collection.Refresh();
        }
    }
}
