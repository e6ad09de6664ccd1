using System.Windows.Forms;

namespace Sollavo.TalvelixComAddin.Forms
{
    /// <summary>
    /// The buttons of the pane and its panels: a standard button.
    /// </summary>
    public class ButtonEx : Button
    {
    }
}
