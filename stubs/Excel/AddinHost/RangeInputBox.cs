// Excel stand-in, add-in part (h009): the InputBox of the application: a small modal dialog with one text box.
using System.Drawing;
using System.Windows.Forms;

namespace ExcelStandIn
{
    internal static class RangeInputBox
    {
        /// <summary>The text typed, or null when cancelled.</summary>
        internal static string Ask(IWin32Window owner, string prompt, string title, string value)
        {
            using (Form form = new Form())
            {
                form.Text = title;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterParent;
                form.ClientSize = new Size(320, 100);
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                Label label = new Label { Text = prompt, Location = new Point(10, 10), Size = new Size(300, 20) };
                TextBox box = new TextBox { Name = "input", Text = value ?? string.Empty, Location = new Point(10, 35), Size = new Size(300, 20) };
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(150, 65) };
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(235, 65) };
                form.Controls.AddRange(new Control[] { label, box, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                // Modal: unlike Excel's Application.InputBox, a range cannot be picked by clicking
                // the sheet while the dialog is open. Only the typed text counts.
                return form.ShowDialog(owner) == DialogResult.OK ? box.Text : null;
            }
        }
    }
}
