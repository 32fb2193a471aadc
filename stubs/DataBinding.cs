// Plain stand-in for the engineering host: grid data binding (view data over an object
// collection, cell bindings). Not the host itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding
{
    public class DataBindingException : Exception
    {
        public enum ReasonID { referringObjectNull, memberNotfound }

        public DataBindingException(string message, ReasonID reason) : base(message)
        {
            Reason = reason;
        }

        public ReasonID Reason { get; }
    }

    /// <summary>Binds a grid cell to one property of an object.</summary>
    public class ObjectAttribute
    {
        public ObjectAttribute(object obj, string memberName)
        {
            ReferringObject = obj;
            MemberName = memberName;
        }

        public object ReferringObject { get; }
        public string MemberName { get; }

        public virtual object ReadAttribute() => Access()[MemberName];

        public virtual void WriteAttribute(object obj) => Access().SetProperty(MemberName, obj);

        private IPropertyAccess Access()
        {
            IPropertyAccess access = ReferringObject as IPropertyAccess;
            if (access == null)
            {
                throw new DataBindingException("Referring object is null", DataBindingException.ReasonID.referringObjectNull);
            }
            return access;
        }
    }
}

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies
{
    public class MemberSelector
    {
        private readonly IHmiObjectCollection owner;
        private string sorterString;

        public MemberSelector(IHmiObjectCollection owner, string sorterString)
        {
            this.owner = owner;
            this.sorterString = sorterString;
        }

        /// <summary>Setting the sorter re-sorts the collection.</summary>
        public string SorterString
        {
            get => sorterString;
            set
            {
                sorterString = value;
                owner.Refresh();
            }
        }
    }

    public class CollectionAdapter
    {
        public CollectionAdapter(IHmiObjectCollection model)
        {
            Model = model;
        }

        public IHmiObjectCollection Model { get; }
    }

    public interface IHmiObjectCollection
    {
        HmiObjects Manager { get; }
        HmiObjectHandle Parent { get; }
        MemberSelector MemberSelector { get; }
        CollectionAdapter Adapter { get; }
        IList<IHmiObject> Items { get; }
        void Refresh();
    }

    /// <summary>The children of one parent, read from the manager and kept until Refresh.</summary>
    public class HmiObjectCollection : IHmiObjectCollection
    {
        public HmiObjectCollection(HmiObjects manager, HmiObjectHandle parent, string sorter)
        {
            Manager = manager;
            Parent = parent;
            Adapter = new CollectionAdapter(this);
            MemberSelector = new MemberSelector(this, sorter);
            Refresh();
        }

        public HmiObjects Manager { get; }
        public HmiObjectHandle Parent { get; }
        public MemberSelector MemberSelector { get; }
        public CollectionAdapter Adapter { get; }
        public IList<IHmiObject> Items { get; private set; }

        public void Refresh() => Items = Manager.GetChildren(Parent, MemberSelector.SorterString);
    }

    public class HmiObjectColumn
    {
        public HmiObjectColumn(string identifier, string member)
        {
            Identifier = identifier;
            Member = member;
        }

        public string Identifier { get; }
        public string Member { get; }
    }

    public class HmiObjectViewDataCreateEventArgs : EventArgs
    {
        public HmiObjectViewDataCreateEventArgs(object startingRowId)
        {
            StartingRowId = startingRowId;
        }

        public object StartingRowId { get; }
        public IHmiObject NewObject { get; set; }
    }

    /// <summary>Grid data whose rows are the objects of a collection.</summary>
    public class HmiObjectViewData
    {
        public HmiObjectViewData(IHmiObjectCollection dataCollection, HmiObjectColumn[] columns)
        {
            Collection = dataCollection;
            Columns = columns;
        }

        public IHmiObjectCollection Collection { get; }
        public HmiObjectColumn[] Columns { get; }

        public int GetRowCount() => Collection.Items.Count;

        public object RowFromIndex(int index) =>
            index >= 0 && index < Collection.Items.Count ? Collection.Items[index] : null;

        public IHmiObject ConvertToIHmiObject(object row) => ConvertToIHmiObject(row, Collection.Manager.Context);

        public static IHmiObject ConvertToIHmiObject(object row, ProjectContext context)
        {
            if (row is HmiObjectHandle handle)
            {
                return handle.GetHmiObject(context);
            }
            return row as IHmiObject;
        }

        public virtual ObjectAttribute ObjectAttributeFactory(object referredObject, string member) =>
            new ObjectAttribute(referredObject, member);

        /// <summary>The "New" command: creates an object, from the starting row where one is given.</summary>
        public IHmiObject New(object startingRow)
        {
            HmiObjectViewDataCreateEventArgs args = new HmiObjectViewDataCreateEventArgs(startingRow);
            OnCreate(args);
            Collection.Refresh();
            return args.NewObject;
        }

        protected virtual void OnCreate(HmiObjectViewDataCreateEventArgs args)
        {
            if (args.NewObject == null)
            {
                args.NewObject = Collection.Manager.CreateHmiObject(Collection.Parent, null);
            }
            SetSortIndex(args.NewObject, GetRowCount() + 1);
        }

        protected virtual int GetSortIndex(IHmiObject hmiObject) => Collection.Items.IndexOf(hmiObject);

        protected virtual void SetSortIndex(IHmiObject hmiObject, int newIndex)
        {
        }

        /// <summary>Moves the objects, in their order, to the given row and renumbers the rows 1..n.</summary>
        /// <returns>The rows in their new order.</returns>
        public IList<IHmiObject> MoveRows(IList<IHmiObject> movedObjects, int targetIndex)
        {
            List<IHmiObject> after = Collection.Items.OrderBy(GetSortIndex).Except(movedObjects).ToList();
            after.InsertRange(Math.Min(Math.Max(targetIndex, 0), after.Count), movedObjects);
            SetRowOrder(after);
            return after;
        }

        /// <summary>Renumbers the rows 1..n in the given order.</summary>
        public void SetRowOrder(IList<IHmiObject> rows)
        {
            for (int i = 0; i < rows.Count; i++)
            {
                SetSortIndex(rows[i], i + 1);
            }
        }
    }
}
