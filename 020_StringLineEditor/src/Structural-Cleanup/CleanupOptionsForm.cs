/*
 * A modal dialog for choosing cleanup flags and a tolerance value. The caller sets the properties
 * before showing it, and Load copies them into the controls. Editing the text box parses and
 * stores Tolerance right away. The OK click then copies the check boxes back, and falls back to a
 * tolerance of 0.004 if the text box still shows an error.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace StringLineEditor
{
	public class CleanupOptionsForm : Form
	{
		private IContainer components;

		private CheckBox checkBoxDuplicateLines;

		private CheckBox checkBoxLinePoints;

		private CheckBox checkBoxUnnecessaryLines;

		private CheckBox checkBoxUnnecessaryPoints;

		private Button buttonOk;

		private Button buttonCancel;

		private TextBox textBoxAccuracy;

		private Label labelAccuracy;

		private ErrorProvider errorProvider1;

		internal double Tolerance
		{
			get;
			set;
		}

		internal bool DuplicateLines
		{
			get;
			set;
		}

		internal bool DuplicatePoints
		{
			get;
			set;
		}

		internal bool CoPlanarLines
		{
			get;
			set;
		}

		internal bool CoPlanarPoints
		{
			get;
			set;
		}

		public CleanupOptionsForm()
		{
			this.InitializeComponent();
		}

		private void buttonOk_Click(object sender, EventArgs e)
		{
			// The error text left by textBoxAccuracy_TextChanged shows whether the last edit
			// failed to parse.
			if (this.errorProvider1.GetError(this.textBoxAccuracy) != "")
			{
				MessageBox.Show("Virheellinen lukuarvo, käytetään arvoa 0.004m", "Virheellinen toleranssi");
				this.Tolerance = 0.004;
			}
			this.DuplicateLines = this.checkBoxDuplicateLines.Checked;
			this.DuplicatePoints = this.checkBoxLinePoints.Checked;
			this.CoPlanarLines = this.checkBoxUnnecessaryLines.Checked;
			this.CoPlanarPoints = this.checkBoxUnnecessaryPoints.Checked;
		}

		private void textBoxAccuracy_TextChanged(object sender, EventArgs e)
		{
			string text = this.textBoxAccuracy.Text;
			this.errorProvider1.Clear();
			// Empty text clears the error and keeps the previous Tolerance.
			if (text == "")
			{
				return;
			}
			double num;
			// The invariant culture accepts a dot as the decimal separator, so "0,5" does not
			// parse as a half.
			if (double.TryParse(text, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out num))
			{
				this.Tolerance = num;
				return;
			}
			this.errorProvider1.SetError(this.textBoxAccuracy, "Virheellinen lukuarvo");
		}

		private void OptionsForm_Load(object sender, EventArgs e)
		{
			// Setting Text raises TextChanged, which parses the text back, so 0.00123 becomes
			// "0.001" and Tolerance becomes 0.001.
			this.textBoxAccuracy.Text = this.Tolerance.ToString("F3", NumberFormatInfo.InvariantInfo);
			this.checkBoxDuplicateLines.Checked = this.DuplicateLines;
			this.checkBoxLinePoints.Checked = this.DuplicatePoints;
			this.checkBoxUnnecessaryLines.Checked = this.CoPlanarLines;
			this.checkBoxUnnecessaryPoints.Checked = this.CoPlanarPoints;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(CleanupOptionsForm));
			this.checkBoxDuplicateLines = new CheckBox();
			this.checkBoxLinePoints = new CheckBox();
			this.checkBoxUnnecessaryLines = new CheckBox();
			this.checkBoxUnnecessaryPoints = new CheckBox();
			this.buttonOk = new Button();
			this.buttonCancel = new Button();
			this.textBoxAccuracy = new TextBox();
			this.labelAccuracy = new Label();
			this.errorProvider1 = new ErrorProvider(this.components);
			((ISupportInitialize)this.errorProvider1).BeginInit();
			base.SuspendLayout();
			this.checkBoxDuplicateLines.AutoSize = true;
			this.checkBoxDuplicateLines.Checked = true;
			this.checkBoxDuplicateLines.CheckState = CheckState.Checked;
			this.checkBoxDuplicateLines.Location = new Point(13, 13);
			this.checkBoxDuplicateLines.Name = "checkBoxDuplicateLines";
			this.checkBoxDuplicateLines.Size = new System.Drawing.Size(165, 17);
			this.checkBoxDuplicateLines.TabIndex = 0;
			this.checkBoxDuplicateLines.Text = "Päällekkäisten viivojen poisto";
			this.checkBoxDuplicateLines.UseVisualStyleBackColor = true;
			this.checkBoxLinePoints.AutoSize = true;
			this.checkBoxLinePoints.Checked = true;
			this.checkBoxLinePoints.CheckState = CheckState.Checked;
			this.checkBoxLinePoints.Location = new Point(13, 37);
			this.checkBoxLinePoints.Name = "checkBoxLinePoints";
			this.checkBoxLinePoints.Size = new System.Drawing.Size(171, 17);
			this.checkBoxLinePoints.TabIndex = 1;
			this.checkBoxLinePoints.Text = "Päällekkäisten pisteiden poisto";
			this.checkBoxLinePoints.UseVisualStyleBackColor = true;
			this.checkBoxUnnecessaryLines.AutoSize = true;
			this.checkBoxUnnecessaryLines.Checked = true;
			this.checkBoxUnnecessaryLines.CheckState = CheckState.Checked;
			this.checkBoxUnnecessaryLines.Location = new Point(13, 61);
			this.checkBoxUnnecessaryLines.Name = "checkBoxUnnecessaryLines";
			this.checkBoxUnnecessaryLines.Size = new System.Drawing.Size(243, 17);
			this.checkBoxUnnecessaryLines.TabIndex = 2;
			this.checkBoxUnnecessaryLines.Text = "Poikkisuunnassa tarpeettomien viivojen poisto";
			this.checkBoxUnnecessaryLines.UseVisualStyleBackColor = true;
			this.checkBoxUnnecessaryPoints.AutoSize = true;
			this.checkBoxUnnecessaryPoints.Checked = true;
			this.checkBoxUnnecessaryPoints.CheckState = CheckState.Checked;
			this.checkBoxUnnecessaryPoints.Location = new Point(13, 85);
			this.checkBoxUnnecessaryPoints.Name = "checkBoxUnnecessaryPoints";
			this.checkBoxUnnecessaryPoints.Size = new System.Drawing.Size(249, 17);
			this.checkBoxUnnecessaryPoints.TabIndex = 3;
			this.checkBoxUnnecessaryPoints.Text = "Poikkisuunnassa tarpeettomien pisteiden poisto";
			this.checkBoxUnnecessaryPoints.UseVisualStyleBackColor = true;
			this.buttonOk.DialogResult = DialogResult.OK;
			this.buttonOk.Location = new Point(13, 152);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new System.Drawing.Size(75, 23);
			this.buttonOk.TabIndex = 4;
			this.buttonOk.Text = "Ok";
			this.buttonOk.UseVisualStyleBackColor = true;
			this.buttonOk.Click += new EventHandler(this.buttonOk_Click);
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Location = new Point(94, 152);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 5;
			this.buttonCancel.Text = "Peruutus";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.textBoxAccuracy.Location = new Point(88, 117);
			this.textBoxAccuracy.Name = "textBoxAccuracy";
			this.textBoxAccuracy.Size = new System.Drawing.Size(100, 20);
			this.textBoxAccuracy.TabIndex = 6;
			this.textBoxAccuracy.TextChanged += new EventHandler(this.textBoxAccuracy_TextChanged);
			this.labelAccuracy.AutoSize = true;
			this.labelAccuracy.Location = new Point(10, 120);
			this.labelAccuracy.Name = "labelAccuracy";
			this.labelAccuracy.Size = new System.Drawing.Size(72, 13);
			this.labelAccuracy.TabIndex = 7;
			this.labelAccuracy.Text = "Toleranssi m :";
			this.errorProvider1.ContainerControl = this;
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new System.Drawing.Size(284, 200);
			base.Controls.Add(this.labelAccuracy);
			base.Controls.Add(this.textBoxAccuracy);
			base.Controls.Add(this.buttonCancel);
			base.Controls.Add(this.buttonOk);
			base.Controls.Add(this.checkBoxUnnecessaryPoints);
			base.Controls.Add(this.checkBoxUnnecessaryLines);
			base.Controls.Add(this.checkBoxLinePoints);
			base.Controls.Add(this.checkBoxDuplicateLines);
			base.Icon = (Icon)componentResourceManager.GetObject("$this.Icon");
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "OptionsForm";
			this.Text = "Taiteviivojen harvennus";
			base.Load += new EventHandler(this.OptionsForm_Load);
			((ISupportInitialize)this.errorProvider1).EndInit();
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
