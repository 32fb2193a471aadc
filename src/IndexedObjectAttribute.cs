/*
 * Binds a grid cell to one entry of a recipe data object through an indexer-style member name.
 * Reading and writing both need the member name to contain "EntryHashtable[" and the referring
 * object to be an IHmiRecipeData. The text inside the first bracket pair becomes the key for the
 * object's string indexer. A null referring object throws DataBindingException before the try
 * block; exceptions caught as SystemException are logged, after which a read returns null.
 */
using System;

using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;

namespace Siemens.Welrator.Hmi.Utah.Recipe
{
    public class IndexedObjectAttribute : ObjectAttribute
    {        
        public IndexedObjectAttribute(object obj, string memberName)
            : base(obj, memberName)
        {
        }

        public override Object ReadAttribute()
        {
            if (this.ReferringObject == null)
            {
                throw new DataBindingException("Referring object is null", DataBindingException.ReasonID.referringObjectNull);
            }

            try
            {
                int indexStart = this.MemberName.IndexOf("EntryHashtable[");

                IHmiRecipeData data = this.ReferringObject as IHmiRecipeData;
                if (indexStart != -1 && data != null)
                {
                    // Example: "EntryHashtable[Speed]" splits on '[' and ']' into
                    // "EntryHashtable", "Speed" and an empty string, so index is "Speed".
                    string index = this.MemberName.Split(new char[] { '[', ']' })[1];

                    return data[index];
                }
                else
                {
                    throw new DataBindingException("Property " + this.MemberName +  "not available", DataBindingException.ReasonID.memberNotfound);
               }
            }
            catch (System.SystemException ex)
            {
                // The exception is logged and not rethrown, so the caller gets null instead of an
                // exception.
                GridDebug.AddMessageToLogFile(this, ex);
            }
            return null;
        }

        public override void WriteAttribute(Object obj)
        {
            if (this.ReferringObject == null)
            {
                throw new DataBindingException("Referring object is null", DataBindingException.ReasonID.referringObjectNull);
            }

            try
            {
                int indexStart = this.MemberName.IndexOf("EntryHashtable[");

                IHmiRecipeData data = this.ReferringObject as IHmiRecipeData;
                if (indexStart != -1 && data != null)
                {
                    string index = this.MemberName.Split(new char[] { '[', ']' })[1];
                    
                    // A value that is not a string is written as null.
                    data[index] = obj as String;
                }
                else
                {
                    throw new DataBindingException("Property " + this.MemberName + "not available", DataBindingException.ReasonID.memberNotfound);
                }
            }
            catch (System.SystemException ex)
            {
                GridDebug.AddMessageToLogFile(this, ex);
            }
        }
    }
}
