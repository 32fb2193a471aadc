namespace Siemens.Welrator.Hmi.Utah.Recipe
{
    using System.ComponentModel;
    using System.Drawing.Design;

    /// <summary>
    /// Editor that chooses a location from a drop-down list.
    /// </summary>
    public class UICeLocationEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }
    }
}
