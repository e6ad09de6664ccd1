// Charts/ChartHelper.cs imports this namespace but uses no type from it; the declaration lets
// that using line compile.
namespace Sollavo.Util.FormattingExtensions
{
}
