namespace Siemens.Welrator.Hmi.Utah.Recipe
{
    using System.Windows.Forms;

    /// <summary>
    /// Form that edits a recipe's properties; the layout of its controls is in
    /// RecipeGridEditorForm.resx.
    /// </summary>
    public class RecipeGridEditorForm : Form
    {
        public RecipeGridEditorForm()
        {
            Controls.Add(new RecipeControl("recipeControlName", "Name"));
            Controls.Add(new RecipeControl("recipeControlPath", "Path"));
        }
    }
}
