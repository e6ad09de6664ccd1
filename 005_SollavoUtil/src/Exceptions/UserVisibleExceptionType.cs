namespace Sollavo.Util.Exceptions
{
    /// <summary>
    /// How a UserVisibleException reaches the user: plain text, or a JavaScript call back.
    /// </summary>
    public enum UserVisibleExceptionType
    {
        none,
        javaScriptCall
    }
}
