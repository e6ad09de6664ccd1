using System;
using System.Windows.Forms;

namespace Sollavo.TalvelixClientCommon.ErrorHandler
{
    /// <summary>
    /// Logs an exception and, when asked, shows its message to the user.
    /// </summary>
    public static class ErrorHandler
    {
        public static void HandleException(Exception ex, bool show)
        {
            LoggingHelper.LogError(ex);

            if (show)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
