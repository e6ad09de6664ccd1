using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Sollavo.TalvelixAdminTool;
using Sollavo.TalvelixClientCommon;

namespace Enterprise.Tests.P008
{
    /// <summary>
    /// Opens the admin tool's MainForm as its user does and clicks its controls; a timer closes every
    /// message box it shows (their captions and texts land in Dialogs). The two config files beside
    /// the assemblies start as the shipped samples and are put back as they were on Dispose.
    /// Mono posts every WindowsFormsSynchronizationContext (the BackgroundWorker's completion) to one static control,
    /// made by the first thread that made a control (it may be another part's UI thread, since ended): while the form
    /// is open that control is one of this thread's.
    /// </summary>
    public sealed class AdminToolHarness : IDisposable
    {
        public readonly List<string> Dialogs = new List<string>();
        public MainForm Form;
        private readonly Dictionary<string, string> m_saved = new Dictionary<string, string>();
        private static readonly FieldInfo s_invokeControl = typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", BindingFlags.NonPublic | BindingFlags.Static);
        private readonly object m_savedInvokeControl;
        private readonly Control m_invokeControl = new Control();

        public AdminToolHarness()
        {
            foreach (string path in new[] { RtdConfigPath, AddinConfigPath })
                m_saved[path] = File.ReadAllText(path);
            // the shipped samples, not what a run stopped halfway (P009/P010 hosts) left there
            string repo = Dir;
            while (!File.Exists(Path.Combine(repo, "Enterprise.sln")))
                repo = Path.GetDirectoryName(repo);
            File.Copy(Path.Combine(repo, "003_SollavoTalvelixClientCommon", "rtdlocal_config.xml"), RtdConfigPath, true);
            File.Copy(Path.Combine(repo, "009_SollavoTalvelixComAddin", "addin_config.xml"), AddinConfigPath, true);
            m_invokeControl.CreateControl();
            if (s_invokeControl != null)
            {
                m_savedInvokeControl = s_invokeControl.GetValue(null);
                s_invokeControl.SetValue(null, m_invokeControl);
            }
            Run(() => { Form = new MainForm(); Form.Show(); });
        }

        public static string Dir
        {
            get { return Path.GetDirectoryName(new Uri(typeof(RtdLocalConfig).Assembly.CodeBase).LocalPath); }
        }
        public static string RtdConfigPath { get { return Path.Combine(Dir, "rtdlocal_config.xml"); } }
        public static string AddinConfigPath { get { return Path.Combine(Dir, "addin_config.xml"); } }

        public T Get<T>(string field) { return Field<T>(Form, field); }

        public static T Field<T>(object owner, string field)
        {
            return (T)owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>Clicks a control of the form (its Click event, as the designer wired it).</summary>
        public void Click(string field) { Click(Get<Control>(field)); }

        public void Click(Control control)
        {
            Run(() => typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance)
                                     .Invoke(control, new object[] { EventArgs.Empty }));
        }

        /// <summary>Runs an action on this thread while the message-box closer ticks, then pumps until done.</summary>
        public void Run(Action action, Func<bool> done = null, int seconds = 60)
        {
            using (var closer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                closer.Tick += delegate
                {
                    foreach (Form open in new ArrayList(Application.OpenForms))
                    {
                        if (open == Form || open.GetType().Name != "MessageBoxForm") continue;
                        FieldInfo text = open.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        Dialogs.Add(open.Text + "|" + (text == null ? null : text.GetValue(open)));
                        open.Close();
                    }
                };
                closer.Start();
                try
                {
                    action();
                    DateTime end = DateTime.Now.AddSeconds(seconds);
                    while (done != null && !done() && DateTime.Now < end)
                    {
                        Application.DoEvents();
                        Thread.Sleep(20);
                    }
                    Application.DoEvents();
                }
                finally { closer.Stop(); }
            }
        }

        public void Dispose()
        {
            if (Form != null)
            {
                Form.Close();
                Form.Dispose();
            }
            foreach (var saved in m_saved)
                File.WriteAllText(saved.Key, saved.Value);
            if (s_invokeControl != null)
                s_invokeControl.SetValue(null, m_savedInvokeControl);
            m_invokeControl.Dispose();
        }
    }
}
