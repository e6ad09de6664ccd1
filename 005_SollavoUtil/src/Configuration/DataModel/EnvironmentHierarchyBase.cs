/*
 * Shared behaviour of every level of the environment hierarchy, both the root config and each
 * nested environment. A level's effective variables are built lazily on the first read of
 * Variables: its own XML variables first, then copies from referenced variable blocks, then copies
 * of the parent's effective variables, with the earliest entry winning for a name compared
 * ignoring case. The list is then checked for values that are exactly a self-reference, and every
 * %NAME% reference in a value is substituted from the same list, with unresolved names collected
 * into one MissingEnvironmentVariableException. Parent and Root must be set first, since the
 * namespace and the block lookup read them.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq;
using System.Text;

namespace Sollavo.Util.Configuration.DataModel
{
    public abstract class EnvironmentHierarchyBase
    {
        /// <summary>
        /// Set by EnvironmentConfig post-processing; used to find variable blocks by name.
        /// </summary>
        [XmlIgnore]
        public EnvironmentConfig Root
        {
            get;
            set;
        }

        /// <summary>
        /// Null at the root; read when building the namespace and when inheriting variables.
        /// </summary>
        [XmlIgnore]
        public EnvironmentHierarchyBase Parent
        {
            get;
            set;
        }

        /// <summary>
        /// Built once and cached, so it reflects Parent only if Parent was set before the first
        /// read; a root named Prod with a child Web gives Prod.Web.
        /// </summary>
        [XmlIgnore]
        public string Namespace
        {
            get
            {
                if (m_namespace == null)
                {
                    m_namespace = buildNamespace();
                }
                return m_namespace;
            }
        }

        /// <summary>
        /// m_variables is assigned before validation and substitution because replaceValueVariables
        /// and findVariableByName read this property again; left null, each read would start a new
        /// build and recurse without end.
        /// </summary>
        [XmlIgnore]
        public List<Variable> Variables
        {
            get
            {
                if (m_variables == null)
                {
                    m_variables = buildVariables();

                    validateVariables(m_variables);

                    replaceValueVariables();
                }
                return m_variables;
            }
        }

        [XmlAttribute("name")]
        public string Name { get; set; }

        /// <summary>
        /// Variables declared in XML at this level only; Variables holds the merged result.
        /// </summary>
        [XmlArray("Variables")]
        [XmlArrayItem("Variable")]
        public Variable[] VariablesForXml { get; set; }

        /// <summary>
        /// Names of blocks in the root's VariableBlocks whose variables this level takes in.
        /// </summary>
        [XmlArray("VariableBlockReferences")]
        [XmlArrayItem("VariableBlockReference")]
        public string[] VariableBlockReferences { get; set; }

        [XmlArray("Environments")]
        [XmlArrayItem("Environment")]
        public Environment[] Environments { get; set; }

        /// <summary>
        /// Updates a variable matched by name ignoring case, or appends a new one to this level's
        /// merged list. The value is neither checked nor substituted, and child levels that have
        /// already built their lists keep their own copies.
        /// </summary>
        public void SetVariable(string name, string value)
        {
            Variable variable = findVariableByName(name);

            if (variable != null)
            {
                variable.Value = value;
            }
            else
            {
                variable = new Variable();
                variable.Name = name;
                variable.Value = value;
                this.Variables.Add(variable);
            }
        }

        /// <summary>
        /// Case-insensitive lookup in the merged list, null when absent; the first call builds the
        /// list and can throw any of its build errors.
        /// </summary>
        public Variable GetVariable(string name)
        {
            return findVariableByName(name);
        }

        /// <summary>
        /// Prepends the parent's namespace and a dot, recursing up to the root; a null Name appends
        /// nothing.
        /// </summary>
        private string buildNamespace()
        {
            StringBuilder namesp = new StringBuilder();

            namesp.Append(this.Name);

            if (this.Parent != null)
            {
                namesp.Insert(0, ".");
                namesp.Insert(0, this.Parent.Namespace);
            }
            return namesp.ToString();
        }

        /// <summary>
        /// Reads Variables, so the first use triggers the lazy build.
        /// </summary>
        private Variable findVariableByName(string variableName)
        {
            Variable retVal = null;
            
            foreach (Variable variable in this.Variables)
            {
                if (variable.Name.Equals(variableName, StringComparison.InvariantCultureIgnoreCase))
                {
                    retVal = variable;
                    break;
                }
            }

            return retVal;
        }

        private List<Variable> buildVariables()
        {
            List<Variable> variables = new List<Variable>();

            // Load up with the variables defined at this level of the hierarchy.
            if (this.VariablesForXml != null)
            {
                foreach (Variable variable in this.VariablesForXml)
                {
                    // Contains uses Variable.Equals, so of two same-named declarations at this
                    // level only the first is kept.
                    if (!variables.Contains(variable))
                    {
                        variable.SourceNamespace = this.Namespace;
                        variables.Add(variable);
                    }
                }
            }

            // Load up with variables from VariableBlock references.
            if (this.VariableBlockReferences != null)
            {
                VariableBlock varBlock;
                foreach (String variableBlockRef in this.VariableBlockReferences)
                {
                    // Needs Root to have been set by post-processing.
                    varBlock = this.Root.GetVariableBlockByName(variableBlockRef);

                    if (varBlock != null)
                    {
                        foreach (Variable variable in varBlock.Variables)
                        {
                            if (!variables.Contains(variable))
                            {
                                // Each level takes a copy, so substituting its values leaves the
                                // shared block as it is for the other levels that reference it.
                                Variable blockVariable = variable.Clone();
                                blockVariable.SourceNamespace = varBlock.Name;
                                variables.Add(blockVariable);
                            }
                        }
                    }
                    else
                    {
                        // An unknown block name fails the whole build rather than being skipped.
                        throw new EnvironmentConfigException(String.Format("Missing variable block '{0}'.", variableBlockRef));
                    }
                }
            }

            // Load up with variables from parents.
            if (this.Parent != null && this.Parent.Variables != null)
            {
                // Reading Parent.Variables builds the parent's list first, so inherited values
                // arrive already substituted at the parent's level. If the parent has A=x and
                // B=%A%/y, B arrives as x/y even when this level redefines A.
                foreach(Variable variable in this.Parent.Variables)
                {
                    if (!variables.Contains(variable))
                    {
                        // A copy, so SetVariable on this level leaves the parent's value as it is.
                        variables.Add(variable.Clone());
                    }
                }
            }

            return variables;
        }

        /// <summary>
        /// Missing names are gathered across all variables before throwing, so the exception lists
        /// each unresolved name once, in sorted order, after every resolvable reference has been
        /// substituted.
        /// </summary>
        private void replaceValueVariables()
        {
            if (this.Variables != null)
            {
                SortedList<String, String> missingVariables = new SortedList<String, String>();

                foreach (Variable variable in this.Variables)
                {
                    replaceValueVariables(variable, ref missingVariables);
                }

                if (missingVariables.Count > 0)
                {
                    MissingEnvironmentVariableException missing = new MissingEnvironmentVariableException();
                    String[] missingNames = new String[missingVariables.Count];
                    missingVariables.Values.CopyTo(missingNames, 0);
                    missing.MissingVariables = missingNames;
                    throw(missing);
                }

            }
        }

        /// <summary>
        /// Substitutes every reference in one variable's value, recursing into referenced variables
        /// that still hold references.
        /// </summary>
        private void replaceValueVariables(Variable variable, ref SortedList<String, String> missingVariables)
        {
            // A variable met again while its own references are being resolved refers to itself,
            // directly or through other variables.
            if (m_variablesBeingReplaced.Contains(variable))
            {
                throw (new EnvironmentConfigException(String.Format("The variable '{0}' in environment '{1}' references itself.",
                    variable.Name,
                    this.Namespace)));
            }
            m_variablesBeingReplaced.Add(variable);

            // Names come back in the order of their first appearance, each listed once.
            List<string> variableNames = findValueVariables(variable.Value);

            Variable referencedVariable;

            foreach (string variableName in variableNames)
            {
                referencedVariable = findVariableByName(variableName);

                if (referencedVariable != null)
                {
                    // Check that the referenced variable isn't itself null.
                    // This would happen if providing a null value in a variable refernce,
                    // e.g. some package's web.config encrypted connection strings.
                    if (referencedVariable.Value != null)
                    {
                        // Resolves nested references before substituting. Two variables that refer
                        // to each other are stopped at the top of this method.
                        if (referencedVariable.Value.Contains('%'))
                        {
                            // For example, with A=%B%x, B=%C%y and C=z, resolving A first resolves
                            // B to zy, then A becomes zyx.
                            replaceValueVariables(referencedVariable, ref missingVariables);
                        }
                       
                        // Keeps the value as it stood just before this replacement, read back
                        // through Variable.OriginalActualValue.
                        variable.OriginalActualValue = variable.Value ;

                        variable.Value = variable.Value.Replace('%' + variableName + '%', referencedVariable.Value);
                    }
                    else
                    {
                        // Throw an exception about referencing a null variable.
                        throw new EnvironmentConfigException(String.Format("The referenced variable '{0}' is NULL at the '{1}' environment level.", 
                            referencedVariable.Name, this.Namespace));
                    }
                }
                else if (!missingVariables.ContainsKey(variableName))
                {
                    missingVariables.Add(variableName, variableName);
                }
            }

            // Leaves the in-progress set, so a later reference to this variable from elsewhere is
            // not taken as a cycle.
            m_variablesBeingReplaced.Remove(variable);
        }

        /// <summary>
        /// Splits text on the delimiter in pairs: %A%-%B% yields A then B. A lone trailing % is
        /// ignored, and text between two unrelated percent signs, as in 50% or 20%, yields the name
        /// ' or 20'.
        /// </summary>
        private List<string> findValueVariables(string text)
        {
            List<string> variables = new List<string>();

            if (!String.IsNullOrEmpty(text))
            {
                int idx = text.IndexOf(EnvironmentConfig.VARIABLE_VALUE_DELIMITER);
                while (idx > -1)
                {
                    int idx2 = text.IndexOf(EnvironmentConfig.VARIABLE_VALUE_DELIMITER, idx + 1);
                    if (idx2 > -1)
                    {
                        string variableName = text.Substring(idx + 1, idx2 - idx - 1);
                        if (!variables.Contains(variableName))
                        {
                            variables.Add(variableName);
                        }
                        idx = text.IndexOf(EnvironmentConfig.VARIABLE_VALUE_DELIMITER, idx2 + 1);
                    }
                    else
                    {
                        idx = -1;
                    }
                }
            }

            return variables;
        }

        /// <summary>
        /// Catches only a value that is exactly %NAME% with its own name, compared
        /// case-sensitively; longer self-references such as x%NAME% and cycles through other
        /// variables are caught during substitution.
        /// </summary>
        private void validateVariables(List<Variable> variables)
        {
            string circularReference;

            foreach (Variable variable in variables)
            {
                if (!String.IsNullOrEmpty(variable.Value))
                {
                    // Check for a circular reference - variables whose value references itself.
                    circularReference = String.Format("{0}{1}{0}", EnvironmentConfig.VARIABLE_VALUE_DELIMITER, variable.Name);
                    if (variable.Value.Equals(circularReference))
                    {
                        throw (new EnvironmentConfigException(String.Format("The variable '{0}' in environment '{1}' references itself.",
                            variable.Name,
                            this.Namespace)));
                    }
                }
            }

        }
        
        private string m_namespace;
        private List<Variable> m_variables;
        /// <summary>
        /// Variables whose references are being resolved along the current recursion path; a repeat
        /// means a cycle.
        /// </summary>
        private List<Variable> m_variablesBeingReplaced = new List<Variable>();
    }
}
