namespace Siemens.Welrator.Hmi.Utah.Recipe
{
    using Siemens.Welrator.Hmi.Utah.Common.Base;
    using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;
	using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
	using System;
	using System.Collections;

    public class RecipeDataViewData : HmiObjectViewData 
	{
        // Instance variables
        //--------------------------------------------------------------------
        private IHmiObjects manager;

		/// <summary>
		/// Handle of the parent whose recipe data this view lists; it stays Empty when the view is
		/// built from a ready-made collection.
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
        /// Initializes a new instance of <see cref="RecipeDataViewData"/>
        /// with the specified <paramref name="dataCollection"/> and
        /// initial <paramref name="columns"/>.
        /// </summary>
        ///
        /// <param name="dataCollection">The data collection containing
        /// the data</param>
        /// <param name="columns">The column definitions for the view</param>
        public RecipeDataViewData(
		IHmiObjectCollection dataCollection, HmiObjectColumn[] columns)
            : base(dataCollection, columns)
        {
        }


        /// <summary>
        /// Initializes a new instance of <see cref="RecipeDataViewData"/>
        /// for the specified <paramref name="manager"/>, <paramref
        /// name="parent"/> object and the initial <paramref name="columns"/>.
        /// </summary>
        ///
        /// <param name="manager">The manager for recipedata</param>
        /// <param name="parent">The parent of the collection</param>
        /// <param name="columns">The column definitions for the view</param>
        public RecipeDataViewData(IHmiObjects manager, HmiObjectHandle parent,
            HmiObjectColumn[] columns)
            : base(manager.
            GetHmiObjectCollection(null,
			parent, 
			"Name ASC"),columns)
        {
            this.parent = parent;
            this.manager = manager;
		}

       /// <summary>
        /// Called after the new Object was created. 
        /// This is done independently from wether it was created by
        /// the view or by user code.
        /// </summary>
        /// <param name="args">Additional parameters.</param>
		protected override void OnCreate(HmiObjectViewDataCreateEventArgs args)
		{
           // Without a manager, no object is created here and args is passed to the base
           // unchanged.
           if (args!= null && manager != null)
            {
				 
                IHmiObject rowObject = null;
                if (args.StartingRowId != null)
                {
                    rowObject = ConvertToIHmiObject(args.StartingRowId);
				}
                // The name stays null when no starting row is given, so the manager receives a
                // null name.
                string name = null;
				
                if (rowObject != null)
                {
                    name = rowObject.Name;
				}

                // When the new row is created from an existing recipe data row, its Comment and
                // number are copied into the new object.
                if (rowObject != null && rowObject.BaseHmiObject is IHmiRecipeData)
                {
                    IDictionary properties = new
                        System.Collections.Specialized.ListDictionary();
                    IHmiRecipeData refObject = (IHmiRecipeData)rowObject.
					BaseHmiObject;
					
					properties["Comment"] = refObject.Comment;
					properties["Number"] = refObject.Number;
					
                    args.NewObject = manager.CreateHmiObject(
                        parent,
                        name,
                        properties);
						
					IHmiRecipeData newRefObject = args.NewObject as IHmiRecipeData;
					if (newRefObject != null)
					{
						// The default values are set only after CreateHmiObject returns, and only
						// when the result is IHmiRecipeData.
						newRefObject.SetDefaultValues(-1);
					}
				}
				else
				{
					args.NewObject = manager.CreateHmiObject(
						parent,
						name);
				}
            }

			// The base is called in every case, including when args or manager is null.
			base.OnCreate(args);
        }

        // Association Reference methods
        //--------------------------------------------------------------------

        /// <summary>
        /// Creates an ObjectAttribute for the specified
        /// object and member, if required.
        /// </summary>
        ///
        /// <param name="referredObject">The object to refer to</param>
        /// <param name="member">The member/property of the above object to
        /// use.</param>
        ///
        /// <returns><see cref="ObjectAttribute"/> for the given member and
        /// associated referred object.</returns>
        public override ObjectAttribute ObjectAttributeFactory(object 
		referredObject, string member)
        {
            //check if we are looking for an value stored in an hashtabel
            //if true we need o to an completly different thing
            if ((member != null) && (string.Empty != member) && 
                (-1 != member.IndexOf("Item[")))
            {

                // For example, "Item[Speed]" splits into "Item", "Speed" and "", so memberParts[1]
                // is "Speed" and the member becomes "EntryHashtable[Speed]".
                string[] memberParts=member.Split('[',']');
                member = "EntryHashtable" + 
                    "[" + memberParts[1] + "]";
                return new IndexedObjectAttribute(referredObject, member);
            }
            return base.ObjectAttributeFactory(referredObject, member);
        }
    }
}
