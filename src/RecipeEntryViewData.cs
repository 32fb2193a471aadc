namespace Siemens.Welrator.Hmi.Utah.Recipe
{
    using Siemens.Welrator.Hmi.Utah.Common.Base;
    using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;
    using System;

    /// <remarks>
    ///
    /// This class is used as the "Class" property value in a
    /// [Command] Control Action on a Button
    /// for Command=RecipeEntryViewData|New
    ///
    /// This class is also used as the "Class" property value in a
    /// [Command] Control Action on a Button
    /// for Command=RecipeEntryViewData|Remove
    ///
    /// This class is also used as the "Class" property value in a
    /// [Command] Control Action on a Button
    /// for Command=RecipeEntryViewData|Save
    ///
    /// This class is also used as the "Class" property value on the
    /// RecipeEntryViewData element in the File=inc/recipe_sm.lay
    /// for DataBinding=RecipeEntryViewData|
    ///
    /// </remarks>
    public class RecipeEntryViewData : HmiObjectViewData
    {
        // Instance variables
        //--------------------------------------------------------------------
        private IHmiObjects manager;
        /// <summary>
        /// the recipeobject itself as Recipe (parent)
        /// </summary>
        private IHmiRecipe parentRecipe ;

        /// <summary>
        /// Handle of the object whose children this view lists; it stays HmiObjectHandle.Empty when
        /// the view is built from a ready-made collection.
        /// </summary>
        public HmiObjectHandle Parent
        {
            get
            {
                return parent;
            }
            set
            {
                parent = value;
            }
        }
        protected HmiObjectHandle parent = HmiObjectHandle.Empty;
        //
        // Convenience Constructors
        //--------------------------------------------------------------------

        /// <summary>
        /// Initializes a new instance of <see cref="RecipeEntryViewData"/>
        /// with the specified <paramref name="dataCollection"/> and
        /// initial <paramref name="columns"/>.
        /// </summary>
        ///
        /// <param name="dataCollection">The data collection containing
        /// RecipeEntries</param>
        /// <param name="columns">The column definitions for the view</param>
        public RecipeEntryViewData(IHmiObjectCollection dataCollection,
            HmiObjectColumn[] columns)
            : base(dataCollection, columns)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="RecipeEntryViewData"/>
        /// for the specified <paramref name="manager"/>, <paramref
        /// name="parent"/> object and the initial <paramref name="columns"/>.
        /// </summary>
        ///
        /// <param name="manager">The manager for RecipeEntries</param>
        /// <param name="parent">The parent of the collection</param>
        /// <param name="columns">The column definitions for the view</param>
        public RecipeEntryViewData(IHmiObjects manager, HmiObjectHandle parent,
            HmiObjectColumn[] columns)
            : base(manager.GetHmiObjectCollection(null, parent, "Name ASC"),
            columns)
        {
            // The handle is kept so that later operations act on the same parent that the
            // collection was fetched for.
            this.parent = parent;
            this.manager = manager;
            // Changed sort property and order for recipe entry.
            Collection.MemberSelector.SorterString =
                "RecipeIndex ASC";
        }

        /// <summary>
        /// Initializes a new instance of <see cref="RecipeEntryViewData"/>
        /// for the specified <paramref name="manager"/>, <paramref
        /// name="parentRecipe"/> object and the initial <paramref name="columns"/>.
        /// </summary>
        ///
        /// <param name="manager">The manager for RecipeEntries</param>
        /// <param name="parentRecipe">The recipe that is the parent of the collection</param>
        /// <param name="columns">The column definitions for the view</param>
        public RecipeEntryViewData(IHmiObjects manager,
			IHmiRecipe parentRecipe,
            HmiObjectColumn[] columns)
            : base(manager.GetHmiObjectCollection(null,
			parentRecipe.Handle,
			"Name ASC"), columns)
        {
			// The handle is the same value passed to GetHmiObjectCollection above, so the view
			// and the collection agree on the parent.
			parent = parentRecipe.Handle;
			// Only this constructor sets parentRecipe, so with the other constructors ParentRecipe
			// is null and CanCreateNewObjects returns false.
			this.parentRecipe = parentRecipe;
            this.manager = manager;
            // Changed sort property and order for recipe entry.
            Collection.MemberSelector.SorterString =
                "RecipeIndex ASC";

        }

     
        /// <summary>
        /// Returns the sort index for the given iHmiObject
        /// </summary>
        /// <param name="hmiObject">The object for which the index
        /// is wanted.</param>
        /// <returns><c>int</c> containing the index.</returns>
        protected override int GetSortIndex(IHmiObject hmiObject)
        {
            // A missing object, an object without property access, or a failed read all give index
            // 0.
            int retValue = 0;

            if ((null != hmiObject) &&
                (hmiObject.BaseHmiObject is IPropertyAccess))
            {
                PropertyResults result = PropertyResults.InvalidType;
                object value = (hmiObject.BaseHmiObject as IPropertyAccess).
				GetProperty("RecipeIndex", out result);
                // The value is only unboxed on Success; a non-int value would make the cast throw.
                if (PropertyResults.Success == result)
                {
                    retValue = (int)value;
                }
            }
            return retValue;
        }

        /// <summary>
        /// Sets the sort index for the given iHmiObject to the
        /// desired value.
        /// </summary>
        /// <param name="hmiObject">The object for which the index
        /// should be changed.</param>
        /// <param name="newIndex">The desired new value for the index.
        /// </param>
        protected override void SetSortIndex(IHmiObject hmiObject, int newIndex)
        {
            // If the object is null or has no property access, nothing is written and nothing is
            // reported.
            if ((null != hmiObject) &&
                (hmiObject.BaseHmiObject is IPropertyAccess))
            {
                (hmiObject.BaseHmiObject as IPropertyAccess).
                    SetProperty("RecipeIndex", newIndex);
            }
        }

        /// <summary>
        /// Returns the recipe to which the recipeentryobject
        /// belongs.
        /// </summary>
        private IHmiRecipe ParentRecipe
        {
            get
            {
                {
					 return parentRecipe;
                
                }
            }
        }

        /// <summary>
        /// Creates the new entry only while the recipe has room for it.
        /// </summary>
        /// <param name="args">Additional parameters.</param>
        protected override void OnCreate(HmiObjectViewDataCreateEventArgs args)
        {
            if (CanCreateNewObjects())
            {
                base.OnCreate(args);
            }
        }

        /// <summary>
        /// checks if the new RecipeEntryObject can be created
        /// </summary>
        /// <returns>true for yes, otherwise false</returns>
        private bool CanCreateNewObjects()
        {
            // Important: to be able to check to see if we can create new
            // recipe entry objects, the recipe to which the recipeentry belong
            // has to be a HmiRecipe object. Otherwise the "New" for the
            // RecipeEntryObject will always be allowed.
            bool retVal = false;
            // Without a parent recipe there is no limit to compare against, so the result stays
            // false.
            if (null != ParentRecipe)
            {
                int entryCount = GetRowCount();
                int maxEntries = ParentRecipe.MaxNumberOfEntries;
                // A new entry must still fit: 9 rows against a limit of 10 returns true, 10 rows
                // returns false.
                if (entryCount < maxEntries)
                {
                    retVal = true;
                }
            }
            return retVal;
        }
    }
}
