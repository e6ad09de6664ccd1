/*
 * Severity given with each IBaseLog message. Its values are DEBUG 0, INFO 1, WARNING 2 and ERROR
 * 3.
 */
namespace Sollavo.Util.Logging
{
    public enum LogLevel
    {
        DEBUG,
        INFO,
        WARNING,
        ERROR
    }
}
