namespace Siemens.Welrator.Hmi.Utah.Recipe
{
    using Siemens.Welrator.Hmi.Utah.Common.Base;

    /// <summary>
    /// A recipe: its entries and data records are its children.
    /// </summary>
    public interface IHmiRecipe : IHmiObject
    {
        int MaxNumberOfEntries { get; }

        int NumberOfEntries { get; }

        /// <summary>
        /// Drops the cached entries, so that NumberOfEntries counts them again.
        /// </summary>
        void ResetEntryCache();
    }
}
