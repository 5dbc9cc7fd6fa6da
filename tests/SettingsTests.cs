using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace MZFileChecker.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void LanguageChoiceTurnsTheTextsAndIsKeptForTheNextStart()
        {
            MainForm form = Ui.Open(freshSettings: true);
            Assert.Equal("比較する", Ui.Get<Button>(form, "btnCompare").Text);
            // Index 1 is English, and the texts switch at once without a restart.
            Ui.Get<ComboBox>(form, "cmbLanguage").SelectedIndex = 1;
            Assert.Equal("Compare", Ui.Get<Button>(form, "btnCompare").Text);
            Assert.Equal("Language", Ui.Get<Label>(form, "lblLanguage").Text);
            form.Close();

            // Opening without freshSettings reads what the previous form saved on close.
            form = Ui.Open();
            Assert.Equal(1, Ui.Get<ComboBox>(form, "cmbLanguage").SelectedIndex);
            Assert.Equal("MZ Deployment File Checker", form.Text);
            Ui.Get<ComboBox>(form, "cmbLanguage").SelectedIndex = 0;
            Assert.Equal("比較する", Ui.Get<Button>(form, "btnCompare").Text);
            form.Close();

            form = Ui.Open();
            Assert.Equal(0, Ui.Get<ComboBox>(form, "cmbLanguage").SelectedIndex);
            Assert.Equal("MZデプロイメント ファイルチェッカー", form.Text);
            form.Close();
        }

        [Fact]
        public void FoldersAndWindowSizeComeBackAndASmallSavedSizeIsNotApplied()
        {
            MainForm form = Ui.Open(freshSettings: true);
            Size designerSize = form.Size;
            Ui.Get<TextBox>(form, "txtOldFolder").Text = "/games/old";
            Ui.Get<TextBox>(form, "txtNewFolder").Text = "/games/new";
            // The size is saved when the form closes.
            form.Size = new Size(1100, 720);
            form.Close();

            form = Ui.Open();
            Assert.Equal("/games/old", Ui.Get<TextBox>(form, "txtOldFolder").Text);
            Assert.Equal("/games/new", Ui.Get<TextBox>(form, "txtNewFolder").Text);
            Assert.Equal(new Size(1100, 720), form.Size);
            form.Dispose();

            // A saved size of 990×640 is ignored, and the designer size is kept.
            RegistryKey key = Registry.CurrentUser.CreateSubKey(Ui.SettingsKey);
            key.SetValue("WindowWidth", 990);
            key.SetValue("WindowHeight", 640);
            key.Close();
            form = Ui.Open();
            Assert.Equal(designerSize, form.Size);
            form.Dispose();
        }
    }
}
