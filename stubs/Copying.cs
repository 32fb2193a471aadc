// Plain stand-in for the engineering host: the project, its transactions, an in-memory clipboard
// with its formatter, and the merger that pastes or drops copied objects. No undo of property
// values and no system clipboard. Not the host itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;

namespace Siemens.Welrator.Hmi.Utah.Framework
{
    public class CommandArgs
    {
        public CommandArgs(string commandID, params object[] arguments)
        {
            CommandID = commandID;
            Arguments = arguments;
        }

        public string CommandID { get; }
        public object[] Arguments { get; set; }
    }

    /// <summary>The open project: its objects, its clipboard and the names of its finished transactions.</summary>
    public class Project
    {
        public Project(ProjectContext projectContext)
        {
            ProjectContext = projectContext;
        }

        public ProjectContext ProjectContext { get; }
        public FormatterService FormatterService { get; } = new FormatterService();
        public List<string> Transactions { get; } = new List<string>();
    }

    public class RootObjectInfo
    {
        public RootObjectInfo(HmiObjectHandle handle)
        {
            Handle = handle;
        }

        public HmiObjectHandle Handle { get; }
    }

    public interface IProjectMerger
    {
        bool HasHmiObjects { get; }
        IList GetRootObjectInfos();
        IList GetRootObjects(string hmiType);
        void SetParent(IList handles, HmiObjectHandle parent);
        IList PasteObjects(IList handles);
    }

    public interface IProjectMergerDragDrop
    {
        void DropObjects(HmiObjectHandle parent, string name, IList rootObjectInfos, DragDropEffects effect);
    }

    /// <summary>Reads the objects that a data object carries and copies or moves them under a parent.</summary>
    public class ProjectMerger : IProjectMerger, IProjectMergerDragDrop
    {
        public const string ObjectsFormat = "UtahObjects";

        private readonly ProjectContext context;
        private readonly HmiObject[] copied;
        private readonly HmiObjectHandle[] handles;
        private readonly HmiObjectViewData viewData;
        private HmiObjectHandle newParent;

        /// <param name="viewData">The data of the grid that the objects are dropped on; null when there is none.</param>
        public ProjectMerger(ProjectContext context, IDataObject dataObject, HmiObjectViewData viewData)
        {
            this.context = context;
            this.viewData = viewData;
            copied = dataObject.GetData(ObjectsFormat) as HmiObject[] ?? new HmiObject[0];
            handles = copied.Select(o => o.Handle).ToArray();
        }

        public bool HasHmiObjects => handles.Length > 0;

        public IList GetRootObjectInfos() => handles.Select(h => new RootObjectInfo(h)).ToList();

        public IList GetRootObjects(string hmiType) => handles.Where(h => h.HmiType == hmiType).ToList();

        public void SetParent(IList handles, HmiObjectHandle parent) => newParent = parent;

        public IList PasteObjects(IList handles) => CopyObjects(handles.Cast<HmiObjectHandle>(), null);

        public void DropObjects(HmiObjectHandle parent, string name, IList rootObjectInfos, DragDropEffects effect)
        {
            IEnumerable<HmiObjectHandle> dropped = rootObjectInfos.Cast<RootObjectInfo>().Select(i => i.Handle);
            newParent = parent;
            List<IHmiObject> placed = new List<IHmiObject>();
            if (effect != DragDropEffects.Move)
            {
                placed.AddRange(CopyObjects(dropped, name).Cast<IHmiObject>());
            }
            else
            {
                foreach (HmiObject moved in dropped.Select(h => context.GetHmiObject(h.Id)).OfType<HmiObject>())
                {
                    HmiObjectHandle oldParent = moved.Parent;
                    if (oldParent != parent)
                    {
                        moved.Name = context.GetManager(moved.HmiType).UniqueName(parent, moved.Name);
                        moved.Parent = parent;
                        context.ChildrenChanged(oldParent);
                        context.ChildrenChanged(parent);
                    }
                    placed.Add(moved);
                }
            }
            // Each moved or copied object takes the last place of the grid it was dropped on.
            viewData?.MoveRows(placed, int.MaxValue);
        }

        private IList CopyObjects(IEnumerable<HmiObjectHandle> sources, string name)
        {
            ArrayList copies = new ArrayList();
            foreach (HmiObject source in sources.Select(h => copied.First(o => o.Id == h.Id)))
            {
                Dictionary<string, object> properties = source.Snapshot().Properties;
                properties.Remove("Name");
                copies.Add(context.GetManager(source.HmiType).CreateHmiObject(
                    newParent, string.IsNullOrEmpty(name) ? source.Name : name, properties));
            }
            return copies;
        }
    }
}

namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
    /// <summary>Groups changes under one undo label; the label is recorded on the project when it ends.</summary>
    public class TransactionHelper : IDisposable
    {
        private readonly string name;
        private readonly Framework.Project host;

        public TransactionHelper(string name, Framework.Project host)
        {
            this.name = name;
            this.host = host;
        }

        public void Dispose() => host.Transactions.Add(name);
    }

    public interface IUtahFormatter
    {
        IDataObject DataObject { get; }
        bool AddRootObjects(IList objects);
        void SetBaseData(IDataObject dataObject);
        bool CopyToClipboard(string commandID);
    }

    /// <summary>The project's in-memory clipboard and the formatters that fill it.</summary>
    public class FormatterService
    {
        private IDataObject clipboardData;

        /// <summary>The copied data; an empty data object while nothing was copied, as a system clipboard answers.</summary>
        public IDataObject GetClipboardData() => clipboardData ?? new DataObject();

        public void SetClipboardData(IDataObject dataObject) => clipboardData = dataObject;

        public IDataObject CreateDataObject() => new DataObject();

        public IUtahFormatter GetFormatter(ProjectContext context) => new UtahFormatter(this, context);

        private class UtahFormatter : IUtahFormatter
        {
            private readonly FormatterService service;
            private readonly ProjectContext context;
            private readonly List<HmiObject> roots = new List<HmiObject>();

            public UtahFormatter(FormatterService service, ProjectContext context)
            {
                this.service = service;
                this.context = context;
            }

            public IDataObject DataObject { get; private set; }

            /// <summary>Adds copies of the objects as they are now; false when one of them is not in the project.</summary>
            public bool AddRootObjects(IList objects)
            {
                foreach (IHmiObject hmiObject in objects)
                {
                    HmiObject live = context.GetHmiObject(hmiObject.Handle.Id) as HmiObject;
                    if (live == null)
                    {
                        return false;
                    }
                    roots.Add(live.Snapshot());
                }
                return true;
            }

            public void SetBaseData(IDataObject dataObject)
            {
                dataObject.SetData(Framework.ProjectMerger.ObjectsFormat, roots.ToArray());
                DataObject = dataObject;
            }

            public bool CopyToClipboard(string commandID)
            {
                service.SetClipboardData(DataObject);
                return DataObject != null;
            }
        }
    }
}
