using System.Drawing;
using System.Resources;
using System.Windows.Forms;


using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Recipe
{
	/// <summary>
	/// Defines the behavior of the help request for this grid control.
	/// </summary>
	public class RecipeColumnHeaderHelpSupport : ColumnHeaderHelpSupport
	{
		/// <summary>
		/// Prototype taken from the manager; GetOriginalPropertyName reads its HmiType without a
		/// null check, so it must not be null once a cell is hit.
		/// </summary>
		private IHmiObject prototype = null;
		public RecipeColumnHeaderHelpSupport( IGrid gridColumnHeader, ResourceManager resourceManager, IHmiObjects manager ) :
		 base( gridColumnHeader, resourceManager, manager.GetHmiPrototype() )
		{
			// A second GetHmiPrototype call fills this field, separate from the value handed to
			// the base constructor.
			prototype = manager.GetHmiPrototype();
		}

		/// <summary>
		/// Overrides the default behavior of the help support - maps the row and column index to the right 
		/// resource string.
		/// </summary>
		/// <param name="sender">sender of the help event</param>
		/// <param name="ptMouse">current mouse position, where the help event occured</param>
		/// <returns>resource language dependent help string</returns>
		public override string GetHelpString( object sender, Point ptMouse )
		{
			string result = null;
			// With no grid, or when the mouse is not over a cell, the method returns null and no
			// help text is shown.
			if( Grid != null )
			{
				// get the mouse point in client coordinates
				Point ptClient = ((Control) Grid.BaseControl).PointToClient( ptMouse );
				// get the cell at the mouse position 
				Cell cell = ((IGridElementAccess) Grid).HitTest( ptClient );

				if( cell != null )
				{
					// calculate the original property name
					string originalPropertyName = GetOriginalPropertyName( cell.AssociatedColumn.Identifier );
					// The help lookup needs the prototype's property name, not the caption shown
					// in the column header.
					result = DoGetHelpString( prototype, originalPropertyName, false );
				}
			}
			return result;
		}

		// In order to show a tooltip on the Gridcolumn head, 
		// the original RecipeEntry name has to be retrieved first,
		// e.g. when a Siemens.Welrator.Hmi.Utah.Recipe.HmiRecipeEntry header column 
		// is shown as "Mixing som Data.New variable" change it into "theNewVariable"
		private string GetOriginalPropertyName(string identifier)
		{
			string originalPropertyName = identifier;
			// Only recipe entries and recipe data rename their columns; for any other type the
			// identifier is passed through as the property name.
			if( prototype.HmiType == TypeResolver.RecipeEntry )
			{
				// convert column name into property name
				originalPropertyName = HmiRecipeEntry.GetOriginalPropertyName( identifier );
			}
			else if ( prototype.HmiType == TypeResolver.RecipeData )
			{
				// convert column name into property name
				originalPropertyName = HmiRecipeData.GetOriginalPropertyName( identifier );
			}
			return originalPropertyName;
		}
	}
}
