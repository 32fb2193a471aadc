namespace Siemens.Welrator.Hmi.Utah.Recipe
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing.Design;
    using Siemens.Welrator.Hmi.Utah.Common.Base;

    /// <summary>
    /// A recipe. Its configured paths are the stored property "PathValue" (string[]).
    /// </summary>
    public class HmiRecipe : HmiObject, IHmiRecipe
    {
        private List<IHmiObject> entryCache;

        public HmiRecipe()
            : base(TypeResolver.Recipe)
        {
            this["MaxNumberOfEntries"] = 0;
            this["Path"] = string.Empty;
            this["PathValue"] = new string[0];
        }

        public int MaxNumberOfEntries
        {
            get { return (int)this["MaxNumberOfEntries"]; }
            set { this["MaxNumberOfEntries"] = value; }
        }

        /// <summary>
        /// Counts the entries from a cached list, which ResetEntryCache drops when the children change.
        /// </summary>
        public int NumberOfEntries
        {
            get
            {
                if (entryCache == null)
                {
                    entryCache = Context.GetChildren(Handle, TypeResolver.RecipeEntry);
                }
                return entryCache.Count;
            }
        }

        /// <summary>
        /// The path of the recipe, chosen from the configured paths.
        /// </summary>
        [Editor(typeof(UIRecipeEditor), typeof(UITypeEditor))]
        public string Path
        {
            get { return (string)this["Path"]; }
            set { this["Path"] = value; }
        }

        public void ResetEntryCache()
        {
            entryCache = null;
        }

        protected override void OnChildrenChanged()
        {
            ResetEntryCache();
        }
    }
}
