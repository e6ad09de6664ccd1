using System;
using System.Text.RegularExpressions;
using System.Collections.Specialized;

namespace Sollavo.Util.CommandLine
{   
    /// <summary>
    /// Parses command-line switches into a case-insensitive dictionary. StringDictionary
    /// lower-cases its keys.
    /// </summary>
    public class Arguments
    {
        // Variables
        private StringDictionary Parameters;

        // Constructor
        public Arguments(string[] Args)
        {
            Parameters = new StringDictionary();
            // The pattern splits on a leading "-", "--" or "/" and on the first "=" or ":". The
            // limit of 3 keeps any later "=" or ":" inside the value.
            Regex Spliter = new Regex(@"^-{1,2}|^/|=|:", 
                RegexOptions.IgnoreCase|RegexOptions.Compiled);

            // One optional leading quote and one optional trailing quote are removed. A lone quote
            // at either end is also stripped.
            Regex Remover = new Regex(@"^['""]?(.*?)['""]?$", 
                RegexOptions.IgnoreCase|RegexOptions.Compiled);

            string Parameter = null;
            string[] Parts;

            // Valid parameters forms:
            // {-,/,--}param{ ,=,:}((",')value(",'))
            // Examples: 
            // -param1 value1 --param2 /param3:"Test-:-work" 
            //   /param4=happy -param5 '--=nice=--'
            foreach(string Txt in Args)
            {
                // Look for new parameters (-,/ or --) and a
                // possible enclosed value (=,:)
                Parts = (Txt.StartsWith("-") || Txt.StartsWith("/")) ? Spliter.Split(Txt,3) : new string[] { Txt };

                // "-a" gives 2 parts, "-a=b" gives 3, and a bare word gives 1. A bare word that
                // contains ":" is kept whole and taken as a value.
                switch(Parts.Length)
                {
                // Found a value (for the last parameter 
                // found (space separator))
                case 1:
                    if(Parameter != null)
                    {
                        // The first occurrence of a parameter wins. Later duplicates are ignored.
                        if(!Parameters.ContainsKey(Parameter))
                        {
                            Parts[0] = 
                                Remover.Replace(Parts[0], "$1");

                            Parameters.Add(Parameter, Parts[0]);
                        }
                        Parameter=null;
                    }
                    // else Error: no parameter waiting for a value (skipped)
                    break;

                // Found just a parameter
                case 2:
                    // The last parameter is still waiting. 
                    // With no value, set it to true.
                    if(Parameter != null)
                    {
                        // A switch followed directly by another switch is recorded as "true".
                        if(!Parameters.ContainsKey(Parameter)) 
                            Parameters.Add(Parameter, "true");
                    }
                    Parameter=Parts[1];
                    break;

                // Parameter with enclosed value
                case 3:
                    // The last parameter is still waiting. 
                    // With no value, set it to true.
                    if(Parameter != null)
                    {
                        if(!Parameters.ContainsKey(Parameter)) 
                            Parameters.Add(Parameter, "true");
                    }

                    Parameter = Parts[1];

                    // Remove possible enclosing characters (",')
                    if(!Parameters.ContainsKey(Parameter))
                    {
                        Parts[2] = Remover.Replace(Parts[2], "$1");
                        Parameters.Add(Parameter, Parts[2]);
                    }

                    Parameter=null;
                    break;
                }
            }
            // In case a parameter is still waiting
            if(Parameter != null)
            {
                // A trailing switch with no value is set to "true".
                if(!Parameters.ContainsKey(Parameter)) 
                    Parameters.Add(Parameter, "true");
            }
        }

        // Retrieve a parameter value if it exists 
        // (overriding C# indexer property)
        public string this [string Param]
        {
            get
            {
                // Returns null for parameters that were never given.
                return(Parameters[Param]);
            }
        }

        /// <summary>
        /// Function to expose all parameters as a dictionary
        /// </summary>
        /// <returns>StringDictionary</returns>
        public StringDictionary Dictionary
        {
            get
            {
            	return Parameters;
            }
        }
    }
}
