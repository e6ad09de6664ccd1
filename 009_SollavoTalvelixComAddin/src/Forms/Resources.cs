using System.Drawing;
using System.Resources;

namespace Sollavo.TalvelixComAddin.Forms
{
    /// <summary>
    /// The images of Sollavo.TalvelixComAddin.Forms (Resources.resx; blank placeholders).
    /// </summary>
    internal class Resources
    {
        private static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // Created on first use. The base name must match the embedded resources' full
                // name, or GetObject throws MissingManifestResourceException.
                if (s_resourceManager == null)
                {
                    s_resourceManager = new ResourceManager("Sollavo.TalvelixComAddin.Forms.Resources", typeof(Resources).Assembly);
                }
                return s_resourceManager;
            }
        }

        internal static Bitmap up
        {
            // GetObject gives null for a missing name, so the cast gives null instead of throwing.
            get { return (Bitmap)ResourceManager.GetObject("up"); }
        }

        internal static Bitmap down
        {
            get { return (Bitmap)ResourceManager.GetObject("down"); }
        }
    }
}
