using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MZFileChecker.Tests
{
    /// <summary>
    /// Drives the real MainForm as the program joins it: its private controls and handlers are
    /// reached by name. Settings live in Mono's registry under the HOME that the runsettings set.
    /// </summary>
    internal static class Ui
    {
        public const string SettingsKey = @"Software\MZFileChecker";

        public static MainForm Open(bool freshSettings = false)
        {
            if (freshSettings)
            {
                Registry.CurrentUser.DeleteSubKeyTree(SettingsKey, false);
            }
            MainForm form = new MainForm();
            form.Show();
            Application.DoEvents();
            return form;
        }

        public static T Get<T>(MainForm form, string name)
        {
            return (T)typeof(MainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        public static void Call(MainForm form, string handler, object args)
        {
            typeof(MainForm).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { form, args });
        }

        /// <summary>
        /// Runs the action and answers each modal box it opens: a save dialog gets saveAs typed
        /// and saved, any other box is closed. Returns each box as "caption|message".
        /// </summary>
        public static List<string> Answering(Action action, string saveAs = null)
        {
            List<string> seen = new List<string>();
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !(f is MainForm) && f.Visible);
                if (box == null)
                {
                    return;
                }
                timer.Stop();
                FieldInfo message = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                seen.Add(box.Text + "|" + (message == null ? "" : message.GetValue(box)));
                ComboBox fileName = box.Controls.OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
                if (fileName != null && saveAs != null)
                {
                    fileName.Text = saveAs;
                    box.Controls.OfType<Button>().First(b => b.Text == "Save").PerformClick();
                }
                else
                {
                    box.Close();
                }
                timer.Start();
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Dispose();
            }
            return seen;
        }

        public static void Compare(MainForm form, string oldFolder, string newFolder)
        {
            Get<TextBox>(form, "txtOldFolder").Text = oldFolder;
            Get<TextBox>(form, "txtNewFolder").Text = newFolder;
            Get<Button>(form, "btnCompare").PerformClick();
            WaitForCompare(form);
        }

        /// <summary>
        /// Pumps messages until the worker is done and its completion has turned Compare back on.
        /// </summary>
        public static void WaitForCompare(MainForm form)
        {
            BackgroundWorker worker = Get<BackgroundWorker>(form, "compareWorker");
            Button compare = Get<Button>(form, "btnCompare");
            Stopwatch watch = Stopwatch.StartNew();
            while ((worker.IsBusy || !compare.Enabled) && watch.Elapsed < TimeSpan.FromSeconds(30))
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(compare.Enabled, "the compare did not finish");
        }

        /// <summary>
        /// Makes a new folder holding the given files, as pairs of relative path and text.
        /// </summary>
        public static string MakeFolder(params string[] pathsAndTexts)
        {
            string folder = Path.Combine(Path.GetTempPath(), "MZFileChecker.Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            for (int i = 0; i < pathsAndTexts.Length; i += 2)
            {
                string file = Path.Combine(folder, pathsAndTexts[i]);
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, pathsAndTexts[i + 1]);
            }
            return folder;
        }

        /// <summary>
        /// The list's rows as "status|relative path".
        /// </summary>
        public static List<string> Rows(MainForm form)
        {
            return Get<ListView>(form, "lstResults").Items.Cast<ListViewItem>()
                .Select(item => item.Text + "|" + item.SubItems[1].Text).ToList();
        }
    }
}
