using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Zalnomex.Decipher.GUI.Tests
{
    /// <summary>
    /// Runs every test body on one UI thread, as the program runs its forms on one thread, and
    /// keeps the layout files in a folder of their own.
    /// </summary>
    internal static class Ui
    {
        private static readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private static readonly List<System.Windows.Forms.Timer> _timers = new List<System.Windows.Forms.Timer>();
        internal static readonly string Folder = Path.Combine(Path.GetTempPath(), "RegexDesigner.Tests." + Guid.NewGuid().ToString("N"));

        static Ui()
        {
            Directory.CreateDirectory(Folder);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Folder);
            Environment.CurrentDirectory = Folder;
            Thread thread = new Thread(() => { foreach (Action action in _queue.GetConsumingEnumerable()) action(); });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        internal static void Run(Action body)
        {
            Exception error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                _queue.Add(() =>
                {
                    try { body(); }
                    catch (Exception e) { error = e; }
                    finally { _timers.ForEach(t => t.Dispose()); _timers.Clear(); done.Set(); }
                });
                done.Wait();
            }
            if (error != null)
                throw new Exception(error.Message, error);
        }

        /// <summary>
        /// Pumps messages until the condition holds, for at most ten seconds.
        /// </summary>
        internal static void WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!condition())
            {
                if (DateTime.Now > end)
                    throw new TimeoutException("The condition did not come true in time.");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Hands the next modal form that opens to the handler, which answers it.
        /// </summary>
        internal static void WhenShown(Action<Form> handler)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            _timers.Add(timer);
            timer.Interval = 50;
            Form[] open = Application.OpenForms.Cast<Form>().ToArray();
            timer.Tick += (sender, e) =>
            {
                Form modal = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && !open.Contains(f));
                if (modal == null)
                    return;
                timer.Dispose();
                handler(modal);
            };
            timer.Start();
        }

        /// <summary>
        /// Answers the next message box and returns a reader of the text it showed.
        /// </summary>
        internal static Func<string> AnswerMessage(DialogResult answer)
        {
            string text = null;
            WhenShown(box => { text = Get<string>(box, "msgbox_text"); box.DialogResult = answer; });
            return () => text;
        }

        /// <summary>
        /// Answers the next file dialog with the file name, as a user typing it and pressing Open or Save.
        /// </summary>
        internal static void AnswerFile(string fileName)
        {
            WhenShown(form =>
            {
                CommonDialog dialog = Get<CommonDialog>(form, "owner");
                Get<ComboBox>(dialog, "fileNameComboBox").Text = fileName;
                Get<Button>(dialog, "openSaveButton").PerformClick();
            });
        }

        internal static frmMain Start()
        {
            frmMain form = new frmMain();
            form.Show();
            Application.DoEvents();
            return form;
        }

        internal static void Click(frmMain form, string menuItem)
        {
            Get<MenuItem>(form, menuItem).PerformClick();
        }

        /// <summary>
        /// Runs a match from the Match menu and returns the top nodes of Match Results once it has finished.
        /// </summary>
        internal static string[] Match(frmMain form, string input, string pattern, string replace = "")
        {
            form._panelInputText.Text = input;
            form._panelRegularExpression.Text = pattern;
            form._panelReplaceExpression.Text = replace;
            Click(form, "mitmExpression_Match");
            WaitFor(() => Get<ToolBarButton>(form, "tbbTestRegex").Enabled);
            return Tree(form._panelMatchResults, "tvResult").Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
        }

        internal static TreeView Tree(Control owner, string field)
        {
            return Get<TreeView>(owner, field);
        }

        internal static T Get<T>(object owner, string field)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (info != null)
                    return (T)info.GetValue(owner);
            }
            throw new MissingFieldException(owner.GetType().Name, field);
        }
    }
}
