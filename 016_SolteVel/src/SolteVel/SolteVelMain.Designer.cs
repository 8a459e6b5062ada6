namespace Cyvovo.Beldalio.SolteVel {
  partial class SoundingsMap {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    private System.Windows.Forms.ComboBox comboBoxMapProjects;
    private System.Windows.Forms.Label labelMapProject;
    private System.Windows.Forms.Label labelMapWorkNumber;
    private System.Windows.Forms.GroupBox groupBoxMapAreaBordering;
    private System.Windows.Forms.Button buttonMapCancel;
    private System.Windows.Forms.Button buttonMapOK;
    private System.Windows.Forms.Button buttonSettings;
    private System.Windows.Forms.RadioButton radioButtonPolyline;
    private System.Windows.Forms.RadioButton radioButtonRectangle;
    private System.Windows.Forms.RadioButton radioButtonNoBorder;
    private System.Windows.Forms.Button buttonMapPolyline;
    private System.Windows.Forms.Button buttonMapRectangle;
    private System.Windows.Forms.TextBox textBoxMapScale;
    private System.Windows.Forms.Label labelMapScale;
    private System.Windows.Forms.Label labelMS1;
    private System.Windows.Forms.ComboBox comboBoxWorkNumber;
    private System.Windows.Forms.GroupBox groupBoxMapAreaZooming;
    private System.Windows.Forms.RadioButton radioButtonMapNoZoom;
    private System.Windows.Forms.RadioButton radioButtonMapZoom;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SoundingsMap));
      this.comboBoxMapProjects = new System.Windows.Forms.ComboBox();
      this.labelMapProject = new System.Windows.Forms.Label();
      this.labelMapWorkNumber = new System.Windows.Forms.Label();
      this.groupBoxMapAreaBordering = new System.Windows.Forms.GroupBox();
      this.buttonMapPolyline = new System.Windows.Forms.Button();
      this.buttonMapRectangle = new System.Windows.Forms.Button();
      this.radioButtonPolyline = new System.Windows.Forms.RadioButton();
      this.radioButtonRectangle = new System.Windows.Forms.RadioButton();
      this.radioButtonNoBorder = new System.Windows.Forms.RadioButton();
      this.buttonMapCancel = new System.Windows.Forms.Button();
      this.buttonMapOK = new System.Windows.Forms.Button();
      this.buttonSettings = new System.Windows.Forms.Button();
      this.textBoxMapScale = new System.Windows.Forms.TextBox();
      this.labelMapScale = new System.Windows.Forms.Label();
      this.labelMS1 = new System.Windows.Forms.Label();
      this.comboBoxWorkNumber = new System.Windows.Forms.ComboBox();
      this.groupBoxMapAreaZooming = new System.Windows.Forms.GroupBox();
      this.radioButtonMapNoZoom = new System.Windows.Forms.RadioButton();
      this.radioButtonMapZoom = new System.Windows.Forms.RadioButton();
      this.groupBoxMapAreaBordering.SuspendLayout();
      this.groupBoxMapAreaZooming.SuspendLayout();
      this.SuspendLayout();
      // 
      // comboBoxMapProjects
      // 
      this.comboBoxMapProjects.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
      this.comboBoxMapProjects.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
      this.comboBoxMapProjects.FormattingEnabled = true;
      this.comboBoxMapProjects.Location = new System.Drawing.Point(97, 16);
      this.comboBoxMapProjects.Name = "comboBoxMapProjects";
      this.comboBoxMapProjects.Size = new System.Drawing.Size(101, 21);
      this.comboBoxMapProjects.TabIndex = 0;
      this.comboBoxMapProjects.SelectedIndexChanged += new System.EventHandler(this.comboBoxMapProjects_SelectedIndexChanged);
      this.comboBoxMapProjects.Validated += new System.EventHandler(this.comboBoxMapProjects_Validated);
      this.comboBoxMapProjects.TextChanged += new System.EventHandler(this.comboBoxMapProjects_TextChanged);
      // 
      // labelMapProject
      // 
      this.labelMapProject.AutoSize = true;
      this.labelMapProject.Location = new System.Drawing.Point(12, 19);
      this.labelMapProject.Name = "labelMapProject";
      this.labelMapProject.Size = new System.Drawing.Size(45, 13);
      this.labelMapProject.TabIndex = 15;
      this.labelMapProject.Text = "Projekti:";
      this.labelMapProject.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // labelMapWorkNumber
      // 
      this.labelMapWorkNumber.AutoSize = true;
      this.labelMapWorkNumber.Location = new System.Drawing.Point(12, 46);
      this.labelMapWorkNumber.Name = "labelMapWorkNumber";
      this.labelMapWorkNumber.Size = new System.Drawing.Size(63, 13);
      this.labelMapWorkNumber.TabIndex = 18;
      this.labelMapWorkNumber.Text = "Työnumero:";
      this.labelMapWorkNumber.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // groupBoxMapAreaBordering
      // 
      this.groupBoxMapAreaBordering.Controls.Add(this.buttonMapPolyline);
      this.groupBoxMapAreaBordering.Controls.Add(this.buttonMapRectangle);
      this.groupBoxMapAreaBordering.Controls.Add(this.radioButtonPolyline);
      this.groupBoxMapAreaBordering.Controls.Add(this.radioButtonRectangle);
      this.groupBoxMapAreaBordering.Controls.Add(this.radioButtonNoBorder);
      this.groupBoxMapAreaBordering.Location = new System.Drawing.Point(12, 109);
      this.groupBoxMapAreaBordering.Name = "groupBoxMapAreaBordering";
      this.groupBoxMapAreaBordering.Size = new System.Drawing.Size(152, 105);
      this.groupBoxMapAreaBordering.TabIndex = 3;
      this.groupBoxMapAreaBordering.TabStop = false;
      this.groupBoxMapAreaBordering.Text = "Aluerajaus";
      // 
      // buttonMapPolyline
      // 
      this.buttonMapPolyline.Location = new System.Drawing.Point(37, 71);
      this.buttonMapPolyline.Name = "buttonMapPolyline";
      this.buttonMapPolyline.Size = new System.Drawing.Size(96, 23);
      this.buttonMapPolyline.TabIndex = 2;
      this.buttonMapPolyline.Text = "Murtoviiva <";
      this.buttonMapPolyline.UseVisualStyleBackColor = true;
      this.buttonMapPolyline.Click += new System.EventHandler(this.buttonMapPolyline_Click);
      // 
      // buttonMapRectangle
      // 
      this.buttonMapRectangle.Location = new System.Drawing.Point(37, 42);
      this.buttonMapRectangle.Name = "buttonMapRectangle";
      this.buttonMapRectangle.Size = new System.Drawing.Size(96, 23);
      this.buttonMapRectangle.TabIndex = 1;
      this.buttonMapRectangle.Text = "Suorakulmio <";
      this.buttonMapRectangle.UseVisualStyleBackColor = true;
      this.buttonMapRectangle.Click += new System.EventHandler(this.buttonMapRectangle_Click);
      // 
      // radioButtonPolyline
      // 
      this.radioButtonPolyline.AutoSize = true;
      this.radioButtonPolyline.Location = new System.Drawing.Point(17, 75);
      this.radioButtonPolyline.Name = "radioButtonPolyline";
      this.radioButtonPolyline.Size = new System.Drawing.Size(14, 13);
      this.radioButtonPolyline.TabIndex = 3;
      this.radioButtonPolyline.TabStop = true;
      this.radioButtonPolyline.UseVisualStyleBackColor = true;
      this.radioButtonPolyline.Click += new System.EventHandler(this.radioButtonPolyline_Click);
      // 
      // radioButtonRectangle
      // 
      this.radioButtonRectangle.AutoSize = true;
      this.radioButtonRectangle.Location = new System.Drawing.Point(17, 47);
      this.radioButtonRectangle.Name = "radioButtonRectangle";
      this.radioButtonRectangle.Size = new System.Drawing.Size(14, 13);
      this.radioButtonRectangle.TabIndex = 1;
      this.radioButtonRectangle.TabStop = true;
      this.radioButtonRectangle.UseVisualStyleBackColor = true;
      this.radioButtonRectangle.Click += new System.EventHandler(this.radioButtonRectangle_Click);
      // 
      // radioButtonNoBorder
      // 
      this.radioButtonNoBorder.AutoSize = true;
      this.radioButtonNoBorder.Location = new System.Drawing.Point(17, 19);
      this.radioButtonNoBorder.Name = "radioButtonNoBorder";
      this.radioButtonNoBorder.Size = new System.Drawing.Size(101, 17);
      this.radioButtonNoBorder.TabIndex = 0;
      this.radioButtonNoBorder.TabStop = true;
      this.radioButtonNoBorder.Text = "Ei karttarajausta";
      this.radioButtonNoBorder.UseVisualStyleBackColor = true;
      this.radioButtonNoBorder.Click += new System.EventHandler(this.radioButtonNoBorder_Click);
      // 
      // buttonMapCancel
      // 
      this.buttonMapCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.buttonMapCancel.Location = new System.Drawing.Point(225, 226);
      this.buttonMapCancel.Name = "buttonMapCancel";
      this.buttonMapCancel.Size = new System.Drawing.Size(75, 24);
      this.buttonMapCancel.TabIndex = 6;
      this.buttonMapCancel.Text = "Cancel";
      this.buttonMapCancel.UseVisualStyleBackColor = true;
      this.buttonMapCancel.Click += new System.EventHandler(this.buttonMapCancel_Click);
      // 
      // buttonMapOK
      // 
      this.buttonMapOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.buttonMapOK.Location = new System.Drawing.Point(144, 226);
      this.buttonMapOK.Name = "buttonMapOK";
      this.buttonMapOK.Size = new System.Drawing.Size(75, 24);
      this.buttonMapOK.TabIndex = 5;
      this.buttonMapOK.Text = "Ok";
      this.buttonMapOK.UseVisualStyleBackColor = true;
      this.buttonMapOK.Click += new System.EventHandler(this.buttonMapOK_Click);
      // 
      // buttonSettings
      // 
      this.buttonSettings.Location = new System.Drawing.Point(225, 14);
      this.buttonSettings.Name = "buttonSettings";
      this.buttonSettings.Size = new System.Drawing.Size(75, 23);
      this.buttonSettings.TabIndex = 7;
      this.buttonSettings.Text = "Asetukset..";
      this.buttonSettings.UseVisualStyleBackColor = true;
      this.buttonSettings.Click += new System.EventHandler(this.buttonSettings_Click);
      // 
      // textBoxMapScale
      // 
      this.textBoxMapScale.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
      this.textBoxMapScale.Location = new System.Drawing.Point(131, 74);
      this.textBoxMapScale.MaxLength = 10;
      this.textBoxMapScale.Name = "textBoxMapScale";
      this.textBoxMapScale.Size = new System.Drawing.Size(66, 20);
      this.textBoxMapScale.TabIndex = 2;
      // 
      // labelMapScale
      // 
      this.labelMapScale.AutoSize = true;
      this.labelMapScale.Location = new System.Drawing.Point(12, 77);
      this.labelMapScale.Name = "labelMapScale";
      this.labelMapScale.Size = new System.Drawing.Size(60, 13);
      this.labelMapScale.TabIndex = 25;
      this.labelMapScale.Text = "Mittakaava";
      this.labelMapScale.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // labelMS1
      // 
      this.labelMS1.AutoSize = true;
      this.labelMS1.Location = new System.Drawing.Point(109, 78);
      this.labelMS1.Name = "labelMS1";
      this.labelMS1.Size = new System.Drawing.Size(16, 13);
      this.labelMS1.TabIndex = 27;
      this.labelMS1.Text = "1:";
      // 
      // comboBoxWorkNumber
      // 
      this.comboBoxWorkNumber.FormattingEnabled = true;
      this.comboBoxWorkNumber.Location = new System.Drawing.Point(97, 43);
      this.comboBoxWorkNumber.Name = "comboBoxWorkNumber";
      this.comboBoxWorkNumber.Size = new System.Drawing.Size(101, 21);
      this.comboBoxWorkNumber.TabIndex = 1;
      // 
      // groupBoxMapAreaZooming
      // 
      this.groupBoxMapAreaZooming.Controls.Add(this.radioButtonMapNoZoom);
      this.groupBoxMapAreaZooming.Controls.Add(this.radioButtonMapZoom);
      this.groupBoxMapAreaZooming.Location = new System.Drawing.Point(170, 109);
      this.groupBoxMapAreaZooming.Name = "groupBoxMapAreaZooming";
      this.groupBoxMapAreaZooming.Size = new System.Drawing.Size(130, 72);
      this.groupBoxMapAreaZooming.TabIndex = 4;
      this.groupBoxMapAreaZooming.TabStop = false;
      this.groupBoxMapAreaZooming.Text = "Kohdistus";
      // 
      // radioButtonMapNoZoom
      // 
      this.radioButtonMapNoZoom.AutoSize = true;
      this.radioButtonMapNoZoom.Location = new System.Drawing.Point(16, 19);
      this.radioButtonMapNoZoom.Name = "radioButtonMapNoZoom";
      this.radioButtonMapNoZoom.Size = new System.Drawing.Size(91, 17);
      this.radioButtonMapNoZoom.TabIndex = 0;
      this.radioButtonMapNoZoom.TabStop = true;
      this.radioButtonMapNoZoom.Text = "Ei kohdistusta";
      this.radioButtonMapNoZoom.UseVisualStyleBackColor = true;
      // 
      // radioButtonMapZoom
      // 
      this.radioButtonMapZoom.AutoSize = true;
      this.radioButtonMapZoom.Location = new System.Drawing.Point(16, 42);
      this.radioButtonMapZoom.Name = "radioButtonMapZoom";
      this.radioButtonMapZoom.Size = new System.Drawing.Size(108, 17);
      this.radioButtonMapZoom.TabIndex = 1;
      this.radioButtonMapZoom.TabStop = true;
      this.radioButtonMapZoom.Text = "Kohdista pisteisiin";
      this.radioButtonMapZoom.UseVisualStyleBackColor = true;
      // 
      // SoundingsMap
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(310, 262);
      this.Controls.Add(this.groupBoxMapAreaZooming);
      this.Controls.Add(this.comboBoxWorkNumber);
      this.Controls.Add(this.labelMS1);
      this.Controls.Add(this.textBoxMapScale);
      this.Controls.Add(this.labelMapScale);
      this.Controls.Add(this.buttonMapCancel);
      this.Controls.Add(this.buttonMapOK);
      this.Controls.Add(this.buttonSettings);
      this.Controls.Add(this.groupBoxMapAreaBordering);
      this.Controls.Add(this.labelMapWorkNumber);
      this.Controls.Add(this.comboBoxMapProjects);
      this.Controls.Add(this.labelMapProject);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.MaximumSize = new System.Drawing.Size(318, 296);
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(318, 296);
      this.Name = "SoundingsMap";
      this.Text = "Pohjatutkimuskartta";
      this.groupBoxMapAreaBordering.ResumeLayout(false);
      this.groupBoxMapAreaBordering.PerformLayout();
      this.groupBoxMapAreaZooming.ResumeLayout(false);
      this.groupBoxMapAreaZooming.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion
  }
}
