using System;
using System.Windows.Forms;

namespace Enterprise.Tests.P003
{
	/// <summary>
	/// Plays the user for a modal dialog: a WinForms timer on the calling thread (pumped by the
	/// dialog's modal loop) hands the first shown form of type T to the action, which must close it.
	/// Any later one is cancelled, and a failing action closes the form with Abort, so a test never
	/// hangs on a dialog.
	/// </summary>
	internal sealed class DialogDriver<T> : IDisposable where T : Form
	{
		private readonly Timer m_timer = new Timer();
		private T m_current;
		public Exception Error;
		public int Shown;

		public DialogDriver(Action<T> action)
		{
			m_timer.Interval = 50;
			m_timer.Tick += delegate
			{
				foreach (Form form in Application.OpenForms)
				{
					T dialog = form as T;
					if (dialog != null && dialog.Visible && dialog != m_current)
					{
						m_current = dialog;
						Shown++;
						try
						{
							if (Shown > 1)
							{
								dialog.DialogResult = DialogResult.Cancel;
							}
							else
							{
								action(dialog);
							}
						}
						catch (Exception ex)
						{
							Error = ex;
							dialog.DialogResult = DialogResult.Abort;
						}
						return;
					}
				}
			};
			m_timer.Start();
		}

		public static Control Find(Control parent, string name)
		{
			return parent.Controls.Find(name, true)[0];
		}

		public void Dispose()
		{
			m_timer.Dispose();
		}
	}
}
