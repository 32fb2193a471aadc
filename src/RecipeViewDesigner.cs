namespace Siemens.Welrator.Hmi.Utah.Recipe
{
    using System.Windows.Forms.Design;
    using Siemens.Welrator.Hmi.Utah.GraphX.Design;


    /// <summary>
    /// Design provider class for the RecipeView.
    /// </summary>
    public class RecipeViewDesigner : ScreenItemViewDesigner
    {
        /// <summary>
        /// Gets the SelectionRules value that indicates what
        /// operations the user can perform on the component.
        /// </summary>
        public override SelectionRules SelectionRules
        {
            get
            {
                RecipeView recipeView = Component as RecipeView;
                if (recipeView != null)
                {
                    // Top and bottom sizing are removed only when the view is a smart-device item
                    // with FitToSize set, so the height cannot be dragged.
                    if (recipeView.FitToSize && recipeView.IsSmartDevice())
                    {
                        return base.SelectionRules &
                            ~(SelectionRules.TopSizeable |
                            SelectionRules.BottomSizeable);
                    } // if    
                } // if
                return base.SelectionRules;
            } // SelectionRules
        } // SelectionRules
    } // RecipeViewDesigner
} // namespace Siemens.Welrator.Hmi.Utah.Recipe
