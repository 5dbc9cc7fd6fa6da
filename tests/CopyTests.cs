using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace MZFileChecker.Tests
{
    public class CopyTests
    {
        [Fact]
        public void SelectedMissingFilesAreCopiedAndNoLongerMissing()
        {
            string oldFolder = Ui.MakeFolder("a.txt", "alpha", "sub/b.txt", "beta", "m.txt", "old");
            string newFolder = Ui.MakeFolder("m.txt", "newer");
            MainForm form = Ui.Open(freshSettings: true);
            Ui.Compare(form, oldFolder, newFolder);
            // All rows get selected, including the modified m.txt. Only the missing ones may be
            // copied.
            Ui.Get<RadioButton>(form, "rdoAll").Checked = true;
            Ui.Get<Button>(form, "btnSelectAll").PerformClick();

            var boxes = Ui.Answering(() => Ui.Get<Button>(form, "btnCopySelected").PerformClick());
            // After copying, the form compares again, so the test waits for that run.
            Ui.WaitForCompare(form);

            Assert.Equal("コピー完了|2 件のファイルをコピーしました。", boxes.Single());
            Assert.Equal(File.ReadAllBytes(Path.Combine(oldFolder, "a.txt")), File.ReadAllBytes(Path.Combine(newFolder, "a.txt")));
            Assert.Equal(File.ReadAllBytes(Path.Combine(oldFolder, "sub/b.txt")), File.ReadAllBytes(Path.Combine(newFolder, "sub/b.txt")));
            // m.txt exists in both folders and is not overwritten by the old copy.
            Assert.Equal("newer", File.ReadAllText(Path.Combine(newFolder, "m.txt")));
            Assert.Equal("新バージョンに不足しているファイル: 0 件", Ui.Get<Label>(form, "lblMissingCount").Text);
            Assert.Equal(new[] { "内容が変更|m.txt" }, Ui.Rows(form));
            // Copying turns off once nothing is missing.
            Assert.False(Ui.Get<Button>(form, "btnCopySelected").Enabled);
            form.Close();
        }

        [Fact]
        public void ASelectionWithoutMissingFilesCopiesNothing()
        {
            string oldFolder = Ui.MakeFolder("a.txt", "alpha");
            string newFolder = Ui.MakeFolder("added.txt", "new");
            MainForm form = Ui.Open(freshSettings: true);
            Ui.Compare(form, oldFolder, newFolder);
            Ui.Get<RadioButton>(form, "rdoAdded").Checked = true;
            // The selection holds only an added file, so there is nothing to copy.
            Ui.Get<ListView>(form, "lstResults").Items[0].Selected = true;

            var boxes = Ui.Answering(() => Ui.Get<Button>(form, "btnCopySelected").PerformClick());

            Assert.Equal("コピー|コピーする不足ファイルを選択してください。", boxes.Single());
            Assert.Equal(new[] { "added.txt" }, Directory.GetFiles(newFolder).Select(Path.GetFileName));
            form.Close();
        }
    }
}
