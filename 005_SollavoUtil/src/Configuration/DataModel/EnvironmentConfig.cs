/*
 * Root of the environment hierarchy as read from XML, holding shared variable blocks alongside the
 * nested environments. After deserialisation, PerformPostSerialisationProcessing must run before
 * any namespace or variable is read, since it sets each level's Parent and Root, which namespace
 * building and block lookup depend on, and namespaces are cached on first read. Levels are found
 * by depth-first search over full dotted namespaces, and blocks by name, both ignoring case.
 */
using System;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace Sollavo.Util.Configuration.DataModel
{
    [XmlRoot("EnvironmentConfig")]
    [XmlInclude(typeof(VariableBlock))]
    [XmlInclude(typeof(Environment))]
    public class EnvironmentConfig : EnvironmentHierarchyBase
    {
        /// <summary>
        /// Shared blocks, pulled into any level by name through its VariableBlockReferences.
        /// </summary>
        [XmlArray("VariableBlocks")]
        [XmlArrayItem("VariableBlock")]
        public VariableBlock[] VariableBlocks { get; set; }

        /// <summary>
        /// Marks variable references inside values, as in %NAME%.
        /// </summary>
        public const char VARIABLE_VALUE_DELIMITER = '%';

        /// <summary>
        /// Pre-order search: a level is tested before its children, so the first match in document
        /// order wins; returns null when no level matches.
        /// </summary>
        private EnvironmentHierarchyBase getHierarchyLevelByNamespaceRecursive(String hierarchyLevelNamespace , EnvironmentHierarchyBase currentLevel)
        {
            EnvironmentHierarchyBase retVal = null;
            
            if (currentLevel.Namespace.Equals(hierarchyLevelNamespace, StringComparison.InvariantCultureIgnoreCase))
            {
                retVal = currentLevel;
            }
            else
            {
                if (currentLevel.Environments != null)
                {
                    foreach (EnvironmentHierarchyBase child in currentLevel.Environments)
                    {
                        retVal = getHierarchyLevelByNamespaceRecursive(hierarchyLevelNamespace, child);
                        if (retVal != null)
                        {
                            break;
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Walks every level, pointing each at its parent and the shared root; the root itself gets
        /// a null parent.
        /// </summary>
        private void performPostSerialisationProcessingRecursive(EnvironmentHierarchyBase hierarchyLevel, EnvironmentHierarchyBase parent, EnvironmentConfig root)
        {
            hierarchyLevel.Parent = parent;
            hierarchyLevel.Root = root;

            if (hierarchyLevel.Environments != null)
            {
                foreach (Environment environment in hierarchyLevel.Environments)
                {
                    performPostSerialisationProcessingRecursive(environment, hierarchyLevel, root);
                }
            }
        }

        public void PerformPostSerialisationProcessing()
        {
            performPostSerialisationProcessingRecursive(this, null, this);
        }

        public EnvironmentHierarchyBase GetHierarchyLevelByNamespace(String hierarchyLevelNamespace)
        {
            return getHierarchyLevelByNamespaceRecursive(hierarchyLevelNamespace, this);
        }

        /// <summary>
        /// Linear scan returning the first case-insensitive match, or null when no block has that
        /// name.
        /// </summary>
        public VariableBlock GetVariableBlockByName(String variableBlockName)
        {
            VariableBlock retVal = null;

            foreach (VariableBlock varBlock in this.VariableBlocks)
            {
                if (varBlock.Name.Equals(variableBlockName, StringComparison.InvariantCultureIgnoreCase))
                {
                    retVal = varBlock;
                    break;
                }
            }

            return retVal;
        }
    }
}
