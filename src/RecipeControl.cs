/*
 * Creates a control that takes its location, size, anchor, dock, enabled and visible state from
 * the resources of RecipeGridEditorForm, keyed by the property name.
 */
using System.Drawing;
using System.Resources;
using System.Windows.Forms;


using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl;

namespace Siemens.Welrator.Hmi.Utah.Recipe
{
	public class RecipeControl : UITypeControl
	{
		private string propertyName = string.Empty;
		public RecipeControl(  string name, string propertyName )
		{
			this.propertyName = propertyName;

			Name = name;
			Tag = this.propertyName;
			
			UpdateControl(  );
		}
		
		public void UpdateControl()
		{
			ResourceManager resourceManager = new ResourceManager( typeof( RecipeGridEditorForm ) );
			// For a property name "Speed" the keys become "recipeControl.Speed.Location",
			// "recipeControl.Speed.Size" and so on.
			string prefix = "recipeControl." + propertyName + ".";
			
			// If a key is missing, GetObject returns null and unboxing it throws.
			Location = (System.Drawing.Point) resourceManager.GetObject( prefix + "Location" );
			Size = (System.Drawing.Size) resourceManager.GetObject( prefix + "Size" );
			this.Text = string.Empty;
			Anchor = (AnchorStyles) resourceManager.GetObject( prefix + "Anchor" );
			Dock = (DockStyle) resourceManager.GetObject( prefix + "Dock" );
			Enabled =(bool) resourceManager.GetObject( prefix + "Enabled" );
			Visible = (bool) resourceManager.GetObject( prefix + "Visible" );
		}
	}
}
