using Sollavo.TalvelixApiCommon;

namespace Sollavo.TalvelixRtdServer.TopicMap
{
    /// <summary>
    /// Puts the server's error into topics as the cell text "#DX: &lt;message&gt;#" (the message of
    /// the first error code, e.g. "#DX: NO DATA#").
    /// </summary>
    public static class RtdErrors
    {
        public static void setErrors(ApiErrorList errors, TopicList topics)
        {
            foreach (Topic topic in topics)
            {
                setErrors(errors, topic);
            }
        }

        public static void setErrors(ApiErrorList errors, Topic topic)
        {
            string message = errors.Count > 0 ? ApiErrors.getErrorMessageFromCode(errors[0]) : ApiErrors.getErrorMessageFromCode(-1);
            topic.Result = "#DX: " + message + "#";
            topic.HasErrors = true;
        }
    }
}
