using System;
using System.IO;

namespace Sollavo.TalvelixClientCommon
{
    /// <summary>
    /// Removes the folders the toolkit leaves in the user's documents folder: "Add-in Express"
    /// (add-in loader and registrator logs) and "Caldera Toolkit" (preferences, application logs,
    /// cached field configuration). Each step and failure is reported through CleanUpHelperEvent.
    /// </summary>
    public static class CleanUpHelper
    {
        private const string ADDIN_EXPRESS_FOLDER = "Add-in Express";
        private const string TOOLKIT_FOLDER = "Caldera Toolkit";

        public static event EventHandler<CleanUpHelperEventArgs> CleanUpHelperEvent;

        /// <summary>
        /// Deletes the add-in loader's log folder with its contents.
        /// </summary>
        /// <param name="throwOnError">Rethrow a failure after reporting it.</param>
        public static void deleteMyDocumentsAddinExpressFolder(bool throwOnError)
        {
            deleteMyDocumentsFolder(ADDIN_EXPRESS_FOLDER, throwOnError, true);
        }

        /// <summary>
        /// Deletes the toolkit's user folder.
        /// </summary>
        /// <param name="throwOnError">Rethrow a failure after reporting it.</param>
        /// <param name="recursive">Delete the files and folders inside it too; otherwise only an empty folder goes.</param>
        public static void deleteMyDocumentsToolkitFolder(bool throwOnError, bool recursive)
        {
            deleteMyDocumentsFolder(TOOLKIT_FOLDER, throwOnError, recursive);
        }

        private static void deleteMyDocumentsFolder(string folderName, bool throwOnError, bool recursive)
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), folderName);

            try
            {
                if (Directory.Exists(folder))
                {
                    onCleanUpHelperEvent(string.Format("Removing folder: '{0}'", folder));
                    Directory.Delete(folder, recursive);
                    onCleanUpHelperEvent(string.Format("Removed folder: '{0}'", folder));
                }
                else
                {
                    onCleanUpHelperEvent(string.Format("Folder not found: '{0}'", folder));
                }
            }
            catch (Exception ex)
            {
                onCleanUpHelperEvent(string.Format("Unable to remove folder '{0}': {1}", folder, ex.Message));
                if (throwOnError)
                {
                    throw;
                }
            }
        }

        private static void onCleanUpHelperEvent(string message)
        {
            EventHandler<CleanUpHelperEventArgs> handler = CleanUpHelperEvent;
            if (handler != null)
            {
                handler(null, new CleanUpHelperEventArgs(message));
            }
        }
    }
}
