using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace MZFileChecker.Tests
{
    public class DragDropTests
    {
        /// <summary>
        /// Builds file-drop arguments at the box centre in screen coordinates. The form-level
        /// handlers decide the target box from that point.
        /// </summary>
        private static DragEventArgs DropAt(TextBox box, string item)
        {
            Point middle = box.PointToScreen(new Point(box.Width / 2, box.Height / 2));
            DataObject data = new DataObject(DataFormats.FileDrop, new[] { item });
            // The allowed effect is Copy and the starting effect is None, so Effect shows what
            // DragEnter decided.
            return new DragEventArgs(data, 0, middle.X, middle.Y, DragDropEffects.Copy, DragDropEffects.None);
        }

        [Fact]
        public void AFolderDroppedOnEachBoxLandsInItAndAFileIsRefused()
        {
            string oldFolder = Ui.MakeFolder("a.txt", "a");
            string newFolder = Ui.MakeFolder();
            MainForm form = Ui.Open(freshSettings: true);
            TextBox oldBox = Ui.Get<TextBox>(form, "txtOldFolder");
            TextBox newBox = Ui.Get<TextBox>(form, "txtNewFolder");

            foreach (var drop in new[] { new { Box = oldBox, Folder = oldFolder, Value = "OldFolder" }, new { Box = newBox, Folder = newFolder, Value = "NewFolder" } })
            {
                DragEventArgs enter = DropAt(drop.Box, drop.Folder);
                Ui.Call(form, "MainForm_DragEnter", enter);
                Assert.Equal(DragDropEffects.Copy, enter.Effect);
                // A fresh argument object is used because DragEnter has already set Effect on the
                // first one.
                Ui.Call(form, "MainForm_DragDrop", DropAt(drop.Box, drop.Folder));
                Assert.Equal(drop.Folder, drop.Box.Text);
                // A dropped folder is written to the registry at once, not only when the form
                // closes.
                Assert.Equal(drop.Folder, Registry.CurrentUser.OpenSubKey(Ui.SettingsKey).GetValue(drop.Value));
            }

            string file = Path.Combine(oldFolder, "a.txt");
            DragEventArgs fileEnter = DropAt(newBox, file);
            Ui.Call(form, "MainForm_DragEnter", fileEnter);
            // A file gets no drop effect, and dropping it changes neither box.
            Assert.Equal(DragDropEffects.None, fileEnter.Effect);
            Ui.Call(form, "MainForm_DragDrop", DropAt(newBox, file));
            Assert.Equal(oldFolder, oldBox.Text);
            Assert.Equal(newFolder, newBox.Text);
            form.Close();
        }
    }
}
