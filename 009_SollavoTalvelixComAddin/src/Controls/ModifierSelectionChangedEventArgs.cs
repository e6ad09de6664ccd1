using System;

namespace Sollavo.TalvelixComAddin.Controls
{
    /// <summary>
    /// The modifier chosen in the advanced options (its name as shown).
    /// </summary>
    public class ModifierSelectionChangedEventArgs : EventArgs
    {
        public ModifierSelectionChangedEventArgs(string selectedModifier)
        {
            SelectedModifier = selectedModifier;
        }

        public string SelectedModifier { get; private set; }
    }
}
