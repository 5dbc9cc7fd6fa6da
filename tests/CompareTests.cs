using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace MZFileChecker.Tests
{
    public class CompareTests
    {
        private const string Missing = "新バージョンに不足";
        private const string Added = "新バージョンで追加";
        private const string Modified = "内容が変更";

        /// <summary>
        /// The old and new folders are built so that every outcome appears once: sub/missing.txt is
        /// only in old and added.txt only in new. bytes.txt has the same size but one different
        /// byte, size.txt differs in size, and same.txt is identical.
        /// </summary>
        private static MainForm CompareSample(out string oldFolder, out string newFolder)
        {
            oldFolder = Ui.MakeFolder("sub/missing.txt", "gone", "same.txt", "same", "bytes.txt", "abc", "size.txt", "a");
            newFolder = Ui.MakeFolder("added.txt", "new", "same.txt", "same", "bytes.txt", "abd", "size.txt", "ab");
            // same.txt gets a different write time yet still counts as the same content, so
            // timestamps play no part in the result.
            File.SetLastWriteTime(Path.Combine(newFolder, "same.txt"), new DateTime(2001, 1, 1));
            MainForm form = Ui.Open(freshSettings: true);
            Ui.Compare(form, oldFolder, newFolder);
            return form;
        }

        [Fact]
        public void CompareFindsMissingAddedAndModifiedFilesBySizeAndBytes()
        {
            string oldFolder, newFolder;
            MainForm form = CompareSample(out oldFolder, out newFolder);

            Assert.Equal("新バージョンに不足しているファイル: 1 件", Ui.Get<Label>(form, "lblMissingCount").Text);
            Assert.Equal("新バージョンで追加されたファイル: 1 件", Ui.Get<Label>(form, "lblAddedCount").Text);
            Assert.Equal("内容が変更されたファイル: 2 件", Ui.Get<Label>(form, "lblModifiedCount").Text);
            Assert.Equal("同じ内容のファイル: 1 件", Ui.Get<Label>(form, "lblCommonCount").Text);
            // The list opens on the missing view, so only the missing file is shown.
            Assert.Equal(new[] { Missing + "|sub/missing.txt" }, Ui.Rows(form));
            // Copying is on because at least one file is missing.
            Assert.True(Ui.Get<Button>(form, "btnCopySelected").Enabled);
            form.Close();
        }

        [Fact]
        public void ChecksBeforeARunWarnAndStartNothing()
        {
            string oldFolder = Ui.MakeFolder("a.txt", "a");
            string newFolder = Ui.MakeFolder("b.txt", "b");
            MainForm form = Ui.Open(freshSettings: true);
            Button compare = Ui.Get<Button>(form, "btnCompare");
            // Each case holds the old box text, the new box text and the caption of the warning it
            // must raise.
            string[][] cases =
            {
                new[] { "", newFolder, "フォルダ未指定" },
                new[] { oldFolder, Path.Combine(newFolder, "nothing"), "フォルダ確認" },
                new[] { oldFolder, oldFolder + "/", "同じフォルダが指定されています" },
                new[] { oldFolder, Path.Combine(oldFolder, "inner"), "フォルダ構成を確認してください" },
                new[] { Path.Combine(newFolder, "inner"), newFolder, "フォルダ構成を確認してください" },
            };
            // The inner folders must exist so that the nesting check fires, not the existence
            // check. "nothing" stays absent on purpose.
            Directory.CreateDirectory(Path.Combine(oldFolder, "inner"));
            Directory.CreateDirectory(Path.Combine(newFolder, "inner"));
            foreach (string[] c in cases)
            {
                Ui.Get<TextBox>(form, "txtOldFolder").Text = c[0];
                Ui.Get<TextBox>(form, "txtNewFolder").Text = c[1];
                var boxes = Ui.Answering(() => compare.PerformClick());
                // Only the caption before the '|' is compared.
                Assert.Equal(c[2], boxes.Single().Split('|')[0]);
                Assert.True(compare.Enabled);
                Assert.False(Ui.Get<System.ComponentModel.BackgroundWorker>(form, "compareWorker").IsBusy);
                // The idle status text stays, showing that no run began.
                Assert.Equal("フォルダを指定して［比較する］を押してください。", Ui.Get<Label>(form, "lblStatus").Text);
            }
            form.Close();
        }

        [Fact]
        public void AnUnreadableFileEndsTheRunWithTheErrorBox()
        {
            string oldFolder = Ui.MakeFolder("a.txt", "a");
            string newFolder = Ui.MakeFolder("a.txt", "a");
            // A link to nothing is listed as a file but cannot be read.
            foreach (string folder in new[] { oldFolder, newFolder })
            {
                // Both sides get the link, so the unreadable file is matched in both folders. ln
                // needs the Unix host the tests run on.
                System.Diagnostics.Process.Start("ln", "-s nowhere \"" + Path.Combine(folder, "broken.dat") + "\"").WaitForExit();
            }
            MainForm form = Ui.Open(freshSettings: true);

            var boxes = Ui.Answering(() => Ui.Compare(form, oldFolder, newFolder));

            Assert.StartsWith("比較エラー|", boxes.Single());
            Assert.Equal("比較エラー", Ui.Get<Label>(form, "lblStatus").Text);
            // A failed run leaves log saving off and the list empty.
            Assert.False(Ui.Get<Button>(form, "btnSaveLog").Enabled);
            Assert.Empty(Ui.Rows(form));
            form.Close();
        }

        [Fact]
        public void ViewFiltersAndSearchShowTheirRows()
        {
            string oldFolder, newFolder;
            MainForm form = CompareSample(out oldFolder, out newFolder);

            Ui.Get<RadioButton>(form, "rdoAdded").Checked = true;
            Assert.Equal(new[] { Added + "|added.txt" }, Ui.Rows(form));
            Ui.Get<RadioButton>(form, "rdoModified").Checked = true;
            Assert.Equal(new[] { Modified + "|bytes.txt", Modified + "|size.txt" }, Ui.Rows(form));
            Ui.Get<RadioButton>(form, "rdoAll").Checked = true;
            Assert.Equal(4, Ui.Rows(form).Count);
            // "SI" matches "missing" and "size" ignoring case, anywhere in the relative path,
            // within the current view.
            Ui.Get<TextBox>(form, "txtSearch").Text = "SI";
            Assert.Equal(new[] { Missing + "|sub/missing.txt", Modified + "|size.txt" }, Ui.Rows(form));
            // The search text stays applied when the view changes.
            Ui.Get<RadioButton>(form, "rdoMissing").Checked = true;
            Assert.Equal(new[] { Missing + "|sub/missing.txt" }, Ui.Rows(form));
            form.Close();
        }

        [Fact]
        public void SaveLogWritesTheCountsAndTheThreeLists()
        {
            string oldFolder, newFolder;
            MainForm form = CompareSample(out oldFolder, out newFolder);
            // The log goes beside the test folders under a unique name.
            string logFile = Path.Combine(Path.GetDirectoryName(oldFolder), Guid.NewGuid().ToString("N") + ".log");

            // Answering types logFile into the save dialog. The last box is the completion
            // message.
            var boxes = Ui.Answering(() => Ui.Get<Button>(form, "btnSaveLog").PerformClick(), logFile);

            Assert.Equal("ログ保存完了", boxes.Last().Split('|')[0]);
            string log = File.ReadAllText(logFile);
            Assert.Contains("旧バージョン: " + oldFolder, log);
            Assert.Contains("新バージョンに不足: 1 件", log);
            Assert.Contains("内容が変更: 2 件", log);
            Assert.Contains("同じ内容: 1 件", log);
            Assert.Contains("[新バージョンに不足しているファイル]" + Environment.NewLine + "sub/missing.txt", log);
            Assert.Contains("[新バージョンで追加されたファイル]" + Environment.NewLine + "added.txt", log);
            Assert.Contains("[内容が変更されたファイル]" + Environment.NewLine + "bytes.txt" + Environment.NewLine + "size.txt", log);
            form.Close();
        }
    }
}
