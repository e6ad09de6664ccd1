/*
 * Exception listing variable names that values reference but the level being resolved does not
 * define. Message is stored, not taken from the base. Every constructor and every assignment to
 * MissingVariables rebuilds it as a header followed by one name per line. The filename constructor
 * fills the header's placeholder, while the other constructors leave it empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Sollavo.Util.Configuration.DataModel;

namespace Sollavo.Util.Configuration
{
    [Serializable()]
    public class MissingEnvironmentVariableException : Exception
    {
        public MissingEnvironmentVariableException()
        {
            rebuildMessage();
        }

        public MissingEnvironmentVariableException(string filename)
        {
            m_filename = filename;
            rebuildMessage();
        }

        public System.Collections.ICollection MissingVariables
        {
            get { return this.m_missingVariables; }
            set
            {
                m_missingVariables = value;
                rebuildMessage();
            }
        }

        public override string Message
        {
            get
            {
                return m_message;
            }
        }

        protected MissingEnvironmentVariableException(System.Runtime.Serialization.SerializationInfo info,
           System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
            rebuildMessage();
        }

        private void rebuildMessage()
        {
            StringBuilder builder = new StringBuilder();

            builder.Append(String.Format("The following environmental variables were referenced in the source, but were not present in the environment file {0} :\n",m_filename));
            if (this.m_missingVariables != null)
            {
                // Each item is cast to String, so the collection must hold only strings.
                foreach (String missingVariable in this.m_missingVariables)
                {
                    builder.Append(missingVariable);
                    builder.Append("\n");
                }
            }
            this.m_message = builder.ToString();
        }

        System.Collections.ICollection m_missingVariables;
        string m_message;
        String m_filename;
    }
}
