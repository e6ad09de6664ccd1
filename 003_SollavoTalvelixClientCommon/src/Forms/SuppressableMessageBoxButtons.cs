namespace Sollavo.TalvelixClientCommon.Forms
{
    /// <summary>
    /// The numbers match MessageBoxButtons, where OK is 0, OKCancel 1 and YesNo 4.
    /// </summary>
    public enum SuppressableMessageBoxButtons
    {
        OK,
        OKCancel,
        YesNo = 4,
        /// <summary>
        /// No choice asked for: shown like OK.
        /// </summary>
        None = OK,
    }
}
