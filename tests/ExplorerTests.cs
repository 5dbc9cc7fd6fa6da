using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace MZFileChecker.Tests
{
    public class ExplorerTests
    {
        [Fact]
        public void DoubleClickShowsTheFileInItsFolderOrSaysItIsGone()
        {
            string oldFolder = Ui.MakeFolder("sub/missing.txt", "gone", "old.txt", "old");
            string newFolder = Ui.MakeFolder("added.txt", "new", "old.txt", "old");
            // A recording explorer.exe first on PATH shows what the program starts.
            string bin = Ui.MakeFolder("explorer.exe", "#!/bin/sh\nprintf '%s\\n' \"$*\" >> \"$0.calls\"\n");
            // The script appends its arguments, one line per start, to this file beside itself.
            string calls = Path.Combine(bin, "explorer.exe.calls");
            // The script needs the execute bit to run.
            Process.Start("chmod", "+x \"" + Path.Combine(bin, "explorer.exe") + "\"").WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            // Putting the script first on PATH makes it win over any real explorer. The finally
            // block restores PATH.
            Environment.SetEnvironmentVariable("PATH", bin + Path.PathSeparator + path);
            MainForm form = Ui.Open(freshSettings: true);
            ListView list = Ui.Get<ListView>(form, "lstResults");
            try
            {
                Ui.Compare(form, oldFolder, newFolder);
                Ui.Get<RadioButton>(form, "rdoAll").Checked = true;
                string[] expected =
                {
                    "/select," + Path.Combine(oldFolder, "sub", "missing.txt"),
                    "/select," + Path.Combine(newFolder, "added.txt"),
                };
                // In the all view the missing row comes first and opens in the old folder. The
                // added row follows and opens in the new folder.
                for (int i = 0; i < expected.Length; i++)
                {
                    list.SelectedItems.Clear();
                    list.Items[i].Selected = true;
                    Ui.Call(form, "lstResults_DoubleClick", EventArgs.Empty);
                    Stopwatch watch = Stopwatch.StartNew();
                    // Explorer runs as a separate process, so the test polls up to 10 s for the
                    // i-th line.
                    while ((!File.Exists(calls) || File.ReadAllLines(calls).Length <= i) && watch.Elapsed < TimeSpan.FromSeconds(10))
                    {
                        Thread.Sleep(50);
                    }
                    Assert.Equal(expected.Take(i + 1), File.ReadAllLines(calls));
                }

                // added.txt stays selected. Once its file is gone, a double click must show a box
                // and start nothing.
                File.Delete(Path.Combine(newFolder, "added.txt"));
                var boxes = Ui.Answering(() => Ui.Call(form, "lstResults_DoubleClick", EventArgs.Empty));
                // This gives any stray start time to write before the lines are counted.
                Thread.Sleep(500);
                Assert.Equal("確認|ファイルが見つかりません。", boxes.Single());
                Assert.Equal(2, File.ReadAllLines(calls).Length);
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
                form.Close();
            }
        }
    }
}
