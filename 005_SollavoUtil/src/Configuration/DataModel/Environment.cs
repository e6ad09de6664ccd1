/*
 * A nested level of the environment hierarchy, adding nothing to its base.
 */
using System;
using System.Xml.Serialization;

namespace Sollavo.Util.Configuration.DataModel
{
    public class Environment : EnvironmentHierarchyBase
    {
        
    }
}
