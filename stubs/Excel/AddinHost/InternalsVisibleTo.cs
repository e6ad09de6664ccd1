// Excel stand-in, add-in part (h009): the tests drive the stand-in's window and add-in loading as Excel's user would.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Enterprise.Tests")]
