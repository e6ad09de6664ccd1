using System.Drawing;
using System.Resources;

namespace Sollavo.TalvelixComAddin
{
    /// <summary>
    /// The images of Sollavo.TalvelixComAddin (Resources.resx; blank placeholders).
    /// </summary>
    internal class Resources
    {
        private static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (s_resourceManager == null)
                {
                    // Same pattern as the Forms class, with its own base name. The two classes
                    // differ only by namespace.
                    s_resourceManager = new ResourceManager("Sollavo.TalvelixComAddin.Resources", typeof(Resources).Assembly);
                }
                return s_resourceManager;
            }
        }

        internal static Bitmap Searching
        {
            get { return (Bitmap)ResourceManager.GetObject("Searching"); }
        }
    }
}
