using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MZFileChecker
{
    public partial class MainForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.txtOldFolder = new System.Windows.Forms.TextBox();
            this.btnOldBrowse = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.txtNewFolder = new System.Windows.Forms.TextBox();
            this.btnNewBrowse = new System.Windows.Forms.Button();
            this.btnCompare = new System.Windows.Forms.Button();
            this.lstResults = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.lblMissingCount = new System.Windows.Forms.Label();
            this.lblAddedCount = new System.Windows.Forms.Label();
            this.lblCommonCount = new System.Windows.Forms.Label();
            this.lblModifiedCount = new System.Windows.Forms.Label();
            this.rdoMissing = new System.Windows.Forms.RadioButton();
            this.rdoAdded = new System.Windows.Forms.RadioButton();
            this.rdoModified = new System.Windows.Forms.RadioButton();
            this.rdoAll = new System.Windows.Forms.RadioButton();
            this.btnCopySelected = new System.Windows.Forms.Button();
            this.lblHint = new System.Windows.Forms.Label();
            this.txtSearch = new System.Windows.Forms.TextBox();
            this.lblSearch = new System.Windows.Forms.Label();
            this.btnSelectAll = new System.Windows.Forms.Button();
            this.btnClearSelection = new System.Windows.Forms.Button();
            this.lblStatus = new System.Windows.Forms.Label();
            this.btnSaveLog = new System.Windows.Forms.Button();
            this.progressCompare = new System.Windows.Forms.ProgressBar();
            this.lblLanguage = new System.Windows.Forms.Label();
            this.cmbLanguage = new System.Windows.Forms.ComboBox();
            this.compareWorker = new System.ComponentModel.BackgroundWorker();
            this.SuspendLayout();

            this.lblLanguage.AutoSize = true;
            this.lblLanguage.Location = new System.Drawing.Point(930, 9);
            this.lblLanguage.Name = "lblLanguage";
            this.lblLanguage.Text = "表示言語";
            this.lblLanguage.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);

            this.cmbLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLanguage.FormattingEnabled = true;
            this.cmbLanguage.Location = new System.Drawing.Point(1010, 5);
            this.cmbLanguage.Name = "cmbLanguage";
            this.cmbLanguage.Size = new System.Drawing.Size(170, 23);
            this.cmbLanguage.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.cmbLanguage.SelectedIndexChanged += new System.EventHandler(this.cmbLanguage_SelectedIndexChanged);

            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 38);
            this.label1.Name = "label1";
            this.label1.Text = "旧バージョン（コピー元）のゲームフォルダ";

            this.txtOldFolder.Location = new System.Drawing.Point(14, 55);
            this.txtOldFolder.Name = "txtOldFolder";
            this.txtOldFolder.Size = new System.Drawing.Size(1060, 23);
            this.txtOldFolder.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);

            this.btnOldBrowse.Location = new System.Drawing.Point(1085, 53);
            this.btnOldBrowse.Name = "btnOldBrowse";
            this.btnOldBrowse.Size = new System.Drawing.Size(95, 25);
            this.btnOldBrowse.Text = "参照...";
            this.btnOldBrowse.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.btnOldBrowse.Click += new System.EventHandler(this.btnOldBrowse_Click);

            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 88);
            this.label2.Name = "label2";
            this.label2.Text = "新バージョン（確認・コピー先）のゲームフォルダ";

            this.txtNewFolder.Location = new System.Drawing.Point(14, 105);
            this.txtNewFolder.Name = "txtNewFolder";
            this.txtNewFolder.Size = new System.Drawing.Size(1060, 23);
            this.txtNewFolder.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);

            this.btnNewBrowse.Location = new System.Drawing.Point(1085, 103);
            this.btnNewBrowse.Name = "btnNewBrowse";
            this.btnNewBrowse.Size = new System.Drawing.Size(95, 25);
            this.btnNewBrowse.Text = "参照...";
            this.btnNewBrowse.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.btnNewBrowse.Click += new System.EventHandler(this.btnNewBrowse_Click);

            this.btnCompare.Location = new System.Drawing.Point(14, 142);
            this.btnCompare.Name = "btnCompare";
            this.btnCompare.Size = new System.Drawing.Size(105, 28);
            this.btnCompare.Text = "比較する";
            this.btnCompare.Click += new System.EventHandler(this.btnCompare_Click);

            this.progressCompare.Location = new System.Drawing.Point(130, 147);
            this.progressCompare.Name = "progressCompare";
            this.progressCompare.Size = new System.Drawing.Size(1050, 18);
            this.progressCompare.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.progressCompare.MarqueeAnimationSpeed = 0;
            this.progressCompare.Visible = false;
            this.progressCompare.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);

            this.compareWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.compareWorker_DoWork);
            this.compareWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.compareWorker_RunWorkerCompleted);

            this.lblMissingCount.AutoSize = true;
            this.lblMissingCount.Location = new System.Drawing.Point(12, 181);
            this.lblMissingCount.Name = "lblMissingCount";
            this.lblMissingCount.Text = "新バージョンに不足しているファイル: 0 件";

            this.lblAddedCount.AutoSize = true;
            this.lblAddedCount.Location = new System.Drawing.Point(300, 181);
            this.lblAddedCount.Name = "lblAddedCount";
            this.lblAddedCount.Text = "新バージョンで追加されたファイル: 0 件";

            this.lblModifiedCount.AutoSize = true;
            this.lblModifiedCount.Location = new System.Drawing.Point(600, 181);
            this.lblModifiedCount.Name = "lblModifiedCount";
            this.lblModifiedCount.Text = "内容が変更されたファイル: 0 件";

            this.lblCommonCount.AutoSize = true;
            this.lblCommonCount.Location = new System.Drawing.Point(890, 181);
            this.lblCommonCount.Name = "lblCommonCount";
            this.lblCommonCount.Text = "同じ内容のファイル: 0 件";

            this.rdoMissing.AutoSize = true;
            this.rdoMissing.Checked = true;
            this.rdoMissing.Location = new System.Drawing.Point(14, 218);
            this.rdoMissing.Name = "rdoMissing";
            this.rdoMissing.Text = "新バージョンに不足しているファイル";
            this.rdoMissing.CheckedChanged += new System.EventHandler(this.rdoMissing_CheckedChanged);

            this.rdoAdded.AutoSize = true;
            this.rdoAdded.Location = new System.Drawing.Point(285, 218);
            this.rdoAdded.Name = "rdoAdded";
            this.rdoAdded.Text = "新バージョンで追加されたファイル";
            this.rdoAdded.CheckedChanged += new System.EventHandler(this.rdoAdded_CheckedChanged);

            this.rdoModified.AutoSize = true;
            this.rdoModified.Location = new System.Drawing.Point(565, 218);
            this.rdoModified.Name = "rdoModified";
            this.rdoModified.Text = "内容が変更されたファイル";
            this.rdoModified.CheckedChanged += new System.EventHandler(this.rdoModified_CheckedChanged);

            this.rdoAll.AutoSize = true;
            this.rdoAll.Location = new System.Drawing.Point(800, 218);
            this.rdoAll.Name = "rdoAll";
            this.rdoAll.Text = "すべての差分";
            this.rdoAll.CheckedChanged += new System.EventHandler(this.rdoAll_CheckedChanged);

            this.btnCopySelected.Location = new System.Drawing.Point(930, 211);
            this.btnCopySelected.Name = "btnCopySelected";
            this.btnCopySelected.Size = new System.Drawing.Size(250, 30);
            this.btnCopySelected.Text = "選択した不足ファイルを新バージョンへコピー";
            this.btnCopySelected.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.btnCopySelected.Click += new System.EventHandler(this.btnCopySelected_Click);
            this.btnCopySelected.Enabled = false;

            this.lblHint.AutoSize = false;
            this.lblHint.Location = new System.Drawing.Point(12, 252);
            this.lblHint.Name = "lblHint";
            this.lblHint.Size = new System.Drawing.Size(1166, 18);
            this.lblHint.AutoEllipsis = true;
            this.lblHint.Text = "旧バージョンと新バージョンを比較します。不足ファイルは旧版からコピーでき、追加・変更されたファイルも確認できます。";

            this.lblSearch.AutoSize = true;
            this.lblSearch.Location = new System.Drawing.Point(12, 280);
            this.lblSearch.Name = "lblSearch";
            this.lblSearch.Text = "検索";

            this.txtSearch.Location = new System.Drawing.Point(50, 276);
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.Size = new System.Drawing.Size(420, 23);
            this.txtSearch.TextChanged += new System.EventHandler(this.txtSearch_TextChanged);

            this.btnSelectAll.Location = new System.Drawing.Point(485, 274);
            this.btnSelectAll.Name = "btnSelectAll";
            this.btnSelectAll.Size = new System.Drawing.Size(100, 27);
            this.btnSelectAll.Text = "すべて選択";
            this.btnSelectAll.Click += new System.EventHandler(this.btnSelectAll_Click);

            this.btnClearSelection.Location = new System.Drawing.Point(595, 274);
            this.btnClearSelection.Name = "btnClearSelection";
            this.btnClearSelection.Size = new System.Drawing.Size(100, 27);
            this.btnClearSelection.Text = "選択解除";
            this.btnClearSelection.Click += new System.EventHandler(this.btnClearSelection_Click);

            this.btnSaveLog.Location = new System.Drawing.Point(820, 274);
            this.btnSaveLog.Name = "btnSaveLog";
            this.btnSaveLog.Size = new System.Drawing.Size(180, 27);
            this.btnSaveLog.Text = "比較結果をログに保存";
            this.btnSaveLog.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.btnSaveLog.Click += new System.EventHandler(this.btnSaveLog_Click);
            this.btnSaveLog.Enabled = false;

            this.lblStatus.AutoSize = false;
            this.lblStatus.Location = new System.Drawing.Point(14, 309);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(1166, 18);
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblStatus.Text = "フォルダを指定して［比較する］を押してください";
            this.lblStatus.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);

            this.lstResults.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.lstResults.FullRowSelect = true;
            this.lstResults.GridLines = true;
            this.lstResults.HideSelection = false;
            this.lstResults.MultiSelect = true;
            this.lstResults.Location = new System.Drawing.Point(12, 340);
            this.lstResults.Name = "lstResults";
            this.lstResults.Size = new System.Drawing.Size(1168, 442);
            this.lstResults.View = System.Windows.Forms.View.Details;
            this.lstResults.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lstResults.DoubleClick += new System.EventHandler(this.lstResults_DoubleClick);

            this.columnHeader1.Text = "状態";
            this.columnHeader1.Width = 165;
            this.columnHeader2.Text = "ファイル / 相対パス";
            this.columnHeader2.Width = 940;

            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1200, 820);
            this.Controls.Add(this.progressCompare);
            this.Controls.Add(this.lblLanguage);
            this.Controls.Add(this.cmbLanguage);

            this.Controls.Add(this.btnSaveLog);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.btnClearSelection);
            this.Controls.Add(this.btnSelectAll);
            this.Controls.Add(this.txtSearch);
            this.Controls.Add(this.lblSearch);
            this.Controls.Add(this.btnCopySelected);
            this.Controls.Add(this.lblHint);
            this.Controls.Add(this.rdoAll);
            this.Controls.Add(this.rdoModified);
            this.Controls.Add(this.rdoAdded);
            this.Controls.Add(this.rdoMissing);
            this.Controls.Add(this.lblCommonCount);
            this.Controls.Add(this.lblModifiedCount);
            this.Controls.Add(this.lblAddedCount);
            this.Controls.Add(this.lblMissingCount);
            this.Controls.Add(this.lstResults);
            this.Controls.Add(this.btnCompare);
            this.Controls.Add(this.btnNewBrowse);
            this.Controls.Add(this.txtNewFolder);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btnOldBrowse);
            this.Controls.Add(this.txtOldFolder);
            this.Controls.Add(this.label1);
            this.MinimumSize = new System.Drawing.Size(1050, 700);
            this.Font = new System.Drawing.Font("Yu Gothic UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.MaximizeBox = true;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.AllowDrop = true;
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.MainForm_DragEnter);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.MainForm_DragDrop);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "MZデプロイメント ファイルチェッカー";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
