// Plain stand-in for the engineering host: the grid control, its selection and its column-header
// help. It paints nothing. Not the host itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter;
using Siemens.Welrator.Hmi.Utah.Framework;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl
{
    public interface IGrid
    {
        object BaseControl { get; }
        IList<HmiObjectColumn> Columns { get; }
        Selection Selection { get; }
        IList Rows { get; }
        HmiObjectViewData GridData { get; }
    }

    public interface IGridElementAccess
    {
        Cell HitTest(Point clientPoint);
    }

    public class Cell
    {
        public Cell(HmiObjectColumn column, object row)
        {
            AssociatedColumn = column;
            Row = row;
        }

        public HmiObjectColumn AssociatedColumn { get; }
        public object Row { get; }
    }

    /// <summary>A block of cells: its columns (null for whole rows) and rows.</summary>
    public class AreaDescription
    {
        public AreaDescription(string[] columnIdentifiers, object[] rowIdentifiers)
        {
            ColumnIdentifiers = columnIdentifiers;
            RowIdentifiers = rowIdentifiers;
        }

        public string[] ColumnIdentifiers { get; set; }
        public object[] RowIdentifiers { get; set; }
    }

    public class Selection : IEnumerable
    {
        private readonly List<AreaDescription> areas;

        public Selection(params AreaDescription[] areas)
        {
            this.areas = areas.ToList();
        }

        public int Count => areas.Count;

        /// <summary>True when every area spans whole rows.</summary>
        public bool IsMultiRowsSelected(IList<HmiObjectColumn> columns) =>
            Count > 0 && areas.All(a => a.ColumnIdentifiers == null || a.ColumnIdentifiers.Length == columns.Count);

        /// <summary>The area that holds the default input row, or null.</summary>
        public AreaDescription DefaultRowSelection =>
            areas.FirstOrDefault(a => a.RowIdentifiers.Contains(Grid.DefaultInputRow));

        public IEnumerator GetEnumerator() => areas.GetEnumerator();
    }

    /// <summary>A grid over view data: columns side by side at a fixed width, then a default input row.</summary>
    public class Grid : Control, IGrid, IGridElementAccess
    {
        /// <summary>Row identifier of the empty row at the end that takes new input.</summary>
        public static readonly object DefaultInputRow = new object();
        public const int ColumnWidth = 100;
        public const int RowHeight = 20;

        public Grid(HmiObjectViewData gridData)
        {
            GridData = gridData;
            Columns = gridData.Columns;
            Selection = new Selection();
        }

        public object BaseControl => this;
        public IList<HmiObjectColumn> Columns { get; }
        public Selection Selection { get; set; }
        public IList Rows => GridData.Collection.Items.Concat(new[] { DefaultInputRow }).ToList();
        public HmiObjectViewData GridData { get; }
        public CopyPasteDragDropSupport ReproductionSupport { get; set; }

        public Cell HitTest(Point clientPoint)
        {
            int column = clientPoint.X / ColumnWidth;
            int row = clientPoint.Y / RowHeight;
            if (clientPoint.X < 0 || clientPoint.Y < 0 || column >= Columns.Count || row >= Rows.Count)
            {
                return null;
            }
            return new Cell(Columns[column], Rows[row]);
        }

        /// <summary>Runs an edit command ("Copy", "Cut", "Paste", "Delete", "Insert") on the selection.</summary>
        public bool DoEdit(object sender, CommandArgs args)
        {
            CopyPasteDragDropSupport support = ReproductionSupport;
            bool result;
            switch (args.CommandID)
            {
                case "Copy": result = support.DoEditCopy(sender, this, Selection, args); break;
                case "Cut": result = support.DoEditCut(sender, this, Selection, args); break;
                case "Paste": result = support.DoEditPaste(sender, this, Selection, args); break;
                case "Delete": result = support.DoEditDelete(sender, this, Selection, args); break;
                case "Insert": result = support.DoEditInsert(sender, this, Selection, args); break;
                default: throw new ArgumentException("Unknown command " + args.CommandID);
            }
            GridData.Collection.Refresh();
            return result;
        }

        /// <summary>Enables or disables the sender (a button or menu item) for an edit command.</summary>
        public bool UpdateUI(object sender, CommandArgs args)
        {
            CopyPasteDragDropSupport support = ReproductionSupport;
            switch (args.CommandID)
            {
                case "Copy": return support.DoEditCopyUpdateUI(sender, this, Selection, args);
                case "Cut": return support.DoEditCutUpdateUI(sender, this, Selection, args);
                case "Paste": return support.DoEditPasteUpdateUI(sender, this, Selection, args);
                case "Delete": return support.DoEditDeleteUpdateUI(sender, this, Selection, args);
                case "Insert": return support.DoEditInsertUpdateUI(sender, this, Selection, args);
                default: throw new ArgumentException("Unknown command " + args.CommandID);
            }
        }

        /// <summary>A drop onto the area: its row header (no columns), a body row or the default input row.</summary>
        public void DoDragDrop(AreaDescription area, DragEventArgs args)
        {
            ReproductionSupport.GridDragDrop(this, area, args);
            GridData.Collection.Refresh();
        }

        /// <summary>Fills the target rows of the source column from the source rows.</summary>
        public void DoAutoFillout(AreaDescription sourceArea, AreaDescription targetArea)
        {
            ReproductionSupport.GridAutoFillout(this, sourceArea, targetArea);
            GridData.Collection.Refresh();
        }
    }

    /// <summary>Gives the help text of the column under the mouse.</summary>
    public class ColumnHeaderHelpSupport
    {
        private readonly ResourceManager resourceManager;
        private readonly IHmiObject prototype;

        public ColumnHeaderHelpSupport(IGrid grid, ResourceManager resourceManager, IHmiObject prototype)
        {
            Grid = grid;
            this.resourceManager = resourceManager;
            this.prototype = prototype;
        }

        public IGrid Grid { get; }

        public virtual string GetHelpString(object sender, Point ptMouse)
        {
            Cell cell = ((IGridElementAccess)Grid).HitTest(((Control)Grid.BaseControl).PointToClient(ptMouse));
            return cell == null ? null : DoGetHelpString(prototype, cell.AssociatedColumn.Identifier, false);
        }

        /// <summary>The resource string named after the property, or after "&lt;HmiType&gt;_&lt;property&gt;".</summary>
        protected string DoGetHelpString(IHmiObject prototype, string propertyName, bool prefixWithType) =>
            resourceManager.GetString(prefixWithType ? prototype.HmiType + "_" + propertyName : propertyName);
    }
}
