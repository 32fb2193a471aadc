// Plain stand-in for the engineering host: the small base classes and helpers that the recipe
// classes use. Not the host itself.
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.GraphX.Design
{
    /// <summary>Designer of the screen items; the control designer's rules stand.</summary>
    public class ScreenItemViewDesigner : ControlDesigner
    {
    }
}

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl
{
    /// <summary>Base of the controls that edit one property in a form.</summary>
    public class UITypeControl : Control
    {
    }
}

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
    public class ListBox : System.Windows.Forms.ListBox
    {
    }
}

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.DoubleRadioButtonControl
{
    /// <summary>The value of a pair of radio buttons.</summary>
    public enum RadioButtonValue
    {
        First = 0,
        Second = 1
    }
}

namespace Siemens.Welrator.Hmi.Utah.SystemDiagnosis
{
    public static class ErrorService
    {
        public static void AddMessageToLogFile(object sender, Exception exception) =>
            Console.Error.WriteLine(sender + ": " + exception.Message);
    }
}

namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers
{
    public static class HmiObjectHelper
    {
        public static IHmiObject IHmiObjectFromObject(object instance) => instance as IHmiObject;
    }

    public static class AutotestExtensions
    {
        /// <summary>Names the control for UI test tools.</summary>
        public static void SetAutotestId(this Control control, string id) => control.AccessibleName = id;
    }
}
