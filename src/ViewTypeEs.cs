namespace Siemens.Welrator.Hmi.Utah.Recipe
{
    using System.ComponentModel;

    /// <summary>
    /// The kinds of recipe view; their display texts are in ViewTypeEs.resx.
    /// </summary>
    [TypeConverter(typeof(RecipeViewTypeConverter))]
    public enum ViewTypeEs
    {
        DataChange,
        Documentation
    }
}
