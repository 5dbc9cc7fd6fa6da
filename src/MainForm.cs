/*
 * Compares an old and a new game folder by relative path and byte content, lists the files that
 * are missing, added or modified, and lets the user copy missing files across, reveal a file in
 * Explorer or save a text log. btnCompare_Click validates the two folders, stores them in
 * comparedFolders and hands them to compareWorker. compareWorker_DoWork builds the three lists off
 * the UI thread, and compareWorker_RunWorkerCompleted copies them into the form's lists and sets
 * hasCompareResult. UpdateResultList rebuilds the ListView from those lists, the checked radio
 * button and the search text. The copy, double-click and log handlers read the same lists and
 * folders. All visible text goes through T, and the folders, window size and language persist
 * under a per-user registry key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;

namespace MZFileChecker
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Carries the two folder paths into compareWorker_DoWork as e.Argument; btnCompare_Click
        /// also keeps the same instance in comparedFolders.
        /// </summary>
        private class CompareWorkArgs
        {
            /// <summary>
            /// Holds the text box text as typed, not the normalized path that btnCompare_Click
            /// checked, so later Path.Combine calls join onto exactly what the user entered.
            /// </summary>
            public string OldFolder;
            public string NewFolder;
        }

        /// <summary>
        /// Built on the worker thread and returned through e.Result;
        /// compareWorker_RunWorkerCompleted copies its lists into the form's own lists rather than
        /// keeping the object.
        /// </summary>
        private class CompareWorkResult
        {
            public List<string> Missing;
            public List<string> Added;
            public List<string> Modified;
            /// <summary>
            /// Counts files present in both folders with identical bytes; only the count is kept,
            /// so these files are never listed.
            /// </summary>
            public long CommonCount;

            /// <summary>
            /// The lists start empty so DoWork can add to them without null checks.
            /// </summary>
            public CompareWorkResult()
            {
                Missing = new List<string>();
                Added = new List<string>();
                Modified = new List<string>();
                CommonCount = 0;
            }
        }

        /// <summary>
        /// Each of these lists is created once in the constructor and afterwards only cleared and
        /// refilled, so the same instances live for the whole form.
        /// </summary>
        private List<string> missingFiles = null;
        private List<string> addedFiles = null;
        private List<string> modifiedFiles = null;
        /// <summary>
        /// True only between a successful run and the start of the next one; it gates
        /// UpdateResultList, the log and the count texts in ApplyLanguage.
        /// </summary>
        private bool hasCompareResult = false;
        /// <summary>
        /// The folders of the last run, set when it starts. Copy, double-click and the log use
        /// these, not the text boxes, which the user may have changed since. Null before any run.
        /// </summary>
        private CompareWorkArgs comparedFolders = null;
        /// <summary>
        /// A long to match CompareWorkResult.CommonCount, which it is copied from.
        /// </summary>
        private long commonCount = 0;
        /// <summary>
        /// Set only by ApplyLanguage from the language combo box; T and ResultStatusText read it.
        /// </summary>
        private bool englishUi = false;

        public MainForm()
        {
            // Must come first, because it creates every control that LoadSettings and
            // ApplyLanguage touch.
            InitializeComponent();
            missingFiles = new List<string>();
            addedFiles = new List<string>();
            modifiedFiles = new List<string>();

            // Index 0 is Japanese and index 1 English; ApplyLanguage and the registry code rely on
            // this order.
            cmbLanguage.Items.Clear();
            cmbLanguage.Items.Add("日本語");
            cmbLanguage.Items.Add("English");

            // Restores folders and window size; any registry failure leaves the designer defaults.
            LoadSettings();

            // Stays Japanese unless the stored Language value is "en" in any letter case; a
            // missing key or a registry error also keeps Japanese.
            int defaultLanguageIndex = 0;
            try
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\MZFileChecker", false);
                if (key != null)
                {
                    object lang = key.GetValue("Language");
                    if (lang != null && string.Equals(lang.ToString(), "en", StringComparison.OrdinalIgnoreCase))
                    {
                        defaultLanguageIndex = 1;
                    }
                    key.Close();
                }
            }
            catch
            {
            }

            // Moving the selection from -1 raises SelectedIndexChanged, so
            // cmbLanguage_SelectedIndexChanged also runs here, applies the language and writes it
            // back to the registry.
            cmbLanguage.SelectedIndex = defaultLanguageIndex;
            // Applies the texts directly as well, so they are set even if no change event was
            // raised.
            ApplyLanguage();
        }

        /// <summary>
        /// Picks one of two literal texts by englishUi, so a string built before a language change
        /// keeps the old language until ApplyLanguage rewrites it.
        /// </summary>
        private string T(string ja, string en)
        {
            return englishUi ? en : ja;
        }

        /// <summary>
        /// Result rows are built from Japanese status keys; this turns a key into its English label
        /// when the UI is English. Both "内容変更" and "内容が変更" map to "Modified", and an unknown key
        /// comes back unchanged.
        /// </summary>
        private string ResultStatusText(string status)
        {
            if (!englishUi)
            {
                return status;
            }

            if (status == "新バージョンに不足")
            {
                return "Missing in new version";
            }
            if (status == "新バージョンで追加")
            {
                return "Added in new version";
            }
            if (status == "内容変更" || status == "内容が変更")
            {
                return "Modified";
            }
            if (status == "同じ内容")
            {
                return "Unchanged";
            }
            return status;
        }


        /// <summary>
        /// Rewrites every visible text for the current language. It is safe to call repeatedly.
        /// Counts show 0 before the first run and stay "-" while a run goes or after one failed.
        /// </summary>
        private void ApplyLanguage()
        {
            // Reads the flag before any text is set so that every T call below already uses the
            // new language.
            englishUi = cmbLanguage != null && cmbLanguage.SelectedIndex == 1;

            this.Text = T("MZデプロイメント ファイルチェッカー", "MZ Deployment File Checker");
            label1.Text = T("旧バージョン（コピー元）のゲームフォルダ", "Old version (source) game folder");
            label2.Text = T("新バージョン（確認・コピー先）のゲームフォルダ", "New version (check / destination) game folder");
            btnOldBrowse.Text = T("参照...", "Browse...");
            btnNewBrowse.Text = T("参照...", "Browse...");
            btnCompare.Text = T("比較する", "Compare");
            lblMissingCount.Text = string.Format(T("新バージョンに不足しているファイル: {0} 件", "Missing in new version: {0}"), missingFiles == null ? 0 : missingFiles.Count);
            lblAddedCount.Text = string.Format(T("新バージョンで追加されたファイル: {0} 件", "Added in new version: {0}"), addedFiles == null ? 0 : addedFiles.Count);
            lblModifiedCount.Text = string.Format(T("内容が変更されたファイル: {0} 件", "Modified files: {0}"), modifiedFiles == null ? 0 : modifiedFiles.Count);
            lblCommonCount.Text = string.Format(T("同じ内容のファイル: {0} 件", "Unchanged files: {0}"), commonCount);
            // comparedFolders is set when a run starts, at the same moment hasCompareResult is
            // cleared, so this branch means a run has begun and produced no result.
            if (!hasCompareResult && comparedFolders != null)
            {
                lblMissingCount.Text = T("新バージョンに不足しているファイル: -", "Missing in new version: -");
                lblAddedCount.Text = T("新バージョンで追加されたファイル: -", "Added in new version: -");
                lblModifiedCount.Text = T("内容が変更されたファイル: -", "Modified files: -");
                lblCommonCount.Text = T("同じ内容のファイル: -", "Unchanged files: -");
            }
            rdoMissing.Text = T("新バージョンに不足しているファイル", "Missing in new version");
            rdoAdded.Text = T("新バージョンで追加されたファイル", "Added in new version");
            rdoModified.Text = T("内容が変更されたファイル", "Modified files");
            rdoAll.Text = T("すべての差分", "All differences");
            lblHint.Text = T("旧バージョンと新バージョンを比較します。不足ファイルは旧版からコピーでき、追加・変更されたファイルも確認できます。", "Compares old and new versions. Missing files can be copied from the old version, and added or modified files can be reviewed.");
            lblSearch.Text = T("検索", "Search");
            btnSelectAll.Text = T("すべて選択", "Select all");
            btnClearSelection.Text = T("選択解除", "Clear selection");
            btnSaveLog.Text = T("比較結果をログに保存", "Save comparison log");
            btnCopySelected.Text = T("選択した不足ファイルを新バージョンへコピー", "Copy selected missing files to new version");
            // Guards the column indexes so a list without both columns does not throw.
            if (lstResults.Columns.Count >= 2)
            {
                lstResults.Columns[0].Text = T("状態", "Status");
                lstResults.Columns[1].Text = T("ファイル / 相対パス", "File / relative path");
            }
            lblLanguage.Text = T("表示言語", "Language");

            // UpdateResultList rebuilds the rows so their status column is translated, and it also
            // replaces the status line with the row count.
            if (hasCompareResult)
            {
                UpdateResultList();
            }
            else if (!compareWorker.IsBusy)
            {
                // Skipped while the worker is busy so the comparing message stays in place.
                lblStatus.Text = T("フォルダを指定して［比較する］を押してください。", "Select both folders, then click Compare.");
            }
        }

        private void cmbLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            ApplyLanguage();

            try
            {
                // CreateSubKey opens the key or creates it; a registry error is swallowed and the
                // choice is simply not remembered.
                RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\MZFileChecker");
                if (key != null)
                {
                    // The constructor reads "en" in any case as English; any other value, "ja"
                    // included, means Japanese.
                    key.SetValue("Language", englishUi ? "en" : "ja");
                    key.Close();
                }
            }
            catch
            {
            }
        }

        private Label label1;
        private TextBox txtOldFolder;
        private Button btnOldBrowse;
        private Label label2;
        private TextBox txtNewFolder;
        private Button btnNewBrowse;
        private Button btnCompare;
        private ListView lstResults;
        private Label lblMissingCount;
        private Label lblAddedCount;
        private Label lblCommonCount;
        private Label lblModifiedCount;
        private RadioButton rdoMissing;
        private RadioButton rdoAdded;
        private RadioButton rdoModified;
        private RadioButton rdoAll;
        private Button btnCopySelected;
        private Label lblHint;
        private TextBox txtSearch;
        private Label lblSearch;
        private Button btnSelectAll;
        private Button btnClearSelection;
        private Label lblStatus;
        private Button btnSaveLog;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ProgressBar progressCompare;
        private Label lblLanguage;
        private ComboBox cmbLanguage;
        private BackgroundWorker compareWorker;

        private void btnOldBrowse_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.Description = T("旧バージョン（コピー元）のゲームフォルダを選択してください", "Select the old version (source) game folder");
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // Saved right after the choice, so the folder is remembered even if no comparison
                // is run.
                txtOldFolder.Text = dialog.SelectedPath;
                SaveSettings();
            }
        }

        private void btnNewBrowse_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.Description = T("新バージョン（確認・コピー先）のゲームフォルダを選択してください", "Select the new version (check / destination) game folder");
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                txtNewFolder.Text = dialog.SelectedPath;
                SaveSettings();
            }
        }

        /// <summary>
        /// Adds one trailing separator to both paths before the prefix test, so a sibling with a
        /// longer name is not taken for a child: "C:\Game\" does not prefix "C:\Game2\" but does
        /// prefix "C:\Game\sub\". Equal paths also return true.
        /// </summary>
        private bool IsSameOrChildPath(string parentPath, string candidatePath)
        {
            string parent = Path.GetFullPath(parentPath).TrimEnd(
                Path.DirectorySeparatorChar,
                Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string candidate = Path.GetFullPath(candidatePath).TrimEnd(
                Path.DirectorySeparatorChar,
                Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;

            return candidate.StartsWith(parent, StringComparison.OrdinalIgnoreCase);
        }

        private void btnCompare_Click(object sender, EventArgs e)
        {
            // A click during an active run is ignored, since the worker cannot run twice at once.
            if (compareWorker.IsBusy)
            {
                return;
            }

            // Checks run from cheapest to most specific: empty text, existence of each folder,
            // identical paths, then nesting; each failure shows a message and starts nothing.
            if (string.IsNullOrWhiteSpace(txtOldFolder.Text) || string.IsNullOrWhiteSpace(txtNewFolder.Text))
            {
                MessageBox.Show(T("旧バージョンと新バージョンのフォルダを指定してください。", "Please select both the old and new version folders."),
                    T("フォルダ未指定", "Folders not selected"),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (!Directory.Exists(txtOldFolder.Text))
            {
                MessageBox.Show(T("旧バージョン（コピー元）のフォルダが見つかりません。", "The old version (source) folder was not found."),
                    T("フォルダ確認", "Folder check"),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtOldFolder.Focus();
                return;
            }

            if (!Directory.Exists(txtNewFolder.Text))
            {
                MessageBox.Show(T("新バージョン（確認・コピー先）のフォルダが見つかりません。", "The new version (destination) folder was not found."),
                    T("フォルダ確認", "Folder check"),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtNewFolder.Focus();
                return;
            }

            // Normalized only for the two checks below, so "C:\Old\" and "C:\Old" compare as the
            // same folder; comparisons ignore case as Windows paths do.
            string oldPath = Path.GetFullPath(txtOldFolder.Text).TrimEnd(
                Path.DirectorySeparatorChar,
                Path.AltDirectorySeparatorChar);
            string newPath = Path.GetFullPath(txtNewFolder.Text).TrimEnd(
                Path.DirectorySeparatorChar,
                Path.AltDirectorySeparatorChar);

            // Tested before nesting because IsSameOrChildPath also returns true for equal paths;
            // this order gives the more specific message.
            if (string.Equals(oldPath, newPath, StringComparison.OrdinalIgnoreCase))
            {
                MessageBox.Show(T("コピー元とコピー先に同じフォルダが指定されています。\n別のフォルダを指定してください。", "The source and destination are the same folder.\nPlease select different folders."),
                    T("同じフォルダが指定されています", "Same folder selected"),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Both directions are tested, since a folder inside the other would make the outer
            // recursive listing include the inner folder's files.
            if (IsSameOrChildPath(oldPath, newPath) || IsSameOrChildPath(newPath, oldPath))
            {
                MessageBox.Show(T("比較する2つのフォルダを親子関係にすることはできません。\n互いに独立したフォルダを指定してください。", "The two folders cannot be nested inside each other.\nPlease select two independent folders."),
                    T("フォルダ構成を確認してください", "Check folder layout"),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Saved only after validation succeeded, so rejected paths are not stored.
            SaveSettings();

            // This snapshot is what copy, double-click and the log use later, even if the text
            // boxes are edited after the run.
            CompareWorkArgs args = new CompareWorkArgs();
            args.OldFolder = string.Copy(txtOldFolder.Text);
            args.NewFolder = string.Copy(txtNewFolder.Text);
            comparedFolders = args;

            // Cleared before the run so ApplyLanguage and the log treat the previous lists as
            // stale while the worker runs.
            hasCompareResult = false;
            lstResults.Items.Clear();
            lblMissingCount.Text = T("新バージョンに不足しているファイル: -", "Missing in new version: -");
            lblAddedCount.Text = T("新バージョンで追加されたファイル: -", "Added in new version: -");
            lblModifiedCount.Text = T("内容が変更されたファイル: -", "Modified files: -");
            lblCommonCount.Text = T("同じ内容のファイル: -", "Unchanged files: -");
            // Everything that could start another run or act on the lists is disabled here;
            // compareWorker_RunWorkerCompleted turns the controls back on.
            btnCompare.Enabled = false;
            btnOldBrowse.Enabled = false;
            btnNewBrowse.Enabled = false;
            btnCopySelected.Enabled = false;
            btnSaveLog.Enabled = false;
            btnSelectAll.Enabled = false;
            btnClearSelection.Enabled = false;
            txtSearch.Enabled = false;
            progressCompare.Visible = true;
            // The designer leaves the marquee at speed 0; a non-zero speed starts the animation,
            // and compareWorker_RunWorkerCompleted sets it back to 0.
            progressCompare.MarqueeAnimationSpeed = 30;
            lblStatus.Text = T("比較中です。ファイル数が多い場合は完了までしばらくかかります。", "Comparing... Large folders may take some time.");

            // Returns at once; DoWork runs on a pool thread and compareWorker_RunWorkerCompleted
            // runs back on the UI thread.
            compareWorker.RunWorkerAsync(args);
        }

        /// <summary>
        /// Runs on the worker thread and reads only e.Argument. An unreadable file throws, so the
        /// error reaches compareWorker_RunWorkerCompleted instead of a partial result.
        /// </summary>
        private void compareWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            CompareWorkArgs args = (CompareWorkArgs)e.Argument;
            // Both folders are listed completely first, so each lookup below is a dictionary hit
            // rather than a disk probe.
            Dictionary<string, string> oldFiles = ListFilesByRelativePath(args.OldFolder);
            Dictionary<string, string> newFiles = ListFilesByRelativePath(args.NewFolder);
            CompareWorkResult result = new CompareWorkResult();

            // Example: old {a, b, c} and new {b, c, d}, with b identical and c different, give
            // Missing [a], CommonCount 1 and Modified [c]; the second loop adds d to Added.
            foreach (KeyValuePair<string, string> oldFile in oldFiles)
            {
                string newFile;
                if (!newFiles.TryGetValue(oldFile.Key, out newFile))
                {
                    result.Missing.Add(oldFile.Key);
                }
                else if (HaveSameBytes(oldFile.Value, newFile))
                {
                    result.CommonCount++;
                }
                else
                {
                    result.Modified.Add(oldFile.Key);
                }
            }

            // Finds paths that exist only in the new folder; the order follows dictionary
            // enumeration, and sorting happens later on the UI thread.
            foreach (string key in newFiles.Keys)
            {
                if (!oldFiles.ContainsKey(key))
                {
                    result.Added.Add(key);
                }
            }

            e.Result = result;
        }

        /// <summary>
        /// Maps every file under the folder, subfolders included, from its relative path with '/'
        /// separators to its full path. Keys ignore case, as Windows paths do.
        /// </summary>
        private static Dictionary<string, string> ListFilesByRelativePath(string folder)
        {
            // With root "C:\Old", the file "C:\Old\img\a.png" becomes the key "img/a.png":
            // Substring skips the root and its separator, then separators turn into '/'.
            string root = Path.GetFullPath(folder).TrimEnd(
                Path.DirectorySeparatorChar,
                Path.AltDirectorySeparatorChar);
            // Case-insensitive keys pair "img/A.png" in one folder with "img/a.png" in the other.
            Dictionary<string, string> files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
            {
                files.Add(file.Substring(root.Length + 1).Replace(Path.DirectorySeparatorChar, '/'), file);
            }
            return files;
        }

        /// <summary>
        /// Files of another size differ. Files of the same size are compared byte by byte, so a
        /// timestamp alone never makes a file modified.
        /// </summary>
        private static bool HaveSameBytes(string oldFile, string newFile)
        {
            // Comparing lengths first means files of different size are never opened.
            if (new FileInfo(oldFile).Length != new FileInfo(newFile).Length)
            {
                return false;
            }

            using (FileStream oldStream = File.OpenRead(oldFile))
            using (FileStream newStream = File.OpenRead(newFile))
            {
                // Both files are read in 64 KiB blocks so large files are not loaded into memory
                // whole.
                byte[] oldBuffer = new byte[65536];
                byte[] newBuffer = new byte[65536];
                int count;
                while ((count = oldStream.Read(oldBuffer, 0, oldBuffer.Length)) > 0)
                {
                    // Read may return fewer bytes than asked, so this fills newBuffer up to the
                    // same count as the old block; a read of 0 means the new file ended early and
                    // the files differ.
                    int read = 0;
                    while (read < count)
                    {
                        int chunk = newStream.Read(newBuffer, read, count - read);
                        if (chunk == 0)
                        {
                            return false;
                        }
                        read += chunk;
                    }

                    // Only the first count bytes are compared, since the rest of each buffer may
                    // hold data from an earlier block.
                    for (int i = 0; i < count; i++)
                    {
                        if (oldBuffer[i] != newBuffer[i])
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        private void compareWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The UI is restored before the error check so both outcomes leave the form usable.
            progressCompare.MarqueeAnimationSpeed = 0;
            progressCompare.Visible = false;
            btnCompare.Enabled = true;
            btnOldBrowse.Enabled = true;
            btnNewBrowse.Enabled = true;
            // Disabled here and re-enabled only on success, so after an error copy, log and
            // selection stay off.
            btnCopySelected.Enabled = false;
            btnSaveLog.Enabled = false;
            btnSelectAll.Enabled = false;
            btnClearSelection.Enabled = false;
            txtSearch.Enabled = true;

            // On error hasCompareResult stays false, so the counts keep showing "-" and the log
            // handler refuses to save.
            if (e.Error != null)
            {
                lblStatus.Text = T("比較エラー", "Comparison error");
                MessageBox.Show(T("フォルダの比較中にエラーが発生しました。\n\n", "An error occurred while comparing the folders.\n\n") + e.Error.Message,
                    T("比較エラー", "Comparison error"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            CompareWorkResult result = (CompareWorkResult)e.Result;
            missingFiles.Clear();
            addedFiles.Clear();
            modifiedFiles.Clear();
            missingFiles.AddRange(result.Missing);
            addedFiles.AddRange(result.Added);
            modifiedFiles.AddRange(result.Modified);
            // Sorted by culture rules ignoring case, which fixes the order of rows and of log
            // entries.
            missingFiles.Sort(StringComparer.CurrentCultureIgnoreCase);
            addedFiles.Sort(StringComparer.CurrentCultureIgnoreCase);
            modifiedFiles.Sort(StringComparer.CurrentCultureIgnoreCase);
            hasCompareResult = true;
            commonCount = result.CommonCount;
            // Copy is offered only when there is at least one missing file.
            btnCopySelected.Enabled = missingFiles.Count > 0;
            btnSaveLog.Enabled = true;
            btnSelectAll.Enabled = true;
            btnClearSelection.Enabled = true;

            lblMissingCount.Text = string.Format(T("新バージョンに不足しているファイル: {0} 件", "Missing in new version: {0}"), missingFiles.Count);
            lblAddedCount.Text = string.Format(T("新バージョンで追加されたファイル: {0} 件", "Added in new version: {0}"), addedFiles.Count);
            lblModifiedCount.Text = string.Format(T("内容が変更されたファイル: {0} 件", "Modified files: {0}"), modifiedFiles.Count);
            lblCommonCount.Text = string.Format(T("同じ内容のファイル: {0} 件", "Unchanged files: {0}"), commonCount);
            // UpdateResultList writes a "Showing" status line; the lines below replace it with the
            // completion summary, so they must come after it.
            UpdateResultList();

            // Example: 3 missing, 2 added and 0 modified with only Missing checked and no filter
            // give "5 differences / 3 shown".
            int totalDifferences = missingFiles.Count + addedFiles.Count + modifiedFiles.Count;
            if (totalDifferences == 0)
            {
                lblStatus.Text = T("比較完了：差分はありません", "Comparison complete: no differences.");
            }
            else
            {
                lblStatus.Text = string.Format(T("比較完了：差分 {0} 件 / 表示中 {1} 件", "Comparison complete: {0} differences / {1} shown"), totalDifferences, lstResults.Items.Count);
            }
        }


        /// <summary>
        /// An empty filter keeps every key; otherwise a key stays when it contains the filter as a
        /// substring, ignoring case, so "img" matches both "img/a.png" and "data/IMG.txt".
        /// </summary>
        private void AddFilteredItems(List<string> source, string status, string filter)
        {
            foreach (string key in source)
            {
                if (filter.Length > 0 && key.IndexOf(filter, StringComparison.CurrentCultureIgnoreCase) < 0)
                {
                    continue;
                }

                // The status arrives as a Japanese key and is translated per row, so a language
                // change only needs a rebuild.
                ListViewItem item = new ListViewItem(ResultStatusText(status));
                item.SubItems.Add(key);
                lstResults.Items.Add(item);
            }
        }

        private void UpdateResultList()
        {
            // BeginUpdate and EndUpdate are paired on both exit paths; a missing EndUpdate would
            // leave the list without repainting.
            lstResults.BeginUpdate();
            lstResults.Items.Clear();

            if (!hasCompareResult)
            {
                lstResults.EndUpdate();
                return;
            }

            // Trimmed so stray spaces around the search text do not hide every row.
            string filter = (txtSearch == null) ? "" : txtSearch.Text.Trim();

            // With All checked the groups are appended in the order missing, added, modified, each
            // already sorted.
            if (rdoMissing.Checked || rdoAll.Checked)
            {
                AddFilteredItems(missingFiles, "新バージョンに不足", filter);
            }

            if (rdoAdded.Checked || rdoAll.Checked)
            {
                AddFilteredItems(addedFiles, "新バージョンで追加", filter);
            }

            if (rdoModified.Checked || rdoAll.Checked)
            {
                // Passes "内容が変更", one of the two keys ResultStatusText maps to "Modified".
                AddFilteredItems(modifiedFiles, "内容が変更", filter);
            }

            lblStatus.Text = string.Format(T("表示: {0} 件", "Showing: {0}"), lstResults.Items.Count);
            lstResults.EndUpdate();
        }

        /// <summary>
        /// CheckedChanged fires on the radio that turns off as well as the one that turns on;
        /// reacting only when Checked is true rebuilds the list once per switch.
        /// </summary>
        private void rdoMissing_CheckedChanged(object sender, EventArgs e)
        {
            if (rdoMissing.Checked)
            {
                UpdateResultList();
            }
        }

        private void rdoAdded_CheckedChanged(object sender, EventArgs e)
        {
            if (rdoAdded.Checked)
            {
                UpdateResultList();
            }
        }

        private void rdoModified_CheckedChanged(object sender, EventArgs e)
        {
            if (rdoModified.Checked)
            {
                UpdateResultList();
            }
        }

        private void rdoAll_CheckedChanged(object sender, EventArgs e)
        {
            if (rdoAll.Checked)
            {
                UpdateResultList();
            }
        }

        /// <summary>
        /// Every keystroke rebuilds the list; before any result exists UpdateResultList only clears
        /// it.
        /// </summary>
        private void txtSearch_TextChanged(object sender, EventArgs e)
        {
            UpdateResultList();
        }

        private void btnSelectAll_Click(object sender, EventArgs e)
        {
            // BeginUpdate avoids a redraw for every selected row.
            lstResults.BeginUpdate();
            foreach (ListViewItem item in lstResults.Items)
            {
                item.Selected = true;
            }
            lstResults.EndUpdate();
            // Focus moves to the list only when it has rows to show selected.
            if (lstResults.Items.Count > 0)
            {
                lstResults.Focus();
            }
        }

        private void btnClearSelection_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in lstResults.SelectedItems)
            {
                item.Selected = false;
            }
        }

        /// <summary>
        /// Copies the selected missing files from the old folder to the same relative paths under
        /// the new folder, never overwriting. Rows of added or modified files are skipped. The
        /// folders are compared again afterwards so counts, list and log no longer show the copied
        /// files as missing.
        /// </summary>
        private void btnCopySelected_Click(object sender, EventArgs e)
        {
            // Only rows whose path is in missingFiles are taken; added paths exist only in the new
            // folder and modified ones in both, so neither appears in that list.
            List<string> selectedMissing = new List<string>();
            foreach (ListViewItem item in lstResults.SelectedItems)
            {
                if (item.SubItems.Count >= 2 && missingFiles.Contains(item.SubItems[1].Text))
                {
                    selectedMissing.Add(item.SubItems[1].Text);
                }
            }

            if (selectedMissing.Count == 0)
            {
                MessageBox.Show(T("コピーする不足ファイルを選択してください。", "Please select the missing files to copy."), T("コピー", "Copy"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            int copiedCount = 0;
            StringBuilder errors = new StringBuilder();
            foreach (string key in selectedMissing)
            {
                // Keys use '/' as separator, so it is turned back into the platform separator
                // before building file paths.
                string relativePath = key.Replace('/', Path.DirectorySeparatorChar);
                try
                {
                    // Uses the folders of the last run, not the text boxes.
                    string targetPath = Path.Combine(comparedFolders.NewFolder, relativePath);
                    // Creates any missing intermediate folders and does nothing when they already
                    // exist.
                    Directory.CreateDirectory(Path.GetDirectoryName(targetPath));
                    // With overwrite false an existing target throws, which lands in the error
                    // list instead of replacing the file.
                    File.Copy(Path.Combine(comparedFolders.OldFolder, relativePath), targetPath, false);
                    copiedCount++;
                }
                catch (Exception ex)
                {
                    // One failure is recorded per file and the loop continues with the next one.
                    errors.AppendLine(key + ": " + ex.Message);
                }
            }

            string message = string.Format(T("{0} 件のファイルをコピーしました。", "Copied {0} file(s)."), copiedCount);
            if (errors.Length > 0)
            {
                message += T("\n\nコピーできなかったファイル:\n", "\n\nFiles that could not be copied:\n") + errors.ToString();
            }
            MessageBox.Show(message, T("コピー完了", "Copy finished"), MessageBoxButtons.OK,
                errors.Length > 0 ? MessageBoxIcon.Warning : MessageBoxIcon.Information);

            // Starts a new run through btnCompare_Click, which reads the text boxes again and
            // repeats every check; if one fails, a message is shown and no run starts.
            btnCompare_Click(sender, e);
        }

        private void lstResults_DoubleClick(object sender, EventArgs e)
        {
            if (lstResults.SelectedItems.Count == 0)
            {
                return;
            }

            // Only the first selected row is opened.
            ListViewItem item = lstResults.SelectedItems[0];
            if (item.SubItems.Count < 2)
            {
                return;
            }

            string relativePath = item.SubItems[1].Text;
            // A missing file exists only under the old folder; added and modified files are shown
            // from the new folder.
            string rootPath = missingFiles.Contains(relativePath) ? comparedFolders.OldFolder : comparedFolders.NewFolder;
            string fullPath = Path.Combine(rootPath, relativePath.Replace('/', Path.DirectorySeparatorChar));

            // The file may have been moved or deleted since the run, so its existence is checked
            // before Explorer is started.
            if (!File.Exists(fullPath))
            {
                MessageBox.Show(T("ファイルが見つかりません。", "File not found."), T("確認", "Information"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            try
            {
                ProcessStartInfo psi = new ProcessStartInfo();
                psi.FileName = "explorer.exe";
                // The /select switch opens the containing folder with the file highlighted; the
                // quotes keep a path with spaces as one argument.
                psi.Arguments = "/select,\"" + fullPath + "\"";
                psi.UseShellExecute = true;
                Process.Start(psi);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, T("エクスプローラーを開けません", "Could not open File Explorer"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnSaveLog_Click(object sender, EventArgs e)
        {
            if (!hasCompareResult)
            {
                MessageBox.Show(T("先にフォルダを比較してください。", "Please compare the folders first."), T("比較結果をログに保存", "Save comparison log"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Title = T("比較ログを保存", "Save comparison log");
            dialog.Filter = T("ログファイル (*.log)|*.log|テキストファイル (*.txt)|*.txt|すべてのファイル (*.*)|*.*",
                "Log files (*.log)|*.log|Text files (*.txt)|*.txt|All files (*.*)|*.*");
            dialog.DefaultExt = "log";
            dialog.AddExtension = true;
            // The yyyyMMdd_HHmmss stamp comes from the local time of saving, so each save proposes
            // a new name.
            dialog.FileName = "MZFileChecker_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".log";

            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            try
            {
                StringBuilder text = new StringBuilder();
                text.AppendLine(T("MZデプロイメント ファイルチェッカー 比較ログ", "MZ Deployment File Checker - Comparison Log"));
                text.AppendLine("============================================================");
                // This is the time the log is written, not the time of the comparison.
                text.AppendLine(T("比較日時: ", "Compared at: ") + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                // The folders come from comparedFolders, matching the lists below rather than the
                // current text boxes.
                text.AppendLine(T("旧バージョン: ", "Old version: ") + comparedFolders.OldFolder);
                text.AppendLine(T("新バージョン: ", "New version: ") + comparedFolders.NewFolder);
                text.AppendLine();
                text.AppendLine(string.Format(T("新バージョンに不足: {0} 件", "Missing in new version: {0}"), missingFiles.Count));
                text.AppendLine(string.Format(T("新バージョンで追加: {0} 件", "Added in new version: {0}"), addedFiles.Count));
                text.AppendLine(string.Format(T("内容が変更: {0} 件", "Modified: {0}"), modifiedFiles.Count));
                text.AppendLine(string.Format(T("同じ内容: {0} 件", "Unchanged: {0}"), commonCount));
                text.AppendLine();

                text.AppendLine(T("[新バージョンに不足しているファイル]", "[Missing in new version]"));
                if (missingFiles.Count == 0)
                {
                    text.AppendLine(T("(なし)", "(none)"));
                }
                else
                {
                    foreach (string key in missingFiles)
                    {
                        text.AppendLine(key);
                    }
                }
                text.AppendLine();

                text.AppendLine(T("[新バージョンで追加されたファイル]", "[Added in new version]"));
                if (addedFiles.Count == 0)
                {
                    text.AppendLine(T("(なし)", "(none)"));
                }
                else
                {
                    foreach (string key in addedFiles)
                    {
                        text.AppendLine(key);
                    }
                }
                text.AppendLine();

                text.AppendLine(T("[内容が変更されたファイル]", "[Modified files]"));
                if (modifiedFiles.Count == 0)
                {
                    text.AppendLine(T("(なし)", "(none)"));
                }
                else
                {
                    foreach (string key in modifiedFiles)
                    {
                        text.AppendLine(key);
                    }
                }
                text.AppendLine();

                text.AppendLine(T("※「変更」はサイズと実際のバイト内容で判定します。更新日時だけの差は変更扱いにしません。", "Note: Modified files are determined by size and actual byte content. Timestamp-only differences are ignored."));

                // The true argument writes a UTF-8 byte order mark, so editors detect the encoding
                // of the Japanese text.
                UTF8Encoding encoding = new UTF8Encoding(true);
                File.WriteAllText(dialog.FileName, text.ToString(), encoding);

                MessageBox.Show(T("比較ログを保存しました。\n\n", "Comparison log saved.\n\n") + dialog.FileName,
                    T("ログ保存完了", "Log saved"),
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, T("ログ保存エラー", "Log save error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Reads the folders, window size and maximized flag that SaveSettings writes; any
        /// exception is swallowed and leaves the current values.
        /// </summary>
        private void LoadSettings()
        {
            try
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\MZFileChecker", false);
                if (key == null)
                {
                    return;
                }

                object oldFolder = key.GetValue("OldFolder");
                object newFolder = key.GetValue("NewFolder");
                object width = key.GetValue("WindowWidth");
                object height = key.GetValue("WindowHeight");
                object maximized = key.GetValue("WindowMaximized");

                if (oldFolder != null)
                {
                    txtOldFolder.Text = oldFolder.ToString();
                }

                if (newFolder != null)
                {
                    txtNewFolder.Text = newFolder.ToString();
                }

                // TryParse leaves 0 on failure, and 0 fails the size check below, so a missing or
                // bad value keeps the designer size; a stored width of 900 is also ignored.
                int savedWidth = 0;
                int savedHeight = 0;
                if (width != null)
                {
                    Int32.TryParse(width.ToString(), out savedWidth);
                }
                if (height != null)
                {
                    Int32.TryParse(height.ToString(), out savedHeight);
                }
                if (savedWidth >= 1000 && savedHeight >= 650)
                {
                    this.Size = new Size(savedWidth, savedHeight);
                }

                if (maximized != null)
                {
                    // SaveSettings stores 1 or 0 as integers, whose string form is "1" or "0".
                    if (String.Equals(maximized.ToString(), "1"))
                    {
                        this.WindowState = FormWindowState.Maximized;
                    }
                }

                key.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs after a folder is picked or dropped, after a validated compare and on closing;
        /// registry errors are swallowed.
        /// </summary>
        private void SaveSettings()
        {
            try
            {
                RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\MZFileChecker");
                if (key == null)
                {
                    return;
                }

                key.SetValue("OldFolder", txtOldFolder.Text);
                key.SetValue("NewFolder", txtNewFolder.Text);

                bool isMaximized = this.WindowState == FormWindowState.Maximized;
                // When maximized, RestoreBounds gives the normal window size, so a restart does
                // not store the full screen size as the normal size.
                Rectangle saveBounds = isMaximized ? this.RestoreBounds : this.Bounds;

                key.SetValue("WindowWidth", saveBounds.Width);
                key.SetValue("WindowHeight", saveBounds.Height);
                key.SetValue("WindowMaximized", isMaximized ? 1 : 0);

                key.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Accepts only a drop whose first item is an existing folder; folder is reset to null
        /// first so callers never see an old value.
        /// </summary>
        private bool TryGetDroppedFolder(DragEventArgs e, ref string folder)
        {
            folder = null;

            if (!e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                return false;
            }

            string[] items = (string[])e.Data.GetData(DataFormats.FileDrop);
            // Only the first dropped item counts; a dropped file or a vanished path is rejected.
            if (items == null || items.Length == 0 || !Directory.Exists(items[0]))
            {
                return false;
            }

            folder = items[0];
            return true;
        }

        private void MainForm_DragEnter(object sender, DragEventArgs e)
        {
            string folder = null;
            if (TryGetDroppedFolder(e, ref folder))
            {
                // Copy shows the cursor as accepting the drop; None shows it as refused.
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        private void MainForm_DragDrop(object sender, DragEventArgs e)
        {
            string folder = null;
            if (!TryGetDroppedFolder(e, ref folder))
            {
                return;
            }

            // e.X and e.Y are screen coordinates; they are converted to client coordinates to
            // compare with the text box positions.
            Point point = this.PointToClient(new Point(e.X, e.Y));

            // The bands end at the bottom of each box: above the old folder box's bottom goes to
            // the old folder, above the new folder box's bottom to the new one. Anything lower goes
            // to whichever box's top is nearer, with ties going to the old folder.
            if (point.Y < txtOldFolder.Bottom)
            {
                txtOldFolder.Text = folder;
            }
            else if (point.Y < txtNewFolder.Bottom)
            {
                txtNewFolder.Text = folder;
            }
            else
            {
                // At the designer positions, with old top 55 and new top 105, a drop at Y 150
                // measures 95 against 45 and goes to the new folder.
                int toOldFolder = Math.Abs(point.Y - txtOldFolder.Top);
                int toNewFolder = Math.Abs(point.Y - txtNewFolder.Top);
                if (toOldFolder <= toNewFolder)
                {
                    txtOldFolder.Text = folder;
                }
                else
                {
                    txtNewFolder.Text = folder;
                }
            }

            // Persisted at once, as after a Browse choice.
            SaveSettings();
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (compareWorker != null && compareWorker.IsBusy)
            {
                // Closing during a run asks first; any answer but Yes cancels the close and leaves
                // the worker running.
                if (MessageBox.Show(T("現在フォルダを比較中です。終了しますか？", "A folder comparison is currently running. Exit anyway?"), T("終了確認", "Confirm exit"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    e.Cancel = true;
                    return;
                }
            }

            // Stores folders and window size on every close that goes ahead.
            SaveSettings();
        }
    }
}
