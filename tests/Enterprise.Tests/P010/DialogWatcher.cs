using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace Enterprise.Tests.P010
{
	/// <summary>
	/// Answers the modal dialogs the RTD server shows (message boxes, notices, the login dialog)
	/// from a background thread, so no test blocks on one, and records their texts.
	/// </summary>
	internal sealed class DialogWatcher : IDisposable
	{
		private readonly Thread m_thread;
		private readonly HashSet<Form> m_seen = new HashSet<Form>();
		private volatile bool m_stop;

		public readonly List<string> Texts = new List<string>();

		/// <summary>The answer to a Yes/No question (given its text).</summary>
		public Func<string, DialogResult> Answer = text => DialogResult.No;

		/// <summary>User name and password typed into the login dialog (Cancel when null).</summary>
		public string LoginUser, LoginPassword;

		public DialogWatcher()
		{
			m_thread = new Thread(watch) { IsBackground = true };
			m_thread.Start();
		}

		public bool Saw(string part)
		{
			lock (Texts) return Texts.Any(t => t.Contains(part));
		}

		/// <summary>Waits until a dialog holding the text was shown; fails with the texts seen otherwise.</summary>
		public void Expect(string part, int timeoutMs = 15000)
		{
			DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
			while (!Saw(part) && DateTime.Now < end) Thread.Sleep(50);
			lock (Texts) Xunit.Assert.True(Saw(part), "no dialog with \"" + part + "\" in:\n" + string.Join("\n--\n", Texts));
		}

		private void watch()
		{
			while (!m_stop)
			{
				Thread.Sleep(50);
				Form[] forms;
				try { forms = Application.OpenForms.Cast<Form>().ToArray(); }
				catch (InvalidOperationException) { continue; }
				foreach (Form form in forms)
				{
					if (!form.IsHandleCreated || !form.Visible) continue;
					if (m_seen.Add(form))
					{
						lock (Texts) Texts.Add(describe(form));
					}
					try { form.BeginInvoke(new Action(() => answer(form))); }
					catch (Exception) { }
				}
			}
		}

		private void answer(Form form)
		{
			if (form.IsDisposed || !form.Visible) return;
			if (form.GetType().Name == "Credentials")
			{
				if (LoginUser == null) { form.DialogResult = DialogResult.Cancel; return; }
				form.Controls["userName"].Text = LoginUser;
				form.Controls["password"].Text = LoginPassword;
				((Button)form.Controls["ok"]).PerformClick();
				return;
			}
			string text = describe(form);
			bool question = form.Controls.OfType<Button>().Any(b => b.Visible && b.Text.Replace("&", "") == "Yes") || text.Contains("?");
			DialogResult result = question ? Answer(text) : DialogResult.OK;
			Button button = form.Controls.OfType<Button>().FirstOrDefault(b => b.Visible && b.Text.Replace("&", "") == result.ToString());
			if (button != null) button.PerformClick(); else form.DialogResult = result;
		}

		/// <summary>The caption, the labels and the form's own text fields (the message box's message).</summary>
		private static string describe(Form form)
		{
			List<string> parts = new List<string> { form.Text };
			parts.AddRange(form.Controls.OfType<Label>().Select(l => l.Text));
			for (Type type = form.GetType(); type != typeof(Form); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.FieldType == typeof(string)) parts.Add(field.GetValue(form) as string);
				}
			}
			return string.Join("|", parts.Where(p => !string.IsNullOrEmpty(p)));
		}

		public void Dispose()
		{
			m_stop = true;
			m_thread.Join(1000);
		}
	}
}
