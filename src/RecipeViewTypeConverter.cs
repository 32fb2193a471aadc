namespace Siemens.Welrator.Hmi.Utah.Recipe
{
    ////////////////////////////////////////////////////////////////////////////
    //
    // Class implements a TypeConverter for recipe-view-types.
    //
    ////////////////////////////////////////////////////////////////////////////

    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Resources;
    using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.DoubleRadioButtonControl;
    using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

    /// <summary>
    /// Class implements a TypeConverter for recipe-view-types.
    /// </summary>
    public class RecipeViewTypeConverter : TypeConverter
    {
        /// <summary>
        /// The ResourceManager is static and created lazily, so it is shared by every converter
        /// instance.
        /// </summary>
        private static ResourceManager manager;

        /// <summary>
        /// Initializes a new instance of <see cref="RecipeViewTypeConverter"/>.
        /// </summary>
        public RecipeViewTypeConverter()
        {
        }

        /// <summary>
        /// Can the converter convert to given type.
        /// </summary>
        /// <param name="context">context descriptor</param>
        /// <param name="destinationType">destination type</param>
        /// <returns>can convert</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context,
            Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Convert from object to ViewType.
        /// </summary>
        /// <param name="ctx">context</param>
        /// <param name="ci">CultureInfo</param>
        /// <param name="o">object to convert</param>
        /// <returns>converted object</returns>
        public override object ConvertFrom(ITypeDescriptorContext ctx,
            CultureInfo ci,
            object o)
        {
            if (o is string)
            {
                string s = (string)o;

                if (manager == null)
                {
                    manager = new ResourceManager(typeof(ViewTypeEs));
                } // if

                if (manager != null)
                {
                    // The string is matched against the localized names of ViewTypeEs in the given
                    // culture. Text that matches neither name falls through to the base converter.
                    if (s == manager.GetString(
                        ViewTypeEs.DataChange.ToString(), ci))
                    {
                        return ViewTypeEs.DataChange;
                    } // if

                    if (s == manager.GetString(
                        ViewTypeEs.Documentation.ToString(), ci))
                    {
                        return ViewTypeEs.Documentation;
                    } // if
                } // if
            } // if

            // int and RadioButtonValue are cast straight to ViewTypeEs without checking that the
            // value is defined.
            if (o is int || o is RadioButtonValue)
            {
                return (ViewTypeEs)o;
            } // if

            return base.ConvertFrom(ctx, ci, o);
        }

        /// <summary>
        /// Can the given type be converted to ViewType.
        /// </summary>
        /// <param name="context">context description</param>
        /// <param name="sourceType">type to convert from</param>
        /// <returns>can convert</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context,
            Type sourceType)
        {
            if (sourceType == typeof(string) || sourceType == typeof(int)
                || sourceType == typeof(RadioButtonValue))
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }
        /// <summary>
        /// Convert ViewType to given type.
        /// </summary>
        /// <param name="context">context</param>
        /// <param name="culture">CultureInfo</param>
        /// <param name="value">object to convert</param>
        /// <param name="destinationType">type to convert to</param>
        /// <returns>converted object</returns>
        public override object ConvertTo(ITypeDescriptorContext context,
            CultureInfo culture,
            object value,
            Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                if (value is int || value is ViewTypeEs)
                {
                    if (manager == null)
                    {
                        manager = new ResourceManager(typeof(ViewTypeEs));
                    } // if

                    string viewType = value.ToString();

                    if (manager != null)
                    {
                        Array values = Enum.GetValues(typeof(ViewTypeEs));
                        // The lower bound of an enum value array is 0, so this checks IndexOf >
                        // -1, meaning the value is a defined ViewTypeEs member.
                        if (Array.IndexOf(values, value) > (values.GetLowerBound(0) - 1))
                        {
                            try
                            {
                                // ToString() value of enum
                                viewType = manager.GetString(
                                    Enum.GetName(typeof(ViewTypeEs), value),
                                    culture);
                            } // try
                            catch (InvalidOperationException e)
                            {
                                ErrorService.AddMessageToLogFile(this, e);
                            } // catch
                            catch (MissingManifestResourceException e)
                            {
                                ErrorService.AddMessageToLogFile(this, e);
                            } // catch

                            // GetString returns null when the resource is missing, so the enum's
                            // own name is used instead.
                            if (viewType == null)
                            {
                                viewType = value.ToString();
                            } // if
                        } // if
                    } // if

                    return viewType;
                } // if
            } // if

            return base.ConvertTo(context, culture, value, destinationType);
        }
    } // RecipeViewTypeConverter
} // namespace
