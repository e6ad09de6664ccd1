// Excel stand-in, add-in part (h009): the _Application members an add-in calls.

namespace Microsoft.Office.Interop.Excel
{
    public partial interface _Application
    {
        /// <summary>The handle of the main Excel window.</summary>
        int Hwnd { get; }

        Window ActiveWindow { get; }

        _Application Application { get; }

        bool Visible { get; set; }

        bool ScreenUpdating { get; set; }

        Microsoft.Office.Core.LanguageSettings LanguageSettings { get; }

        /// <summary>Evaluates a formula ("=name(args)", a reference, a constant) as a cell would.</summary>
        object Evaluate(object Name);

        /// <summary>Selects the cell or range named by Reference.</summary>
        void Goto(object Reference, object Scroll);

        /// <summary>Asks the user for a value; Type 8 returns a Range; false when cancelled.</summary>
        object InputBox(string Prompt, object Title, object Default, object Left, object Top, object HelpFile, object HelpContextID, object Type);

        /// <summary>Loads an XLL (in the stand-in: the XLL module of the loaded add-in beside it); true when loaded.</summary>
        bool RegisterXLL(string Filename);
    }
}
