/*
 * Reads the display name and category that the component-model type converter reports for a named
 * property of an HMI object. The constructor and the setter both keep the passed object's
 * BaseHmiObject, so lookups run against that base object. Both getters return an empty string,
 * never null, when no object is set or no matching descriptor exists.
 */
using System.ComponentModel;
using System.Reflection;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Recipe
{
    public class CultureProperty
    {
        #region Member

        IHmiObject selectedHmiObject;

        #endregion


        #region constructor

        /// <summary>
        /// With no object, both getters return an empty string until SelectedHmiObject is set.
        /// </summary>
        public CultureProperty()
        {
            this.selectedHmiObject = null;
        }

        /// <summary>
        /// hmiObject must not be null, since its BaseHmiObject is read here; the setter below has
        /// the same requirement for value.
        /// </summary>
        public CultureProperty(IHmiObject hmiObject)
        {
            this.selectedHmiObject = hmiObject.BaseHmiObject;
        }

        #endregion constructor
            
        #region Properties
    
        public IHmiObject SelectedHmiObject
        {
            get
            {
                return selectedHmiObject;
            }
            set
            {
                selectedHmiObject = value.BaseHmiObject;
            }
        }
      
        #endregion Properties

        #region Methods

   
        public string GetDisplayName(string propertyName)
        {
            string displayName = string.Empty;

            if (this.SelectedHmiObject == null)
            {
                return displayName;
            }            

            PropertyDescriptor pDesc;
            // The converter's own property view is used, so the display name and category come
            // from whatever descriptors that converter supplies for this object.
            PropertyDescriptorCollection pColl = TypeDescriptor.GetConverter(SelectedHmiObject).GetProperties(SelectedHmiObject);
            // A converter without properties, or a property name not in the collection, gives
            // no descriptor and so an empty string.
            pDesc = pColl?[propertyName];
            displayName = pDesc?.DisplayName;

            if (displayName == null)
            {
                displayName = string.Empty;
            }

            return displayName;
        }

        public string GetCategory(string propertyName)
        {
            string category = string.Empty;

            if (this.SelectedHmiObject == null)
            {
                return category;
            }

            PropertyDescriptor pDesc;
            PropertyDescriptorCollection pColl = TypeDescriptor.GetConverter(SelectedHmiObject).GetProperties(SelectedHmiObject);
            // As in GetDisplayName, a missing collection or descriptor gives an empty string.
            pDesc = pColl?[propertyName];
            category = pDesc?.Category;

            if (category == null)
            {
                category = string.Empty;
            }

            return category;
        }

        #endregion Methods

    }
}
