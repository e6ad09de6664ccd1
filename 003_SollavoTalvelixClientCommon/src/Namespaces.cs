// Namespaces that files of this assembly import (Controls/SupportEmail.cs, RtdLocalConfig.cs) but
// take no type from. Declared here, empty, so that those using directives resolve.

namespace Utilities.Logging
{
}

namespace Utilities.Email
{
}

namespace Sollavo.Util.Parsing
{
}
