namespace Siemens.Welrator.Hmi.Utah.Recipe
{
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>
    /// The recipe view of a screen.
    /// </summary>
    [Designer(typeof(RecipeViewDesigner))]
    public class RecipeView : Control
    {
        public bool FitToSize { get; set; }

        /// <summary>
        /// Set by whoever places the view: whether its device is a smart device.
        /// </summary>
        public bool SmartDevice { get; set; }

        public bool IsSmartDevice()
        {
            return SmartDevice;
        }
    }
}
