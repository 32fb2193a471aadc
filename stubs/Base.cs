// Plain stand-in for the engineering host: the object model (handles, objects, managers and the
// project context) that the recipe classes use. Not the host itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
    public enum PropertyResults { Success, InvalidType }

    public static class TypeResolver
    {
        public const string Recipe = "Recipe";
        public const string RecipeEntry = "RecipeEntry";
        public const string RecipeData = "RecipeData";
    }

    public interface IPropertyAccess
    {
        object this[string name] { get; set; }
        object GetProperty(string name, out PropertyResults result);
        PropertyResults SetProperty(string name, object value);
    }

    public interface IHmiObject
    {
        string Name { get; }
        string HmiType { get; }
        HmiObjectHandle Handle { get; }
        HmiObjectHandle Parent { get; }
        IHmiObject Device { get; }
        IHmiObject BaseHmiObject { get; }
        object Proxy { get; }
        void Delete();
    }

    public interface IHmiObjects
    {
        IHmiObject GetHmiPrototype();
        IHmiObjectCollection GetHmiObjectCollection(string filter, HmiObjectHandle parent, string sorter);
        IHmiObject CreateHmiObject(HmiObjectHandle parent, string name);
        IHmiObject CreateHmiObject(HmiObjectHandle parent, string name, IDictionary properties);
        IHmiObject GetHmiObject(Guid id);
    }

    /// <summary>Identifies an object of the project by its id and type; equal handles name the same object.</summary>
    public struct HmiObjectHandle
    {
        public static readonly HmiObjectHandle Empty = new HmiObjectHandle();

        public HmiObjectHandle(Guid id, string hmiType)
        {
            Id = id;
            HmiType = hmiType;
        }

        public Guid Id { get; }
        public string HmiType { get; }
        public bool IsEmpty => Id == Guid.Empty;

        public IHmiObject GetHmiObject(ProjectContext context) => context.GetHmiObject(Id);

        public static bool operator ==(HmiObjectHandle a, HmiObjectHandle b) => a.Id == b.Id;
        public static bool operator !=(HmiObjectHandle a, HmiObjectHandle b) => a.Id != b.Id;
        public override bool Equals(object obj) => obj is HmiObjectHandle other && other.Id == Id;
        public override int GetHashCode() => Id.GetHashCode();
    }

    /// <summary>Holds the objects of one project.</summary>
    public class ProjectContext
    {
        private readonly Dictionary<Guid, HmiObject> objects = new Dictionary<Guid, HmiObject>();
        private readonly Dictionary<string, HmiObjects> managers = new Dictionary<string, HmiObjects>();

        public void Add(HmiObject hmiObject)
        {
            hmiObject.Context = this;
            objects[hmiObject.Id] = hmiObject;
            ChildrenChanged(hmiObject.Parent);
        }

        public void Remove(HmiObject hmiObject)
        {
            objects.Remove(hmiObject.Id);
            ChildrenChanged(hmiObject.Parent);
        }

        /// <summary>Tells the parent, when it is in the project, that a child was added, removed or moved.</summary>
        public void ChildrenChanged(HmiObjectHandle parent) => (GetHmiObject(parent.Id) as HmiObject)?.OnChildrenChanged();

        public IHmiObject GetHmiObject(Guid id) => objects.TryGetValue(id, out HmiObject found) ? found : null;

        public List<IHmiObject> GetChildren(HmiObjectHandle parent, string hmiType) =>
            objects.Values.Where(o => o.Parent == parent && (hmiType == null || o.HmiType == hmiType)).Cast<IHmiObject>().ToList();

        public HmiObjects GetManager(string hmiType) => managers.TryGetValue(hmiType, out HmiObjects found) ? found : null;

        internal void AddManager(HmiObjects manager) => managers[manager.HmiType] = manager;
    }

    /// <summary>An object of the project; its properties are kept by name.</summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class HmiObject : IHmiObject, IPropertyAccess
    {
        private Dictionary<string, object> properties = new Dictionary<string, object>();

        public HmiObject(string hmiType)
        {
            HmiType = hmiType;
            this["Name"] = null;
        }

        [Browsable(false)]
        public Guid Id { get; internal set; } = Guid.NewGuid();
        [Browsable(false)]
        public ProjectContext Context { get; internal set; }
        [Browsable(false)]
        public string HmiType { get; }
        public string Name { get => (string)this["Name"]; set => this["Name"] = value; }
        [Browsable(false)]
        public HmiObjectHandle Handle => new HmiObjectHandle(Id, HmiType);
        [Browsable(false)]
        public HmiObjectHandle Parent { get; set; }
        [Browsable(false)]
        public IHmiObject BaseHmiObject => this;
        [Browsable(false)]
        public object Proxy => this;

        [Browsable(false)]
        public IHmiObject Device
        {
            get
            {
                IHmiObject root = this;
                IHmiObject above;
                while ((above = Context.GetHmiObject(root.Parent.Id)) != null)
                {
                    root = above;
                }
                return root;
            }
        }

        public object this[string name]
        {
            get => properties.TryGetValue(name, out object value) ? value : null;
            set => SetProperty(name, value);
        }

        /// <summary>The names and values of all stored properties.</summary>
        [Browsable(false)]
        public Dictionary<string, object> Properties => properties;

        public object GetProperty(string name, out PropertyResults result)
        {
            result = properties.ContainsKey(name) ? PropertyResults.Success : PropertyResults.InvalidType;
            return this[name];
        }

        public PropertyResults SetProperty(string name, object value)
        {
            properties[name] = value;
            return PropertyResults.Success;
        }

        /// <summary>A detached copy of the object as it is now, as the clipboard keeps it.</summary>
        public HmiObject Snapshot()
        {
            HmiObject copy = (HmiObject)MemberwiseClone();
            copy.properties = properties.ToDictionary(p => p.Key, p => p.Value is ICloneable c ? c.Clone() : p.Value);
            return copy;
        }

        public void Delete()
        {
            foreach (HmiObject child in Context.GetChildren(Handle, null))
            {
                child.Delete();
            }
            Context.Remove(this);
        }

        /// <summary>Called when a child is added to this object, removed from it or moved to or from it.</summary>
        protected internal virtual void OnChildrenChanged()
        {
        }

        public override string ToString() => Name;
    }

    /// <summary>Creates and lists the objects of one type.</summary>
    public class HmiObjects : IHmiObjects
    {
        private readonly Func<HmiObject> factory;
        private readonly HmiObject prototype;

        public HmiObjects(ProjectContext context, Func<HmiObject> factory)
        {
            Context = context;
            this.factory = factory;
            prototype = factory();
            context.AddManager(this);
        }

        public ProjectContext Context { get; }
        public string HmiType => prototype.HmiType;

        public IHmiObject GetHmiPrototype() => prototype;

        public IHmiObject GetHmiObject(Guid id) => Context.GetHmiObject(id);

        public IHmiObjectCollection GetHmiObjectCollection(string filter, HmiObjectHandle parent, string sorter) =>
            new HmiObjectCollection(this, parent, sorter);

        public IHmiObject CreateHmiObject(HmiObjectHandle parent, string name) => CreateHmiObject(parent, name, null);

        public IHmiObject CreateHmiObject(HmiObjectHandle parent, string name, IDictionary properties)
        {
            HmiObject created = factory();
            created.Parent = parent;
            created.Name = UniqueName(parent, name);
            if (properties != null)
            {
                foreach (DictionaryEntry property in properties)
                {
                    created.SetProperty((string)property.Key, property.Value);
                }
            }
            Context.Add(created);
            return created;
        }

        /// <summary>The given name when no sibling of this type holds it, else the first free "name_N".</summary>
        public string UniqueName(HmiObjectHandle parent, string name)
        {
            List<IHmiObject> siblings = Context.GetChildren(parent, HmiType);
            string candidate = name;
            for (int i = 1; candidate == null || siblings.Any(s => s.Name == candidate); i++)
            {
                candidate = (name ?? HmiType) + "_" + i;
            }
            return candidate;
        }

        /// <summary>The children of the parent of this type, sorted by "&lt;Property&gt; ASC|DESC".</summary>
        public List<IHmiObject> GetChildren(HmiObjectHandle parent, string sorter)
        {
            List<IHmiObject> children = Context.GetChildren(parent, HmiType);
            if (!string.IsNullOrEmpty(sorter))
            {
                string[] parts = sorter.Split(' ');
                Func<IHmiObject, object> key = o => ((IPropertyAccess)o)[parts[0]];
                children = (parts.Length > 1 && parts[1] == "DESC")
                    ? children.OrderByDescending(key).ToList()
                    : children.OrderBy(key).ToList();
            }
            return children;
        }
    }
}
