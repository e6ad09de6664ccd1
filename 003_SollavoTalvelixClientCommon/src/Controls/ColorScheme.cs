/*
 * Declares the colour scheme choices and the signature for show/hide button click handlers.
 */
namespace Sollavo.TalvelixClientCommon.Controls
{
    public enum ColorScheme
    {
        Blue,
        Gray,
        Custom,
    }

    public delegate void ShowHideButtonClickedEventHandler(object sender, System.EventArgs e);
}
