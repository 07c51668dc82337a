using System;
using System.Collections.Concurrent;
using System.IO;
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
                _queue.Add(() => { try { body(); } catch (Exception e) { error = e; } finally { done.Set(); } });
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
