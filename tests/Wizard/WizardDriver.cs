using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using RENRILIO.FENDABEX.ClusterConfig.GUI;
using RENRILIO.FENDABEX.Common;

namespace RENRILIO.Tests.Wizard
{
    /// <summary>
    /// Drives the wizard as a user does: Program.Main runs on a UI thread of its own with the
    /// given lines in its cmd file; the test presses the wizard's buttons and sets the pages'
    /// controls on that thread, and reads and answers the message boxes the wizard shows.
    /// </summary>
    internal sealed class WizardDriver : IDisposable
    {
        private static readonly FieldInfo MessageText = typeof(MessageBox).GetNestedType("MessageBoxForm", BindingFlags.NonPublic)
            .GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
        private readonly Thread ui;
        private readonly ManualResetEventSlim started = new ManualResetEventSlim();
        private Exception failure;

        internal WizardDriver(params string[] cmdLines)
        {
            File.WriteAllLines(WizardCollection.CmdFile(), cmdLines);
            // The programs the wizard starts come first on PATH, as in the start script.
            string stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "stubs", "bin"));
            if (!Environment.GetEnvironmentVariable("PATH").StartsWith(stubs))
            {
                Environment.SetEnvironmentVariable("PATH", stubs + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            }
            // The log is opened once per process; closing it lets Main open it as at a real start.
            Logging.CloseLog();
            EventHandler onIdle = null;
            onIdle = (sender, e) =>
            {
                Wizard = Application.OpenForms.OfType<ClusterConfigWizard>().FirstOrDefault();
                if (Wizard != null && Wizard.HasCompletedStartup && Wizard.ActivePage != null)
                {
                    Application.Idle -= onIdle;
                    started.Set();
                }
            };
            ui = new Thread(() =>
            {
                try
                {
                    Application.Idle += onIdle;
                    // Mono's WindowsFormsSynchronizationContext posts (a BackgroundWorker's end, say)
                    // through one control, made on the first thread that used it: this run's own.
                    RuntimeHelpers.RunClassConstructor(typeof(WindowsFormsSynchronizationContext).TypeHandle);
                    Control poster = new Control();
                    poster.CreateControl();
                    typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, poster);
                    typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new string[0] });
                }
                catch (Exception e)
                {
                    failure = e;
                }
                started.Set();
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            if (!started.Wait(TimeSpan.FromSeconds(60)) || failure != null || !ui.IsAlive)
            {
                throw new InvalidOperationException("the wizard did not start", failure);
            }
        }

        internal ClusterConfigWizard Wizard { get; private set; }

        internal ClusterConfigWizardData Data { get { return (ClusterConfigWizardData)Wizard.WizardsData; } }

        /// <summary>
        /// The text of each message box the wizard showed, in order.
        /// </summary>
        internal List<string> Messages { get; } = new List<string>();

        /// <summary>
        /// The button a message box is answered with, by its text ("Yes", "No", "OK").
        /// </summary>
        internal string Answer { get; set; } = "OK";

        internal WizardPageBase Page { get { return Ui(w => w.ActivePage); } }

        /// <summary>
        /// Runs the action on the wizard's thread and waits for it, answering the message boxes
        /// it shows meanwhile.
        /// </summary>
        internal void Do(Action<ClusterConfigWizard> action)
        {
            Exception thrown = null;
            ManualResetEventSlim done = new ManualResetEventSlim();
            Wizard.BeginInvoke((MethodInvoker)(() =>
            {
                try
                {
                    action(Wizard);
                }
                catch (Exception e)
                {
                    thrown = e;
                }
                done.Set();
            }));
            DateTime until = DateTime.Now.AddSeconds(60);
            while (!done.Wait(50))
            {
                AnswerMessageBoxes();
                if (DateTime.Now > until)
                {
                    throw new TimeoutException("the wizard did not finish the action");
                }
            }
            if (thrown != null)
            {
                throw new InvalidOperationException("the wizard failed", thrown);
            }
        }

        internal T Ui<T>(Func<ClusterConfigWizard, T> query)
        {
            T result = default(T);
            Do(w => result = query(w));
            return result;
        }

        /// <summary>
        /// Presses one of the wizard's buttons (Next, Back, Commit, Restart, Cancel), as a click.
        /// </summary>
        internal void Press(string button)
        {
            Do(w => ((Button)w.Controls.Find("Button" + button, true).Single()).PerformClick());
        }

        /// <summary>
        /// From the Welcome page, picks the plug-in on the PlugIns page and presses Next.
        /// </summary>
        internal void ChoosePlugIn(string plugIn)
        {
            Press("Next");
            With<ListView>("listViewPlugIns", list => list.Items.Cast<ListViewItem>().Single(item => item.Tag.ToString() == plugIn).Selected = true);
            Press("Next");
        }

        /// <summary>
        /// Presses Next as the code validates outside its test mode (the wizard only starts here
        /// on its sample data).
        /// </summary>
        internal void PressNextChecked()
        {
            ClusterConfigWizard.USE_TEST_DATA = false;
            try
            {
                Press("Next");
            }
            finally
            {
                ClusterConfigWizard.USE_TEST_DATA = true;
            }
        }

        /// <summary>
        /// Does something with a control of the active page, found by name.
        /// </summary>
        internal void With<T>(string name, Action<T> action) where T : Control
        {
            Do(w => action((T)w.ActivePage.Controls.Find(name, true).Single()));
        }

        /// <summary>
        /// Waits until the condition holds on the wizard's thread (say, until a workflow ends).
        /// </summary>
        internal void WaitFor(Func<ClusterConfigWizard, bool> condition)
        {
            DateTime until = DateTime.Now.AddSeconds(60);
            while (!Ui(condition))
            {
                if (DateTime.Now > until)
                {
                    throw new TimeoutException("the wizard did not reach the expected state");
                }
                Thread.Sleep(100);
            }
        }

        private void AnswerMessageBoxes()
        {
            // Invoke reaches the wizard's thread through the message box's own loop.
            Wizard.Invoke((MethodInvoker)(() =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().DeclaringType == typeof(MessageBox)).ToList())
                {
                    Messages.Add((string)MessageText.GetValue(box));
                    box.Controls.OfType<Button>().First(b => b.Text == Answer || b.Text == "OK").PerformClick();
                }
            }));
        }

        public void Dispose()
        {
            if (ui.IsAlive)
            {
                Do(w =>
                {
                    w.DialogResult = DialogResult.OK;
                    w.Close();
                });
                ui.Join(TimeSpan.FromSeconds(30));
            }
            File.Delete(WizardCollection.CmdFile());
            WizardCollection.ResetSwitches();
            Logging.CloseLog();
            // Main's error handlers show a message box; they must not outlive the run.
            Application.ThreadException -= (ThreadExceptionEventHandler)Delegate.CreateDelegate(typeof(ThreadExceptionEventHandler),
                typeof(Program).GetMethod("Application_ThreadException", BindingFlags.NonPublic | BindingFlags.Static));
            AppDomain.CurrentDomain.UnhandledException -= (UnhandledExceptionEventHandler)Delegate.CreateDelegate(typeof(UnhandledExceptionEventHandler),
                typeof(Program).GetMethod("CurrentDomain_UnhandledException", BindingFlags.NonPublic | BindingFlags.Static));
        }
    }
}
