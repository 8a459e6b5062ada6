namespace Cyvovo.Beldalio.SolteVel
{
  partial class SolteVelParams
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SolteVelParams));
      this.tabControlSettings = new System.Windows.Forms.TabControl();
      this.tabPageSoundingsTypes = new System.Windows.Forms.TabPage();
      this.groupBoxSoundingsTypes = new System.Windows.Forms.GroupBox();
      this.buttonSelectAll = new System.Windows.Forms.Button();
      this.buttonClearAll = new System.Windows.Forms.Button();
      this.checkBoxInterpretation = new System.Windows.Forms.CheckBox();
      this.npSOptionsDs1 = new Cyvovo.Beldalio.SolteVel.Common.NpSOptionsDs();
      this.checkBoxGroundWaterPipe = new System.Windows.Forms.CheckBox();
      this.checkBoxDisturbedSamples = new System.Windows.Forms.CheckBox();
      this.checkBoxUndisturbedSamples = new System.Windows.Forms.CheckBox();
      this.checkBoxPerchedWaterPipe = new System.Windows.Forms.CheckBox();
      this.checkBoxPercussionDrilling = new System.Windows.Forms.CheckBox();
      this.checkBoxCptu = new System.Windows.Forms.CheckBox();
      this.checkBoxSdPenetration = new System.Windows.Forms.CheckBox();
      this.checkBoxTrialPitKK = new System.Windows.Forms.CheckBox();
      this.checkBoxDiamondCoreDrilling2 = new System.Windows.Forms.CheckBox();
      this.checkBoxCasingDrilling = new System.Windows.Forms.CheckBox();
      this.checkBoxVaneTest = new System.Windows.Forms.CheckBox();
      this.checkBoxDynamicProbing = new System.Windows.Forms.CheckBox();
      this.checkBoxWeightSounding = new System.Windows.Forms.CheckBox();
      this.checkBoxExploratoryDrilling = new System.Windows.Forms.CheckBox();
      this.tabPageMapSettings = new System.Windows.Forms.TabPage();
      this.checkBoxMapWorkAbove = new System.Windows.Forms.CheckBox();
      this.checkBoxMapEstimatedSoilType = new System.Windows.Forms.CheckBox();
      this.checkBoxMapTrialPitKK = new System.Windows.Forms.CheckBox();
      this.groupBoxMapGeneralData = new System.Windows.Forms.GroupBox();
      this.checkBoxMapYearText = new System.Windows.Forms.CheckBox();
      this.checkBoxMapSamples = new System.Windows.Forms.CheckBox();
      this.checkBoxMapTermination = new System.Windows.Forms.CheckBox();
      this.checkBoxMapPointId = new System.Windows.Forms.CheckBox();
      this.checkBoxMapCoordinates = new System.Windows.Forms.CheckBox();
      this.groupBoxMapProjOrWork = new System.Windows.Forms.GroupBox();
      this.radioButtonMapWorkNumberId = new System.Windows.Forms.RadioButton();
      this.radioButtonMapNoProjOrWork = new System.Windows.Forms.RadioButton();
      this.radioButtonMapProject = new System.Windows.Forms.RadioButton();
      this.groupBoxMapElevationLevels = new System.Windows.Forms.GroupBox();
      this.checkBoxMapTerminatioLevel = new System.Windows.Forms.CheckBox();
      this.checkBoxMapGroundLevel = new System.Windows.Forms.CheckBox();
      this.tabPageDiagramOptions = new System.Windows.Forms.TabPage();
      this.groupBoxDrawPipe = new System.Windows.Forms.GroupBox();
      this.radioButtonDrawPipeAsLine = new System.Windows.Forms.RadioButton();
      this.radioButtonDrawPipeAsPipe = new System.Windows.Forms.RadioButton();
      this.radioButtonDrawPipeAuto = new System.Windows.Forms.RadioButton();
      this.checkBoxDiaRemarkText = new System.Windows.Forms.CheckBox();
      this.groupBoxDiaGroundWater = new System.Windows.Forms.GroupBox();
      this.checkBoxDiaGWDate = new System.Windows.Forms.CheckBox();
      this.checkBoxDiaGWValue = new System.Windows.Forms.CheckBox();
      this.checkBoxDiaGWLine = new System.Windows.Forms.CheckBox();
      this.groupBoxDiaSoilNotations = new System.Windows.Forms.GroupBox();
      this.checkBoxDiaExploratoryText = new System.Windows.Forms.CheckBox();
      this.checkBoxDiaSoilTypeBorders = new System.Windows.Forms.CheckBox();
      this.checkBoxDiaInterpretedSoilTypes = new System.Windows.Forms.CheckBox();
      this.checkBoxDiaEstimatedSoilTypes = new System.Windows.Forms.CheckBox();
      this.groupBoxDiaElevations = new System.Windows.Forms.GroupBox();
      this.checkBoxDiaTerminationLevel = new System.Windows.Forms.CheckBox();
      this.checkBoxDiaGroundLevel = new System.Windows.Forms.CheckBox();
      this.groupBoxDiaScales = new System.Windows.Forms.GroupBox();
      this.checkBoxDiaSoundingsScales = new System.Windows.Forms.CheckBox();
      this.checkBoxDiaLaboratoryScales = new System.Windows.Forms.CheckBox();
      this.checkBoxDiaScaleOverNotation = new System.Windows.Forms.CheckBox();
      this.groupBoxDiaGeneralDataIds = new System.Windows.Forms.GroupBox();
      this.checkBoxDiaGeneralDataInSamples = new System.Windows.Forms.CheckBox();
      this.radioButtonDiaWorkNumberId = new System.Windows.Forms.RadioButton();
      this.radioButtonDiaProjectId = new System.Windows.Forms.RadioButton();
      this.groupBoxDiaGeneralData = new System.Windows.Forms.GroupBox();
      this.checkBoxDiaYearText = new System.Windows.Forms.CheckBox();
      this.checkBoxDiaLeftRightText = new System.Windows.Forms.CheckBox();
      this.checkBoxDiaDistanceText = new System.Windows.Forms.CheckBox();
      this.checkBoxDiaIdentifications = new System.Windows.Forms.CheckBox();
      this.checkBoxDiaCoordinates = new System.Windows.Forms.CheckBox();
      this.tabPageSection = new System.Windows.Forms.TabPage();
      this.groupBoxSectionBaseFormat = new System.Windows.Forms.GroupBox();
      this.textBoxSectionHorLinesDistance = new System.Windows.Forms.TextBox();
      this.labelDistanceOfHorLines = new System.Windows.Forms.Label();
      this.checkBoxSectionBaseHorizontalLines = new System.Windows.Forms.CheckBox();
      this.textBoxSectionVertLinesDistance = new System.Windows.Forms.TextBox();
      this.labelDistanceOfVertLines = new System.Windows.Forms.Label();
      this.checkBoxSectionBaseVerticalLines = new System.Windows.Forms.CheckBox();
      this.groupBoxSectionGrainCurves = new System.Windows.Forms.GroupBox();
      this.checkBoxCompactGrainCurves = new System.Windows.Forms.CheckBox();
      this.checkBoxDrawGrainCurves = new System.Windows.Forms.CheckBox();
      this.groupBoxSectionSheetPrinting = new System.Windows.Forms.GroupBox();
      this.labelEndDate = new System.Windows.Forms.Label();
      this.labelBeginDate = new System.Windows.Forms.Label();
      this.dateTimePickerEndDate = new System.Windows.Forms.DateTimePicker();
      this.dateTimePickerBeginDate = new System.Windows.Forms.DateTimePicker();
      this.checkBoxSectionGWGraphTimeLimit = new System.Windows.Forms.CheckBox();
      this.checkBoxSectionGroundWaterGraph = new System.Windows.Forms.CheckBox();
      this.checkBoxSectionAnalysisReport = new System.Windows.Forms.CheckBox();
      this.groupBoxSectionDistanceText = new System.Windows.Forms.GroupBox();
      this.radioButtonSectionFbIntersectionUnder = new System.Windows.Forms.RadioButton();
      this.radioButtonSectionFbSoundingsUnder = new System.Windows.Forms.RadioButton();
      this.radioButtonSectionLrIntersectionUnder = new System.Windows.Forms.RadioButton();
      this.radioButtonSectionLrSoundingsUnder = new System.Windows.Forms.RadioButton();
      this.buttonOK = new System.Windows.Forms.Button();
      this.buttonCancel = new System.Windows.Forms.Button();
      this.checkBoxSaveSettings = new System.Windows.Forms.CheckBox();
      this.radioButtonDiaNoProjOrWork = new System.Windows.Forms.RadioButton();
      this.tabControlSettings.SuspendLayout();
      this.tabPageSoundingsTypes.SuspendLayout();
      this.groupBoxSoundingsTypes.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.npSOptionsDs1)).BeginInit();
      this.tabPageMapSettings.SuspendLayout();
      this.groupBoxMapGeneralData.SuspendLayout();
      this.groupBoxMapProjOrWork.SuspendLayout();
      this.groupBoxMapElevationLevels.SuspendLayout();
      this.tabPageDiagramOptions.SuspendLayout();
      this.groupBoxDrawPipe.SuspendLayout();
      this.groupBoxDiaGroundWater.SuspendLayout();
      this.groupBoxDiaSoilNotations.SuspendLayout();
      this.groupBoxDiaElevations.SuspendLayout();
      this.groupBoxDiaScales.SuspendLayout();
      this.groupBoxDiaGeneralDataIds.SuspendLayout();
      this.groupBoxDiaGeneralData.SuspendLayout();
      this.tabPageSection.SuspendLayout();
      this.groupBoxSectionBaseFormat.SuspendLayout();
      this.groupBoxSectionGrainCurves.SuspendLayout();
      this.groupBoxSectionSheetPrinting.SuspendLayout();
      this.groupBoxSectionDistanceText.SuspendLayout();
      this.SuspendLayout();
      // 
      // tabControlSettings
      // 
      this.tabControlSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.tabControlSettings.Controls.Add(this.tabPageSoundingsTypes);
      this.tabControlSettings.Controls.Add(this.tabPageMapSettings);
      this.tabControlSettings.Controls.Add(this.tabPageDiagramOptions);
      this.tabControlSettings.Controls.Add(this.tabPageSection);
      this.tabControlSettings.Location = new System.Drawing.Point(28, 30);
      this.tabControlSettings.Name = "tabControlSettings";
      this.tabControlSettings.SelectedIndex = 0;
      this.tabControlSettings.Size = new System.Drawing.Size(583, 279);
      this.tabControlSettings.TabIndex = 1;
      // 
      // tabPageSoundingsTypes
      // 
      this.tabPageSoundingsTypes.Controls.Add(this.groupBoxSoundingsTypes);
      this.tabPageSoundingsTypes.Location = new System.Drawing.Point(4, 22);
      this.tabPageSoundingsTypes.Name = "tabPageSoundingsTypes";
      this.tabPageSoundingsTypes.Padding = new System.Windows.Forms.Padding(3);
      this.tabPageSoundingsTypes.Size = new System.Drawing.Size(575, 253);
      this.tabPageSoundingsTypes.TabIndex = 0;
      this.tabPageSoundingsTypes.Text = "Tutkimuslajit";
      this.tabPageSoundingsTypes.UseVisualStyleBackColor = true;
      // 
      // groupBoxSoundingsTypes
      // 
      this.groupBoxSoundingsTypes.Controls.Add(this.buttonSelectAll);
      this.groupBoxSoundingsTypes.Controls.Add(this.buttonClearAll);
      this.groupBoxSoundingsTypes.Controls.Add(this.checkBoxInterpretation);
      this.groupBoxSoundingsTypes.Controls.Add(this.checkBoxGroundWaterPipe);
      this.groupBoxSoundingsTypes.Controls.Add(this.checkBoxDisturbedSamples);
      this.groupBoxSoundingsTypes.Controls.Add(this.checkBoxUndisturbedSamples);
      this.groupBoxSoundingsTypes.Controls.Add(this.checkBoxPerchedWaterPipe);
      this.groupBoxSoundingsTypes.Controls.Add(this.checkBoxPercussionDrilling);
      this.groupBoxSoundingsTypes.Controls.Add(this.checkBoxCptu);
      this.groupBoxSoundingsTypes.Controls.Add(this.checkBoxSdPenetration);
      this.groupBoxSoundingsTypes.Controls.Add(this.checkBoxTrialPitKK);
      this.groupBoxSoundingsTypes.Controls.Add(this.checkBoxDiamondCoreDrilling2);
      this.groupBoxSoundingsTypes.Controls.Add(this.checkBoxCasingDrilling);
      this.groupBoxSoundingsTypes.Controls.Add(this.checkBoxVaneTest);
      this.groupBoxSoundingsTypes.Controls.Add(this.checkBoxDynamicProbing);
      this.groupBoxSoundingsTypes.Controls.Add(this.checkBoxWeightSounding);
      this.groupBoxSoundingsTypes.Controls.Add(this.checkBoxExploratoryDrilling);
      this.groupBoxSoundingsTypes.Location = new System.Drawing.Point(21, 18);
      this.groupBoxSoundingsTypes.Name = "groupBoxSoundingsTypes";
      this.groupBoxSoundingsTypes.Size = new System.Drawing.Size(430, 195);
      this.groupBoxSoundingsTypes.TabIndex = 0;
      this.groupBoxSoundingsTypes.TabStop = false;
      this.groupBoxSoundingsTypes.Text = "Tutkimuslajit";
      // 
      // buttonSelectAll
      // 
      this.buttonSelectAll.Location = new System.Drawing.Point(144, 155);
      this.buttonSelectAll.Name = "buttonSelectAll";
      this.buttonSelectAll.Size = new System.Drawing.Size(106, 23);
      this.buttonSelectAll.TabIndex = 1;
      this.buttonSelectAll.Text = "Valitse kaikki";
      this.buttonSelectAll.UseVisualStyleBackColor = true;
      this.buttonSelectAll.Click += new System.EventHandler(this.buttonSelectAll_Click);
      // 
      // buttonClearAll
      // 
      this.buttonClearAll.Location = new System.Drawing.Point(288, 155);
      this.buttonClearAll.Name = "buttonClearAll";
      this.buttonClearAll.Size = new System.Drawing.Size(108, 23);
      this.buttonClearAll.TabIndex = 0;
      this.buttonClearAll.Text = "Tyhjennä kaikki";
      this.buttonClearAll.UseVisualStyleBackColor = true;
      this.buttonClearAll.Click += new System.EventHandler(this.buttonClearAll_Click);
      // 
      // checkBoxInterpretation
      // 
      this.checkBoxInterpretation.AutoSize = true;
      this.checkBoxInterpretation.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "SoundingsType.Interpretation", true));
      this.checkBoxInterpretation.Location = new System.Drawing.Point(292, 121);
      this.checkBoxInterpretation.Name = "checkBoxInterpretation";
      this.checkBoxInterpretation.Size = new System.Drawing.Size(64, 17);
      this.checkBoxInterpretation.TabIndex = 16;
      this.checkBoxInterpretation.Text = "Tulkinta";
      this.checkBoxInterpretation.UseVisualStyleBackColor = true;
      // 
      // npSOptionsDs1
      // 
      this.npSOptionsDs1.DataSetName = "NpSOptionsDs";
      this.npSOptionsDs1.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
      // 
      // checkBoxGroundWaterPipe
      // 
      this.checkBoxGroundWaterPipe.AutoSize = true;
      this.checkBoxGroundWaterPipe.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "SoundingsType.GroundWaterPipe", true));
      this.checkBoxGroundWaterPipe.Location = new System.Drawing.Point(144, 121);
      this.checkBoxGroundWaterPipe.Name = "checkBoxGroundWaterPipe";
      this.checkBoxGroundWaterPipe.Size = new System.Drawing.Size(72, 17);
      this.checkBoxGroundWaterPipe.TabIndex = 11;
      this.checkBoxGroundWaterPipe.Text = "Pohjavesi";
      this.checkBoxGroundWaterPipe.UseVisualStyleBackColor = true;
      // 
      // checkBoxDisturbedSamples
      // 
      this.checkBoxDisturbedSamples.AutoSize = true;
      this.checkBoxDisturbedSamples.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "SoundingsType.DisturbedSamples", true));
      this.checkBoxDisturbedSamples.Location = new System.Drawing.Point(292, 52);
      this.checkBoxDisturbedSamples.Name = "checkBoxDisturbedSamples";
      this.checkBoxDisturbedSamples.Size = new System.Drawing.Size(106, 17);
      this.checkBoxDisturbedSamples.TabIndex = 13;
      this.checkBoxDisturbedSamples.Text = "Häiriintynyt näyte";
      this.checkBoxDisturbedSamples.UseVisualStyleBackColor = true;
      // 
      // checkBoxUndisturbedSamples
      // 
      this.checkBoxUndisturbedSamples.AutoSize = true;
      this.checkBoxUndisturbedSamples.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "SoundingsType.UndisturbedSamples", true));
      this.checkBoxUndisturbedSamples.Location = new System.Drawing.Point(292, 75);
      this.checkBoxUndisturbedSamples.Name = "checkBoxUndisturbedSamples";
      this.checkBoxUndisturbedSamples.Size = new System.Drawing.Size(121, 17);
      this.checkBoxUndisturbedSamples.TabIndex = 14;
      this.checkBoxUndisturbedSamples.Text = "Häiriintymätön näyte";
      this.checkBoxUndisturbedSamples.UseVisualStyleBackColor = true;
      // 
      // checkBoxPerchedWaterPipe
      // 
      this.checkBoxPerchedWaterPipe.AutoSize = true;
      this.checkBoxPerchedWaterPipe.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "SoundingsType.PerchedWaterPipe", true));
      this.checkBoxPerchedWaterPipe.Location = new System.Drawing.Point(144, 98);
      this.checkBoxPerchedWaterPipe.Name = "checkBoxPerchedWaterPipe";
      this.checkBoxPerchedWaterPipe.Size = new System.Drawing.Size(63, 17);
      this.checkBoxPerchedWaterPipe.TabIndex = 10;
      this.checkBoxPerchedWaterPipe.Text = "Orsivesi";
      this.checkBoxPerchedWaterPipe.UseVisualStyleBackColor = true;
      // 
      // checkBoxPercussionDrilling
      // 
      this.checkBoxPercussionDrilling.AutoSize = true;
      this.checkBoxPercussionDrilling.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "SoundingsType.PercussionDrilling", true));
      this.checkBoxPercussionDrilling.Location = new System.Drawing.Point(144, 75);
      this.checkBoxPercussionDrilling.Name = "checkBoxPercussionDrilling";
      this.checkBoxPercussionDrilling.Size = new System.Drawing.Size(106, 17);
      this.checkBoxPercussionDrilling.TabIndex = 9;
      this.checkBoxPercussionDrilling.Text = "Porakonekairaus";
      this.checkBoxPercussionDrilling.UseVisualStyleBackColor = true;
      // 
      // checkBoxCptu
      // 
      this.checkBoxCptu.AutoSize = true;
      this.checkBoxCptu.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "SoundingsType.Cptu", true));
      this.checkBoxCptu.Location = new System.Drawing.Point(144, 52);
      this.checkBoxCptu.Name = "checkBoxCptu";
      this.checkBoxCptu.Size = new System.Drawing.Size(92, 17);
      this.checkBoxCptu.TabIndex = 8;
      this.checkBoxCptu.Text = "CPTU-kairaus";
      this.checkBoxCptu.UseVisualStyleBackColor = true;
      // 
      // checkBoxSdPenetration
      // 
      this.checkBoxSdPenetration.AutoSize = true;
      this.checkBoxSdPenetration.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "SoundingsType.SdPenetration", true));
      this.checkBoxSdPenetration.Location = new System.Drawing.Point(144, 29);
      this.checkBoxSdPenetration.Name = "checkBoxSdPenetration";
      this.checkBoxSdPenetration.Size = new System.Drawing.Size(121, 17);
      this.checkBoxSdPenetration.TabIndex = 7;
      this.checkBoxSdPenetration.Text = "Puristinheijarikairaus";
      this.checkBoxSdPenetration.UseVisualStyleBackColor = true;
      // 
      // checkBoxTrialPitKK
      // 
      this.checkBoxTrialPitKK.AutoSize = true;
      this.checkBoxTrialPitKK.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "SoundingsType.TrialPitKK", true));
      this.checkBoxTrialPitKK.Location = new System.Drawing.Point(292, 29);
      this.checkBoxTrialPitKK.Name = "checkBoxTrialPitKK";
      this.checkBoxTrialPitKK.Size = new System.Drawing.Size(104, 17);
      this.checkBoxTrialPitKK.TabIndex = 12;
      this.checkBoxTrialPitKK.Text = "Koekuoppa (KK)";
      this.checkBoxTrialPitKK.UseVisualStyleBackColor = true;
      // 
      // checkBoxDiamondCoreDrilling2
      // 
      this.checkBoxDiamondCoreDrilling2.AutoSize = true;
      this.checkBoxDiamondCoreDrilling2.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "SoundingsType.DiamondCoreDrilling", true));
      this.checkBoxDiamondCoreDrilling2.Location = new System.Drawing.Point(292, 98);
      this.checkBoxDiamondCoreDrilling2.Name = "checkBoxDiamondCoreDrilling2";
      this.checkBoxDiamondCoreDrilling2.Size = new System.Drawing.Size(111, 17);
      this.checkBoxDiamondCoreDrilling2.TabIndex = 15;
      this.checkBoxDiamondCoreDrilling2.Text = "Kallionäytekairaus";
      this.checkBoxDiamondCoreDrilling2.UseVisualStyleBackColor = true;
      // 
      // checkBoxCasingDrilling
      // 
      this.checkBoxCasingDrilling.AutoSize = true;
      this.checkBoxCasingDrilling.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "SoundingsType.CasingDrilling", true));
      this.checkBoxCasingDrilling.Location = new System.Drawing.Point(17, 121);
      this.checkBoxCasingDrilling.Name = "checkBoxCasingDrilling";
      this.checkBoxCasingDrilling.Size = new System.Drawing.Size(84, 17);
      this.checkBoxCasingDrilling.TabIndex = 6;
      this.checkBoxCasingDrilling.Text = "Putkikairaus";
      this.checkBoxCasingDrilling.UseVisualStyleBackColor = true;
      // 
      // checkBoxVaneTest
      // 
      this.checkBoxVaneTest.AutoSize = true;
      this.checkBoxVaneTest.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "SoundingsType.VaneTest", true));
      this.checkBoxVaneTest.Location = new System.Drawing.Point(17, 98);
      this.checkBoxVaneTest.Name = "checkBoxVaneTest";
      this.checkBoxVaneTest.Size = new System.Drawing.Size(79, 17);
      this.checkBoxVaneTest.TabIndex = 5;
      this.checkBoxVaneTest.Text = "Siipikairaus";
      this.checkBoxVaneTest.UseVisualStyleBackColor = true;
      // 
      // checkBoxDynamicProbing
      // 
      this.checkBoxDynamicProbing.AutoSize = true;
      this.checkBoxDynamicProbing.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "SoundingsType.DynamicProbing", true));
      this.checkBoxDynamicProbing.Location = new System.Drawing.Point(17, 75);
      this.checkBoxDynamicProbing.Name = "checkBoxDynamicProbing";
      this.checkBoxDynamicProbing.Size = new System.Drawing.Size(83, 17);
      this.checkBoxDynamicProbing.TabIndex = 4;
      this.checkBoxDynamicProbing.Text = "Heijarikairus";
      this.checkBoxDynamicProbing.UseVisualStyleBackColor = true;
      // 
      // checkBoxWeightSounding
      // 
      this.checkBoxWeightSounding.AutoSize = true;
      this.checkBoxWeightSounding.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "SoundingsType.WeightSounding", true));
      this.checkBoxWeightSounding.Location = new System.Drawing.Point(16, 52);
      this.checkBoxWeightSounding.Name = "checkBoxWeightSounding";
      this.checkBoxWeightSounding.Size = new System.Drawing.Size(87, 17);
      this.checkBoxWeightSounding.TabIndex = 3;
      this.checkBoxWeightSounding.Text = "Painokairaus";
      this.checkBoxWeightSounding.UseVisualStyleBackColor = true;
      // 
      // checkBoxExploratoryDrilling
      // 
      this.checkBoxExploratoryDrilling.AutoSize = true;
      this.checkBoxExploratoryDrilling.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "SoundingsType.ExploratoryDrilling", true));
      this.checkBoxExploratoryDrilling.Location = new System.Drawing.Point(16, 29);
      this.checkBoxExploratoryDrilling.Name = "checkBoxExploratoryDrilling";
      this.checkBoxExploratoryDrilling.Size = new System.Drawing.Size(81, 17);
      this.checkBoxExploratoryDrilling.TabIndex = 2;
      this.checkBoxExploratoryDrilling.Text = "Tärykairaus";
      this.checkBoxExploratoryDrilling.UseVisualStyleBackColor = true;
      // 
      // tabPageMapSettings
      // 
      this.tabPageMapSettings.Controls.Add(this.checkBoxMapWorkAbove);
      this.tabPageMapSettings.Controls.Add(this.checkBoxMapEstimatedSoilType);
      this.tabPageMapSettings.Controls.Add(this.checkBoxMapTrialPitKK);
      this.tabPageMapSettings.Controls.Add(this.groupBoxMapGeneralData);
      this.tabPageMapSettings.Controls.Add(this.groupBoxMapProjOrWork);
      this.tabPageMapSettings.Controls.Add(this.groupBoxMapElevationLevels);
      this.tabPageMapSettings.Location = new System.Drawing.Point(4, 22);
      this.tabPageMapSettings.Name = "tabPageMapSettings";
      this.tabPageMapSettings.Padding = new System.Windows.Forms.Padding(3);
      this.tabPageMapSettings.Size = new System.Drawing.Size(575, 253);
      this.tabPageMapSettings.TabIndex = 1;
      this.tabPageMapSettings.Text = "Kartta";
      this.tabPageMapSettings.UseVisualStyleBackColor = true;
      // 
      // checkBoxMapWorkAbove
      // 
      this.checkBoxMapWorkAbove.AutoSize = true;
      this.checkBoxMapWorkAbove.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "Map.WorkAbove", true));
      this.checkBoxMapWorkAbove.Location = new System.Drawing.Point(164, 108);
      this.checkBoxMapWorkAbove.Name = "checkBoxMapWorkAbove";
      this.checkBoxMapWorkAbove.Size = new System.Drawing.Size(100, 30);
      this.checkBoxMapWorkAbove.TabIndex = 2;
      this.checkBoxMapWorkAbove.Text = "Työnumero\r\nvaakasuuntaan";
      this.checkBoxMapWorkAbove.UseVisualStyleBackColor = true;
      // 
      // checkBoxMapEstimatedSoilType
      // 
      this.checkBoxMapEstimatedSoilType.AutoSize = true;
      this.checkBoxMapEstimatedSoilType.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "Map.EstimatedSoilType", true));
      this.checkBoxMapEstimatedSoilType.Location = new System.Drawing.Point(305, 115);
      this.checkBoxMapEstimatedSoilType.Name = "checkBoxMapEstimatedSoilType";
      this.checkBoxMapEstimatedSoilType.Size = new System.Drawing.Size(148, 17);
      this.checkBoxMapEstimatedSoilType.TabIndex = 4;
      this.checkBoxMapEstimatedSoilType.Text = "Arvioidut maalajimerkinnät";
      this.checkBoxMapEstimatedSoilType.UseVisualStyleBackColor = true;
      // 
      // checkBoxMapTrialPitKK
      // 
      this.checkBoxMapTrialPitKK.AutoSize = true;
      this.checkBoxMapTrialPitKK.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "Map.TrialPitKK", true));
      this.checkBoxMapTrialPitKK.Location = new System.Drawing.Point(15, 163);
      this.checkBoxMapTrialPitKK.Name = "checkBoxMapTrialPitKK";
      this.checkBoxMapTrialPitKK.Size = new System.Drawing.Size(305, 17);
      this.checkBoxMapTrialPitKK.TabIndex = 5;
      this.checkBoxMapTrialPitKK.Text = "Koekuoppa häiriintyneenä näytteenä, jos ottotapa ei ole KK";
      this.checkBoxMapTrialPitKK.UseVisualStyleBackColor = true;
      // 
      // groupBoxMapGeneralData
      // 
      this.groupBoxMapGeneralData.Controls.Add(this.checkBoxMapYearText);
      this.groupBoxMapGeneralData.Controls.Add(this.checkBoxMapSamples);
      this.groupBoxMapGeneralData.Controls.Add(this.checkBoxMapTermination);
      this.groupBoxMapGeneralData.Controls.Add(this.checkBoxMapPointId);
      this.groupBoxMapGeneralData.Controls.Add(this.checkBoxMapCoordinates);
      this.groupBoxMapGeneralData.Location = new System.Drawing.Point(15, 14);
      this.groupBoxMapGeneralData.Name = "groupBoxMapGeneralData";
      this.groupBoxMapGeneralData.Size = new System.Drawing.Size(124, 134);
      this.groupBoxMapGeneralData.TabIndex = 0;
      this.groupBoxMapGeneralData.TabStop = false;
      this.groupBoxMapGeneralData.Text = "Yleistiedot";
      // 
      // checkBoxMapYearText
      // 
      this.checkBoxMapYearText.AutoSize = true;
      this.checkBoxMapYearText.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "Map.YearText", true));
      this.checkBoxMapYearText.Location = new System.Drawing.Point(10, 86);
      this.checkBoxMapYearText.Name = "checkBoxMapYearText";
      this.checkBoxMapYearText.Size = new System.Drawing.Size(94, 17);
      this.checkBoxMapYearText.TabIndex = 4;
      this.checkBoxMapYearText.Text = "Tutkimusvuosi";
      this.checkBoxMapYearText.UseVisualStyleBackColor = true;
      // 
      // checkBoxMapSamples
      // 
      this.checkBoxMapSamples.AutoSize = true;
      this.checkBoxMapSamples.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "Map.Samples", true));
      this.checkBoxMapSamples.Location = new System.Drawing.Point(10, 108);
      this.checkBoxMapSamples.Name = "checkBoxMapSamples";
      this.checkBoxMapSamples.Size = new System.Drawing.Size(100, 17);
      this.checkBoxMapSamples.TabIndex = 3;
      this.checkBoxMapSamples.Text = "Myös näytteisiin";
      this.checkBoxMapSamples.UseVisualStyleBackColor = true;
      // 
      // checkBoxMapTermination
      // 
      this.checkBoxMapTermination.AutoSize = true;
      this.checkBoxMapTermination.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "Map.Termination", true));
      this.checkBoxMapTermination.Location = new System.Drawing.Point(10, 64);
      this.checkBoxMapTermination.Name = "checkBoxMapTermination";
      this.checkBoxMapTermination.Size = new System.Drawing.Size(92, 17);
      this.checkBoxMapTermination.TabIndex = 2;
      this.checkBoxMapTermination.Text = "Päättymistapa";
      this.checkBoxMapTermination.UseVisualStyleBackColor = true;
      // 
      // checkBoxMapPointId
      // 
      this.checkBoxMapPointId.AutoSize = true;
      this.checkBoxMapPointId.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "Map.PointId", true));
      this.checkBoxMapPointId.Location = new System.Drawing.Point(10, 42);
      this.checkBoxMapPointId.Name = "checkBoxMapPointId";
      this.checkBoxMapPointId.Size = new System.Drawing.Size(81, 17);
      this.checkBoxMapPointId.TabIndex = 1;
      this.checkBoxMapPointId.Text = "Pistetunnus";
      this.checkBoxMapPointId.UseVisualStyleBackColor = true;
      // 
      // checkBoxMapCoordinates
      // 
      this.checkBoxMapCoordinates.AutoSize = true;
      this.checkBoxMapCoordinates.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "Map.Coordinates", true));
      this.checkBoxMapCoordinates.Location = new System.Drawing.Point(10, 20);
      this.checkBoxMapCoordinates.Name = "checkBoxMapCoordinates";
      this.checkBoxMapCoordinates.Size = new System.Drawing.Size(82, 17);
      this.checkBoxMapCoordinates.TabIndex = 0;
      this.checkBoxMapCoordinates.Text = "Koordinaatit";
      this.checkBoxMapCoordinates.UseVisualStyleBackColor = true;
      // 
      // groupBoxMapProjOrWork
      // 
      this.groupBoxMapProjOrWork.Controls.Add(this.radioButtonMapWorkNumberId);
      this.groupBoxMapProjOrWork.Controls.Add(this.radioButtonMapNoProjOrWork);
      this.groupBoxMapProjOrWork.Controls.Add(this.radioButtonMapProject);
      this.groupBoxMapProjOrWork.Location = new System.Drawing.Point(164, 14);
      this.groupBoxMapProjOrWork.Name = "groupBoxMapProjOrWork";
      this.groupBoxMapProjOrWork.Size = new System.Drawing.Size(121, 88);
      this.groupBoxMapProjOrWork.TabIndex = 1;
      this.groupBoxMapProjOrWork.TabStop = false;
      this.groupBoxMapProjOrWork.Text = "Projekti/Työnumero";
      // 
      // radioButtonMapWorkNumberId
      // 
      this.radioButtonMapWorkNumberId.AutoSize = true;
      this.radioButtonMapWorkNumberId.Location = new System.Drawing.Point(6, 65);
      this.radioButtonMapWorkNumberId.Name = "radioButtonMapWorkNumberId";
      this.radioButtonMapWorkNumberId.Size = new System.Drawing.Size(78, 17);
      this.radioButtonMapWorkNumberId.TabIndex = 2;
      this.radioButtonMapWorkNumberId.TabStop = true;
      this.radioButtonMapWorkNumberId.Tag = "2";
      this.radioButtonMapWorkNumberId.Text = "Työnumero";
      this.radioButtonMapWorkNumberId.UseVisualStyleBackColor = true;
      // 
      // radioButtonMapNoProjOrWork
      // 
      this.radioButtonMapNoProjOrWork.AutoSize = true;
      this.radioButtonMapNoProjOrWork.Location = new System.Drawing.Point(6, 19);
      this.radioButtonMapNoProjOrWork.Name = "radioButtonMapNoProjOrWork";
      this.radioButtonMapNoProjOrWork.Size = new System.Drawing.Size(77, 17);
      this.radioButtonMapNoProjOrWork.TabIndex = 0;
      this.radioButtonMapNoProjOrWork.TabStop = true;
      this.radioButtonMapNoProjOrWork.Tag = "0";
      this.radioButtonMapNoProjOrWork.Text = "Ei tulosteta";
      this.radioButtonMapNoProjOrWork.UseVisualStyleBackColor = true;
      // 
      // radioButtonMapProject
      // 
      this.radioButtonMapProject.AutoSize = true;
      this.radioButtonMapProject.Location = new System.Drawing.Point(6, 43);
      this.radioButtonMapProject.Name = "radioButtonMapProject";
      this.radioButtonMapProject.Size = new System.Drawing.Size(60, 17);
      this.radioButtonMapProject.TabIndex = 1;
      this.radioButtonMapProject.TabStop = true;
      this.radioButtonMapProject.Tag = "1";
      this.radioButtonMapProject.Text = "Projekti";
      this.radioButtonMapProject.UseVisualStyleBackColor = true;
      // 
      // groupBoxMapElevationLevels
      // 
      this.groupBoxMapElevationLevels.Controls.Add(this.checkBoxMapTerminatioLevel);
      this.groupBoxMapElevationLevels.Controls.Add(this.checkBoxMapGroundLevel);
      this.groupBoxMapElevationLevels.Location = new System.Drawing.Point(305, 14);
      this.groupBoxMapElevationLevels.Name = "groupBoxMapElevationLevels";
      this.groupBoxMapElevationLevels.Size = new System.Drawing.Size(127, 88);
      this.groupBoxMapElevationLevels.TabIndex = 3;
      this.groupBoxMapElevationLevels.TabStop = false;
      this.groupBoxMapElevationLevels.Text = "Korkeustasot";
      // 
      // checkBoxMapTerminatioLevel
      // 
      this.checkBoxMapTerminatioLevel.AutoSize = true;
      this.checkBoxMapTerminatioLevel.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "Map.TerminationLevel", true));
      this.checkBoxMapTerminatioLevel.Location = new System.Drawing.Point(8, 43);
      this.checkBoxMapTerminatioLevel.Name = "checkBoxMapTerminatioLevel";
      this.checkBoxMapTerminatioLevel.Size = new System.Drawing.Size(94, 17);
      this.checkBoxMapTerminatioLevel.TabIndex = 1;
      this.checkBoxMapTerminatioLevel.Text = "Päättymistasot";
      this.checkBoxMapTerminatioLevel.UseVisualStyleBackColor = true;
      // 
      // checkBoxMapGroundLevel
      // 
      this.checkBoxMapGroundLevel.AutoSize = true;
      this.checkBoxMapGroundLevel.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "Map.GroundLevel", true));
      this.checkBoxMapGroundLevel.Location = new System.Drawing.Point(8, 20);
      this.checkBoxMapGroundLevel.Name = "checkBoxMapGroundLevel";
      this.checkBoxMapGroundLevel.Size = new System.Drawing.Size(76, 17);
      this.checkBoxMapGroundLevel.TabIndex = 0;
      this.checkBoxMapGroundLevel.Text = "Maanpinta";
      this.checkBoxMapGroundLevel.UseVisualStyleBackColor = true;
      // 
      // tabPageDiagramOptions
      // 
      this.tabPageDiagramOptions.Controls.Add(this.groupBoxDrawPipe);
      this.tabPageDiagramOptions.Controls.Add(this.checkBoxDiaRemarkText);
      this.tabPageDiagramOptions.Controls.Add(this.groupBoxDiaGroundWater);
      this.tabPageDiagramOptions.Controls.Add(this.groupBoxDiaSoilNotations);
      this.tabPageDiagramOptions.Controls.Add(this.groupBoxDiaElevations);
      this.tabPageDiagramOptions.Controls.Add(this.groupBoxDiaScales);
      this.tabPageDiagramOptions.Controls.Add(this.groupBoxDiaGeneralDataIds);
      this.tabPageDiagramOptions.Controls.Add(this.groupBoxDiaGeneralData);
      this.tabPageDiagramOptions.Location = new System.Drawing.Point(4, 22);
      this.tabPageDiagramOptions.Name = "tabPageDiagramOptions";
      this.tabPageDiagramOptions.Size = new System.Drawing.Size(575, 253);
      this.tabPageDiagramOptions.TabIndex = 9;
      this.tabPageDiagramOptions.Text = "Diagrammit";
      this.tabPageDiagramOptions.UseVisualStyleBackColor = true;
      // 
      // groupBoxDrawPipe
      // 
      this.groupBoxDrawPipe.Controls.Add(this.radioButtonDrawPipeAsLine);
      this.groupBoxDrawPipe.Controls.Add(this.radioButtonDrawPipeAsPipe);
      this.groupBoxDrawPipe.Controls.Add(this.radioButtonDrawPipeAuto);
      this.groupBoxDrawPipe.Location = new System.Drawing.Point(420, 112);
      this.groupBoxDrawPipe.Name = "groupBoxDrawPipe";
      this.groupBoxDrawPipe.Size = new System.Drawing.Size(138, 94);
      this.groupBoxDrawPipe.TabIndex = 7;
      this.groupBoxDrawPipe.TabStop = false;
      this.groupBoxDrawPipe.Text = "Putken esitystapa";
      // 
      // radioButtonDrawPipeAsLine
      // 
      this.radioButtonDrawPipeAsLine.AutoSize = true;
      this.radioButtonDrawPipeAsLine.Location = new System.Drawing.Point(6, 69);
      this.radioButtonDrawPipeAsLine.Name = "radioButtonDrawPipeAsLine";
      this.radioButtonDrawPipeAsLine.Size = new System.Drawing.Size(93, 17);
      this.radioButtonDrawPipeAsLine.TabIndex = 2;
      this.radioButtonDrawPipeAsLine.TabStop = true;
      this.radioButtonDrawPipeAsLine.Text = "Kaikki viivoina";
      this.radioButtonDrawPipeAsLine.UseVisualStyleBackColor = true;
      // 
      // radioButtonDrawPipeAsPipe
      // 
      this.radioButtonDrawPipeAsPipe.AutoSize = true;
      this.radioButtonDrawPipeAsPipe.Location = new System.Drawing.Point(6, 46);
      this.radioButtonDrawPipeAsPipe.Name = "radioButtonDrawPipeAsPipe";
      this.radioButtonDrawPipeAsPipe.Size = new System.Drawing.Size(92, 17);
      this.radioButtonDrawPipeAsPipe.TabIndex = 1;
      this.radioButtonDrawPipeAsPipe.TabStop = true;
      this.radioButtonDrawPipeAsPipe.Text = "Kaikki putkina";
      this.radioButtonDrawPipeAsPipe.UseVisualStyleBackColor = true;
      // 
      // radioButtonDrawPipeAuto
      // 
      this.radioButtonDrawPipeAuto.AutoSize = true;
      this.radioButtonDrawPipeAuto.Location = new System.Drawing.Point(6, 23);
      this.radioButtonDrawPipeAuto.Name = "radioButtonDrawPipeAuto";
      this.radioButtonDrawPipeAuto.Size = new System.Drawing.Size(108, 17);
      this.radioButtonDrawPipeAuto.TabIndex = 0;
      this.radioButtonDrawPipeAuto.TabStop = true;
      this.radioButtonDrawPipeAuto.Text = "mk > 500 viivoina";
      this.radioButtonDrawPipeAuto.UseVisualStyleBackColor = true;
      // 
      // checkBoxDiaRemarkText
      // 
      this.checkBoxDiaRemarkText.AutoSize = true;
      this.checkBoxDiaRemarkText.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "Diagram.RemarkText", true));
      this.checkBoxDiaRemarkText.Location = new System.Drawing.Point(420, 220);
      this.checkBoxDiaRemarkText.Name = "checkBoxDiaRemarkText";
      this.checkBoxDiaRemarkText.Size = new System.Drawing.Size(108, 17);
      this.checkBoxDiaRemarkText.TabIndex = 0;
      this.checkBoxDiaRemarkText.Text = "Huomautustekstit";
      this.checkBoxDiaRemarkText.UseVisualStyleBackColor = true;
      // 
      // groupBoxDiaGroundWater
      // 
      this.groupBoxDiaGroundWater.Controls.Add(this.checkBoxDiaGWDate);
      this.groupBoxDiaGroundWater.Controls.Add(this.checkBoxDiaGWValue);
      this.groupBoxDiaGroundWater.Controls.Add(this.checkBoxDiaGWLine);
      this.groupBoxDiaGroundWater.Location = new System.Drawing.Point(420, 14);
      this.groupBoxDiaGroundWater.Name = "groupBoxDiaGroundWater";
      this.groupBoxDiaGroundWater.Size = new System.Drawing.Size(138, 89);
      this.groupBoxDiaGroundWater.TabIndex = 5;
      this.groupBoxDiaGroundWater.TabStop = false;
      this.groupBoxDiaGroundWater.Text = "Pohjavesihavainto";
      // 
      // checkBoxDiaGWDate
      // 
      this.checkBoxDiaGWDate.AutoSize = true;
      this.checkBoxDiaGWDate.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "Diagram.GWDate", true));
      this.checkBoxDiaGWDate.Location = new System.Drawing.Point(6, 65);
      this.checkBoxDiaGWDate.Name = "checkBoxDiaGWDate";
      this.checkBoxDiaGWDate.Size = new System.Drawing.Size(82, 17);
      this.checkBoxDiaGWDate.TabIndex = 2;
      this.checkBoxDiaGWDate.Text = "Päivämäärä";
      this.checkBoxDiaGWDate.UseVisualStyleBackColor = true;
      // 
      // checkBoxDiaGWValue
      // 
      this.checkBoxDiaGWValue.AutoSize = true;
      this.checkBoxDiaGWValue.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "Diagram.GWValue", true));
      this.checkBoxDiaGWValue.Location = new System.Drawing.Point(6, 43);
      this.checkBoxDiaGWValue.Name = "checkBoxDiaGWValue";
      this.checkBoxDiaGWValue.Size = new System.Drawing.Size(64, 17);
      this.checkBoxDiaGWValue.TabIndex = 1;
      this.checkBoxDiaGWValue.Text = "Lukema";
      this.checkBoxDiaGWValue.UseVisualStyleBackColor = true;
      // 
      // checkBoxDiaGWLine
      // 
      this.checkBoxDiaGWLine.AutoSize = true;
      this.checkBoxDiaGWLine.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "Diagram.GWLine", true));
      this.checkBoxDiaGWLine.Location = new System.Drawing.Point(6, 19);
      this.checkBoxDiaGWLine.Name = "checkBoxDiaGWLine";
      this.checkBoxDiaGWLine.Size = new System.Drawing.Size(49, 17);
      this.checkBoxDiaGWLine.TabIndex = 0;
      this.checkBoxDiaGWLine.Text = "Viiva";
      this.checkBoxDiaGWLine.UseVisualStyleBackColor = true;
      // 
      // groupBoxDiaSoilNotations
      // 
      this.groupBoxDiaSoilNotations.Controls.Add(this.checkBoxDiaExploratoryText);
      this.groupBoxDiaSoilNotations.Controls.Add(this.checkBoxDiaSoilTypeBorders);
      this.groupBoxDiaSoilNotations.Controls.Add(this.checkBoxDiaInterpretedSoilTypes);
      this.groupBoxDiaSoilNotations.Controls.Add(this.checkBoxDiaEstimatedSoilTypes);
      this.groupBoxDiaSoilNotations.Location = new System.Drawing.Point(223, 155);
      this.groupBoxDiaSoilNotations.Name = "groupBoxDiaSoilNotations";
      this.groupBoxDiaSoilNotations.Size = new System.Drawing.Size(179, 88);
      this.groupBoxDiaSoilNotations.TabIndex = 4;
      this.groupBoxDiaSoilNotations.TabStop = false;
      this.groupBoxDiaSoilNotations.Text = "Maalajimerkinnät";
      // 
      // checkBoxDiaExploratoryText
      // 
      this.checkBoxDiaExploratoryText.AutoSize = true;
      this.checkBoxDiaExploratoryText.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "Diagram.ExploratoryText", true));
      this.checkBoxDiaExploratoryText.Location = new System.Drawing.Point(6, 65);
      this.checkBoxDiaExploratoryText.Name = "checkBoxDiaExploratoryText";
      this.checkBoxDiaExploratoryText.Size = new System.Drawing.Size(168, 17);
      this.checkBoxDiaExploratoryText.TabIndex = 3;
      this.checkBoxDiaExploratoryText.Text = "Tärykairaukseen maalajitekstit";
      this.checkBoxDiaExploratoryText.UseVisualStyleBackColor = true;
      // 
      // checkBoxDiaSoilTypeBorders
      // 
      this.checkBoxDiaSoilTypeBorders.AutoSize = true;
      this.checkBoxDiaSoilTypeBorders.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "Diagram.SoilTypeBorder", true));
      this.checkBoxDiaSoilTypeBorders.Location = new System.Drawing.Point(6, 42);
      this.checkBoxDiaSoilTypeBorders.Name = "checkBoxDiaSoilTypeBorders";
      this.checkBoxDiaSoilTypeBorders.Size = new System.Drawing.Size(162, 17);
      this.checkBoxDiaSoilTypeBorders.TabIndex = 2;
      this.checkBoxDiaSoilTypeBorders.Text = "Kairausputkiin maalajien rajat";
      this.checkBoxDiaSoilTypeBorders.UseVisualStyleBackColor = true;
      // 
      // checkBoxDiaInterpretedSoilTypes
      // 
      this.checkBoxDiaInterpretedSoilTypes.AutoSize = true;
      this.checkBoxDiaInterpretedSoilTypes.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "Diagram.InterpretatedSoilTypes", true));
      this.checkBoxDiaInterpretedSoilTypes.Location = new System.Drawing.Point(6, 19);
      this.checkBoxDiaInterpretedSoilTypes.Name = "checkBoxDiaInterpretedSoilTypes";
      this.checkBoxDiaInterpretedSoilTypes.Size = new System.Drawing.Size(61, 17);
      this.checkBoxDiaInterpretedSoilTypes.TabIndex = 0;
      this.checkBoxDiaInterpretedSoilTypes.Text = "Tulkitut";
      this.checkBoxDiaInterpretedSoilTypes.UseVisualStyleBackColor = true;
      // 
      // checkBoxDiaEstimatedSoilTypes
      // 
      this.checkBoxDiaEstimatedSoilTypes.AutoSize = true;
      this.checkBoxDiaEstimatedSoilTypes.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "Diagram.EstimatedSoilTypes", true));
      this.checkBoxDiaEstimatedSoilTypes.Location = new System.Drawing.Point(100, 19);
      this.checkBoxDiaEstimatedSoilTypes.Name = "checkBoxDiaEstimatedSoilTypes";
      this.checkBoxDiaEstimatedSoilTypes.Size = new System.Drawing.Size(67, 17);
      this.checkBoxDiaEstimatedSoilTypes.TabIndex = 1;
      this.checkBoxDiaEstimatedSoilTypes.Text = "Arvioidut";
      this.checkBoxDiaEstimatedSoilTypes.UseVisualStyleBackColor = true;
      // 
      // groupBoxDiaElevations
      // 
      this.groupBoxDiaElevations.Controls.Add(this.checkBoxDiaTerminationLevel);
      this.groupBoxDiaElevations.Controls.Add(this.checkBoxDiaGroundLevel);
      this.groupBoxDiaElevations.Location = new System.Drawing.Point(223, 89);
      this.groupBoxDiaElevations.Name = "groupBoxDiaElevations";
      this.groupBoxDiaElevations.Size = new System.Drawing.Size(179, 60);
      this.groupBoxDiaElevations.TabIndex = 3;
      this.groupBoxDiaElevations.TabStop = false;
      this.groupBoxDiaElevations.Text = "Korkeustasot";
      // 
      // checkBoxDiaTerminationLevel
      // 
      this.checkBoxDiaTerminationLevel.AutoSize = true;
      this.checkBoxDiaTerminationLevel.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "Diagram.TerminationLevel", true));
      this.checkBoxDiaTerminationLevel.Location = new System.Drawing.Point(6, 37);
      this.checkBoxDiaTerminationLevel.Name = "checkBoxDiaTerminationLevel";
      this.checkBoxDiaTerminationLevel.Size = new System.Drawing.Size(169, 17);
      this.checkBoxDiaTerminationLevel.TabIndex = 1;
      this.checkBoxDiaTerminationLevel.Text = "Päättymissyvyys ja kallionpinta";
      this.checkBoxDiaTerminationLevel.UseVisualStyleBackColor = true;
      // 
      // checkBoxDiaGroundLevel
      // 
      this.checkBoxDiaGroundLevel.AutoSize = true;
      this.checkBoxDiaGroundLevel.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "Diagram.GroudLevel", true));
      this.checkBoxDiaGroundLevel.Location = new System.Drawing.Point(6, 15);
      this.checkBoxDiaGroundLevel.Name = "checkBoxDiaGroundLevel";
      this.checkBoxDiaGroundLevel.Size = new System.Drawing.Size(76, 17);
      this.checkBoxDiaGroundLevel.TabIndex = 0;
      this.checkBoxDiaGroundLevel.Text = "Maanpinta";
      this.checkBoxDiaGroundLevel.UseVisualStyleBackColor = true;
      // 
      // groupBoxDiaScales
      // 
      this.groupBoxDiaScales.Controls.Add(this.checkBoxDiaSoundingsScales);
      this.groupBoxDiaScales.Controls.Add(this.checkBoxDiaLaboratoryScales);
      this.groupBoxDiaScales.Controls.Add(this.checkBoxDiaScaleOverNotation);
      this.groupBoxDiaScales.Location = new System.Drawing.Point(223, 14);
      this.groupBoxDiaScales.Name = "groupBoxDiaScales";
      this.groupBoxDiaScales.Size = new System.Drawing.Size(179, 69);
      this.groupBoxDiaScales.TabIndex = 2;
      this.groupBoxDiaScales.TabStop = false;
      this.groupBoxDiaScales.Text = "Skaala-asteikot";
      // 
      // checkBoxDiaSoundingsScales
      // 
      this.checkBoxDiaSoundingsScales.AutoSize = true;
      this.checkBoxDiaSoundingsScales.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "Diagram.SoundingsScales", true));
      this.checkBoxDiaSoundingsScales.Location = new System.Drawing.Point(100, 19);
      this.checkBoxDiaSoundingsScales.Name = "checkBoxDiaSoundingsScales";
      this.checkBoxDiaSoundingsScales.Size = new System.Drawing.Size(61, 17);
      this.checkBoxDiaSoundingsScales.TabIndex = 1;
      this.checkBoxDiaSoundingsScales.Text = "Kairaus";
      this.checkBoxDiaSoundingsScales.UseVisualStyleBackColor = true;
      // 
      // checkBoxDiaLaboratoryScales
      // 
      this.checkBoxDiaLaboratoryScales.AutoSize = true;
      this.checkBoxDiaLaboratoryScales.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "Diagram.LaboratoryScales", true));
      this.checkBoxDiaLaboratoryScales.Location = new System.Drawing.Point(6, 19);
      this.checkBoxDiaLaboratoryScales.Name = "checkBoxDiaLaboratoryScales";
      this.checkBoxDiaLaboratoryScales.Size = new System.Drawing.Size(79, 17);
      this.checkBoxDiaLaboratoryScales.TabIndex = 0;
      this.checkBoxDiaLaboratoryScales.Text = "Laboratorio";
      this.checkBoxDiaLaboratoryScales.UseVisualStyleBackColor = true;
      // 
      // checkBoxDiaScaleOverNotation
      // 
      this.checkBoxDiaScaleOverNotation.AutoSize = true;
      this.checkBoxDiaScaleOverNotation.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "Diagram.ScaleOverNotation", true));
      this.checkBoxDiaScaleOverNotation.Location = new System.Drawing.Point(6, 43);
      this.checkBoxDiaScaleOverNotation.Name = "checkBoxDiaScaleOverNotation";
      this.checkBoxDiaScaleOverNotation.Size = new System.Drawing.Size(155, 17);
      this.checkBoxDiaScaleOverNotation.TabIndex = 2;
      this.checkBoxDiaScaleOverNotation.Text = "Ylitysmerkinnät asteikkoihin";
      this.checkBoxDiaScaleOverNotation.UseVisualStyleBackColor = true;
      // 
      // groupBoxDiaGeneralDataIds
      // 
      this.groupBoxDiaGeneralDataIds.Controls.Add(this.radioButtonDiaNoProjOrWork);
      this.groupBoxDiaGeneralDataIds.Controls.Add(this.checkBoxDiaGeneralDataInSamples);
      this.groupBoxDiaGeneralDataIds.Controls.Add(this.radioButtonDiaWorkNumberId);
      this.groupBoxDiaGeneralDataIds.Controls.Add(this.radioButtonDiaProjectId);
      this.groupBoxDiaGeneralDataIds.Location = new System.Drawing.Point(13, 155);
      this.groupBoxDiaGeneralDataIds.Name = "groupBoxDiaGeneralDataIds";
      this.groupBoxDiaGeneralDataIds.Size = new System.Drawing.Size(197, 88);
      this.groupBoxDiaGeneralDataIds.TabIndex = 1;
      this.groupBoxDiaGeneralDataIds.TabStop = false;
      this.groupBoxDiaGeneralDataIds.Text = "Yleistietojen tunnukset";
      // 
      // checkBoxDiaGeneralDataInSamples
      // 
      this.checkBoxDiaGeneralDataInSamples.AutoSize = true;
      this.checkBoxDiaGeneralDataInSamples.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "Diagram.GeneralDataInSamples", true));
      this.checkBoxDiaGeneralDataInSamples.Location = new System.Drawing.Point(114, 26);
      this.checkBoxDiaGeneralDataInSamples.Name = "checkBoxDiaGeneralDataInSamples";
      this.checkBoxDiaGeneralDataInSamples.Size = new System.Drawing.Size(77, 43);
      this.checkBoxDiaGeneralDataInSamples.TabIndex = 2;
      this.checkBoxDiaGeneralDataInSamples.Text = "Yleistiedot \r\nmyös \r\nnäytteisiin";
      this.checkBoxDiaGeneralDataInSamples.UseVisualStyleBackColor = true;
      // 
      // radioButtonDiaWorkNumberId
      // 
      this.radioButtonDiaWorkNumberId.AutoSize = true;
      this.radioButtonDiaWorkNumberId.Location = new System.Drawing.Point(6, 42);
      this.radioButtonDiaWorkNumberId.Name = "radioButtonDiaWorkNumberId";
      this.radioButtonDiaWorkNumberId.Size = new System.Drawing.Size(78, 17);
      this.radioButtonDiaWorkNumberId.TabIndex = 1;
      this.radioButtonDiaWorkNumberId.TabStop = true;
      this.radioButtonDiaWorkNumberId.Text = "Työnumero";
      this.radioButtonDiaWorkNumberId.UseVisualStyleBackColor = true;
      // 
      // radioButtonDiaProjectId
      // 
      this.radioButtonDiaProjectId.AutoSize = true;
      this.radioButtonDiaProjectId.Location = new System.Drawing.Point(6, 18);
      this.radioButtonDiaProjectId.Name = "radioButtonDiaProjectId";
      this.radioButtonDiaProjectId.Size = new System.Drawing.Size(92, 17);
      this.radioButtonDiaProjectId.TabIndex = 0;
      this.radioButtonDiaProjectId.TabStop = true;
      this.radioButtonDiaProjectId.Text = "Projektitunnus";
      this.radioButtonDiaProjectId.UseVisualStyleBackColor = true;
      // 
      // groupBoxDiaGeneralData
      // 
      this.groupBoxDiaGeneralData.Controls.Add(this.checkBoxDiaYearText);
      this.groupBoxDiaGeneralData.Controls.Add(this.checkBoxDiaLeftRightText);
      this.groupBoxDiaGeneralData.Controls.Add(this.checkBoxDiaDistanceText);
      this.groupBoxDiaGeneralData.Controls.Add(this.checkBoxDiaIdentifications);
      this.groupBoxDiaGeneralData.Controls.Add(this.checkBoxDiaCoordinates);
      this.groupBoxDiaGeneralData.Location = new System.Drawing.Point(13, 14);
      this.groupBoxDiaGeneralData.Name = "groupBoxDiaGeneralData";
      this.groupBoxDiaGeneralData.Size = new System.Drawing.Size(197, 135);
      this.groupBoxDiaGeneralData.TabIndex = 0;
      this.groupBoxDiaGeneralData.TabStop = false;
      this.groupBoxDiaGeneralData.Text = "Yleistiedot";
      // 
      // checkBoxDiaYearText
      // 
      this.checkBoxDiaYearText.AutoSize = true;
      this.checkBoxDiaYearText.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "Diagram.YearText", true));
      this.checkBoxDiaYearText.Location = new System.Drawing.Point(6, 65);
      this.checkBoxDiaYearText.Name = "checkBoxDiaYearText";
      this.checkBoxDiaYearText.Size = new System.Drawing.Size(94, 17);
      this.checkBoxDiaYearText.TabIndex = 4;
      this.checkBoxDiaYearText.Text = "Tutkimusvuosi";
      this.checkBoxDiaYearText.UseVisualStyleBackColor = true;
      // 
      // checkBoxDiaLeftRightText
      // 
      this.checkBoxDiaLeftRightText.AutoSize = true;
      this.checkBoxDiaLeftRightText.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "Diagram.LeftRightText", true));
      this.checkBoxDiaLeftRightText.Location = new System.Drawing.Point(6, 111);
      this.checkBoxDiaLeftRightText.Name = "checkBoxDiaLeftRightText";
      this.checkBoxDiaLeftRightText.Size = new System.Drawing.Size(165, 17);
      this.checkBoxDiaLeftRightText.TabIndex = 3;
      this.checkBoxDiaLeftRightText.Text = "Vasen/Oikea (pituusleikkaus)";
      this.checkBoxDiaLeftRightText.UseVisualStyleBackColor = true;
      // 
      // checkBoxDiaDistanceText
      // 
      this.checkBoxDiaDistanceText.AutoSize = true;
      this.checkBoxDiaDistanceText.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "Diagram.DistanceText", true));
      this.checkBoxDiaDistanceText.Location = new System.Drawing.Point(6, 88);
      this.checkBoxDiaDistanceText.Name = "checkBoxDiaDistanceText";
      this.checkBoxDiaDistanceText.Size = new System.Drawing.Size(165, 17);
      this.checkBoxDiaDistanceText.TabIndex = 2;
      this.checkBoxDiaDistanceText.Text = "Etäisyysteksti (poikkileikkaus)";
      this.checkBoxDiaDistanceText.UseVisualStyleBackColor = true;
      // 
      // checkBoxDiaIdentifications
      // 
      this.checkBoxDiaIdentifications.AutoSize = true;
      this.checkBoxDiaIdentifications.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "Diagram.Identifications", true));
      this.checkBoxDiaIdentifications.Location = new System.Drawing.Point(6, 42);
      this.checkBoxDiaIdentifications.Name = "checkBoxDiaIdentifications";
      this.checkBoxDiaIdentifications.Size = new System.Drawing.Size(77, 17);
      this.checkBoxDiaIdentifications.TabIndex = 1;
      this.checkBoxDiaIdentifications.Text = "Tunnukset";
      this.checkBoxDiaIdentifications.UseVisualStyleBackColor = true;
      this.checkBoxDiaIdentifications.CheckedChanged += new System.EventHandler(this.checkBoxDiaIdentifications_CheckedChanged);
      // 
      // checkBoxDiaCoordinates
      // 
      this.checkBoxDiaCoordinates.AutoSize = true;
      this.checkBoxDiaCoordinates.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "Diagram.Coordinates", true));
      this.checkBoxDiaCoordinates.Location = new System.Drawing.Point(6, 19);
      this.checkBoxDiaCoordinates.Name = "checkBoxDiaCoordinates";
      this.checkBoxDiaCoordinates.Size = new System.Drawing.Size(82, 17);
      this.checkBoxDiaCoordinates.TabIndex = 0;
      this.checkBoxDiaCoordinates.Text = "Koordinaatit";
      this.checkBoxDiaCoordinates.UseVisualStyleBackColor = true;
      // 
      // tabPageSection
      // 
      this.tabPageSection.Controls.Add(this.groupBoxSectionBaseFormat);
      this.tabPageSection.Controls.Add(this.groupBoxSectionGrainCurves);
      this.tabPageSection.Controls.Add(this.groupBoxSectionSheetPrinting);
      this.tabPageSection.Controls.Add(this.groupBoxSectionDistanceText);
      this.tabPageSection.Location = new System.Drawing.Point(4, 22);
      this.tabPageSection.Name = "tabPageSection";
      this.tabPageSection.Size = new System.Drawing.Size(575, 253);
      this.tabPageSection.TabIndex = 7;
      this.tabPageSection.Text = "Lomakkeet ja tekstit";
      this.tabPageSection.UseVisualStyleBackColor = true;
      // 
      // groupBoxSectionBaseFormat
      // 
      this.groupBoxSectionBaseFormat.Controls.Add(this.textBoxSectionHorLinesDistance);
      this.groupBoxSectionBaseFormat.Controls.Add(this.labelDistanceOfHorLines);
      this.groupBoxSectionBaseFormat.Controls.Add(this.checkBoxSectionBaseHorizontalLines);
      this.groupBoxSectionBaseFormat.Controls.Add(this.textBoxSectionVertLinesDistance);
      this.groupBoxSectionBaseFormat.Controls.Add(this.labelDistanceOfVertLines);
      this.groupBoxSectionBaseFormat.Controls.Add(this.checkBoxSectionBaseVerticalLines);
      this.groupBoxSectionBaseFormat.Location = new System.Drawing.Point(15, 136);
      this.groupBoxSectionBaseFormat.Name = "groupBoxSectionBaseFormat";
      this.groupBoxSectionBaseFormat.Size = new System.Drawing.Size(235, 105);
      this.groupBoxSectionBaseFormat.TabIndex = 1;
      this.groupBoxSectionBaseFormat.TabStop = false;
      this.groupBoxSectionBaseFormat.Text = "Leikkauspohjan muoto";
      // 
      // textBoxSectionHorLinesDistance
      // 
      this.textBoxSectionHorLinesDistance.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.npSOptionsDs1, "Section.HorLinesDistance", true, System.Windows.Forms.DataSourceUpdateMode.OnValidation, null, "N1"));
      this.textBoxSectionHorLinesDistance.Location = new System.Drawing.Point(171, 77);
      this.textBoxSectionHorLinesDistance.Name = "textBoxSectionHorLinesDistance";
      this.textBoxSectionHorLinesDistance.Size = new System.Drawing.Size(58, 20);
      this.textBoxSectionHorLinesDistance.TabIndex = 5;
      // 
      // labelDistanceOfHorLines
      // 
      this.labelDistanceOfHorLines.AutoSize = true;
      this.labelDistanceOfHorLines.Location = new System.Drawing.Point(6, 81);
      this.labelDistanceOfHorLines.Name = "labelDistanceOfHorLines";
      this.labelDistanceOfHorLines.Size = new System.Drawing.Size(113, 13);
      this.labelDistanceOfHorLines.TabIndex = 4;
      this.labelDistanceOfHorLines.Text = "Vaakaviivojen väli [m]:";
      // 
      // checkBoxSectionBaseHorizontalLines
      // 
      this.checkBoxSectionBaseHorizontalLines.AutoSize = true;
      this.checkBoxSectionBaseHorizontalLines.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "Section.HorizontalLines", true));
      this.checkBoxSectionBaseHorizontalLines.Location = new System.Drawing.Point(6, 61);
      this.checkBoxSectionBaseHorizontalLines.Name = "checkBoxSectionBaseHorizontalLines";
      this.checkBoxSectionBaseHorizontalLines.Size = new System.Drawing.Size(159, 17);
      this.checkBoxSectionBaseHorizontalLines.TabIndex = 3;
      this.checkBoxSectionBaseHorizontalLines.Text = "Leikkauspohjan vaakaviivat";
      this.checkBoxSectionBaseHorizontalLines.UseVisualStyleBackColor = true;
      // 
      // textBoxSectionVertLinesDistance
      // 
      this.textBoxSectionVertLinesDistance.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.npSOptionsDs1, "Section.VertLinesDistance", true, System.Windows.Forms.DataSourceUpdateMode.OnValidation, null, "N1"));
      this.textBoxSectionVertLinesDistance.Location = new System.Drawing.Point(171, 35);
      this.textBoxSectionVertLinesDistance.Name = "textBoxSectionVertLinesDistance";
      this.textBoxSectionVertLinesDistance.Size = new System.Drawing.Size(58, 20);
      this.textBoxSectionVertLinesDistance.TabIndex = 2;
      // 
      // labelDistanceOfVertLines
      // 
      this.labelDistanceOfVertLines.AutoSize = true;
      this.labelDistanceOfVertLines.Location = new System.Drawing.Point(6, 39);
      this.labelDistanceOfVertLines.Name = "labelDistanceOfVertLines";
      this.labelDistanceOfVertLines.Size = new System.Drawing.Size(107, 13);
      this.labelDistanceOfVertLines.TabIndex = 1;
      this.labelDistanceOfVertLines.Text = "Pystyviivojen väli [m]:";
      // 
      // checkBoxSectionBaseVerticalLines
      // 
      this.checkBoxSectionBaseVerticalLines.AutoSize = true;
      this.checkBoxSectionBaseVerticalLines.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "Section.VerticalLines", true));
      this.checkBoxSectionBaseVerticalLines.Location = new System.Drawing.Point(6, 19);
      this.checkBoxSectionBaseVerticalLines.Name = "checkBoxSectionBaseVerticalLines";
      this.checkBoxSectionBaseVerticalLines.Size = new System.Drawing.Size(159, 17);
      this.checkBoxSectionBaseVerticalLines.TabIndex = 0;
      this.checkBoxSectionBaseVerticalLines.Text = "Leikkauspohjaan pystyviivat";
      this.checkBoxSectionBaseVerticalLines.UseVisualStyleBackColor = true;
      // 
      // groupBoxSectionGrainCurves
      // 
      this.groupBoxSectionGrainCurves.Controls.Add(this.checkBoxCompactGrainCurves);
      this.groupBoxSectionGrainCurves.Controls.Add(this.checkBoxDrawGrainCurves);
      this.groupBoxSectionGrainCurves.Location = new System.Drawing.Point(271, 176);
      this.groupBoxSectionGrainCurves.Name = "groupBoxSectionGrainCurves";
      this.groupBoxSectionGrainCurves.Size = new System.Drawing.Size(267, 63);
      this.groupBoxSectionGrainCurves.TabIndex = 3;
      this.groupBoxSectionGrainCurves.TabStop = false;
      this.groupBoxSectionGrainCurves.Text = "Rakeisuuskäyrät";
      // 
      // checkBoxCompactGrainCurves
      // 
      this.checkBoxCompactGrainCurves.AutoSize = true;
      this.checkBoxCompactGrainCurves.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "Section.CompactGrainCurves", true));
      this.checkBoxCompactGrainCurves.Location = new System.Drawing.Point(6, 39);
      this.checkBoxCompactGrainCurves.Name = "checkBoxCompactGrainCurves";
      this.checkBoxCompactGrainCurves.Size = new System.Drawing.Size(134, 17);
      this.checkBoxCompactGrainCurves.TabIndex = 1;
      this.checkBoxCompactGrainCurves.Text = "Tiivistetyssä muodossa";
      this.checkBoxCompactGrainCurves.UseVisualStyleBackColor = true;
      // 
      // checkBoxDrawGrainCurves
      // 
      this.checkBoxDrawGrainCurves.AutoSize = true;
      this.checkBoxDrawGrainCurves.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "Section.DrawGrainCurves", true));
      this.checkBoxDrawGrainCurves.Location = new System.Drawing.Point(6, 19);
      this.checkBoxDrawGrainCurves.Name = "checkBoxDrawGrainCurves";
      this.checkBoxDrawGrainCurves.Size = new System.Drawing.Size(102, 17);
      this.checkBoxDrawGrainCurves.TabIndex = 0;
      this.checkBoxDrawGrainCurves.Text = "Käyrät piirretään";
      this.checkBoxDrawGrainCurves.UseVisualStyleBackColor = true;
      // 
      // groupBoxSectionSheetPrinting
      // 
      this.groupBoxSectionSheetPrinting.Controls.Add(this.labelEndDate);
      this.groupBoxSectionSheetPrinting.Controls.Add(this.labelBeginDate);
      this.groupBoxSectionSheetPrinting.Controls.Add(this.dateTimePickerEndDate);
      this.groupBoxSectionSheetPrinting.Controls.Add(this.dateTimePickerBeginDate);
      this.groupBoxSectionSheetPrinting.Controls.Add(this.checkBoxSectionGWGraphTimeLimit);
      this.groupBoxSectionSheetPrinting.Controls.Add(this.checkBoxSectionGroundWaterGraph);
      this.groupBoxSectionSheetPrinting.Controls.Add(this.checkBoxSectionAnalysisReport);
      this.groupBoxSectionSheetPrinting.Location = new System.Drawing.Point(271, 14);
      this.groupBoxSectionSheetPrinting.Name = "groupBoxSectionSheetPrinting";
      this.groupBoxSectionSheetPrinting.Size = new System.Drawing.Size(267, 156);
      this.groupBoxSectionSheetPrinting.TabIndex = 2;
      this.groupBoxSectionSheetPrinting.TabStop = false;
      this.groupBoxSectionSheetPrinting.Text = "Lomaketulostus";
      // 
      // labelEndDate
      // 
      this.labelEndDate.AutoSize = true;
      this.labelEndDate.Location = new System.Drawing.Point(6, 127);
      this.labelEndDate.Name = "labelEndDate";
      this.labelEndDate.Size = new System.Drawing.Size(92, 13);
      this.labelEndDate.TabIndex = 5;
      this.labelEndDate.Text = "Loppupäivämäärä";
      this.labelEndDate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // labelBeginDate
      // 
      this.labelBeginDate.AutoSize = true;
      this.labelBeginDate.Location = new System.Drawing.Point(6, 101);
      this.labelBeginDate.Name = "labelBeginDate";
      this.labelBeginDate.Size = new System.Drawing.Size(83, 13);
      this.labelBeginDate.TabIndex = 3;
      this.labelBeginDate.Text = "Alkupäivämäärä";
      this.labelBeginDate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // dateTimePickerEndDate
      // 
      this.dateTimePickerEndDate.CustomFormat = "dd.mm.yyyy";
      this.dateTimePickerEndDate.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.npSOptionsDs1, "Section.EndDate", true, System.Windows.Forms.DataSourceUpdateMode.OnValidation, null, "d"));
      this.dateTimePickerEndDate.Location = new System.Drawing.Point(118, 123);
      this.dateTimePickerEndDate.Name = "dateTimePickerEndDate";
      this.dateTimePickerEndDate.Size = new System.Drawing.Size(131, 20);
      this.dateTimePickerEndDate.TabIndex = 6;
      // 
      // dateTimePickerBeginDate
      // 
      this.dateTimePickerBeginDate.CustomFormat = "dd.mm.yyyy";
      this.dateTimePickerBeginDate.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.npSOptionsDs1, "Section.BeginDate", true, System.Windows.Forms.DataSourceUpdateMode.OnValidation, null, "d"));
      this.dateTimePickerBeginDate.Location = new System.Drawing.Point(118, 97);
      this.dateTimePickerBeginDate.Name = "dateTimePickerBeginDate";
      this.dateTimePickerBeginDate.Size = new System.Drawing.Size(131, 20);
      this.dateTimePickerBeginDate.TabIndex = 4;
      // 
      // checkBoxSectionGWGraphTimeLimit
      // 
      this.checkBoxSectionGWGraphTimeLimit.AutoSize = true;
      this.checkBoxSectionGWGraphTimeLimit.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "Section.GWGraphTimeLimit", true));
      this.checkBoxSectionGWGraphTimeLimit.Location = new System.Drawing.Point(6, 65);
      this.checkBoxSectionGWGraphTimeLimit.Name = "checkBoxSectionGWGraphTimeLimit";
      this.checkBoxSectionGWGraphTimeLimit.Size = new System.Drawing.Size(167, 17);
      this.checkBoxSectionGWGraphTimeLimit.TabIndex = 2;
      this.checkBoxSectionGWGraphTimeLimit.Text = "Pohjavesikuvaajan aikarajaus";
      this.checkBoxSectionGWGraphTimeLimit.UseVisualStyleBackColor = true;
      // 
      // checkBoxSectionGroundWaterGraph
      // 
      this.checkBoxSectionGroundWaterGraph.AutoSize = true;
      this.checkBoxSectionGroundWaterGraph.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "Section.GroundWaterGraph", true));
      this.checkBoxSectionGroundWaterGraph.Location = new System.Drawing.Point(6, 42);
      this.checkBoxSectionGroundWaterGraph.Name = "checkBoxSectionGroundWaterGraph";
      this.checkBoxSectionGroundWaterGraph.Size = new System.Drawing.Size(110, 17);
      this.checkBoxSectionGroundWaterGraph.TabIndex = 1;
      this.checkBoxSectionGroundWaterGraph.Text = "Pohjavesikuvaaja";
      this.checkBoxSectionGroundWaterGraph.UseVisualStyleBackColor = true;
      // 
      // checkBoxSectionAnalysisReport
      // 
      this.checkBoxSectionAnalysisReport.AutoSize = true;
      this.checkBoxSectionAnalysisReport.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.npSOptionsDs1, "Section.AnalysisReport", true));
      this.checkBoxSectionAnalysisReport.Location = new System.Drawing.Point(6, 19);
      this.checkBoxSectionAnalysisReport.Name = "checkBoxSectionAnalysisReport";
      this.checkBoxSectionAnalysisReport.Size = new System.Drawing.Size(107, 17);
      this.checkBoxSectionAnalysisReport.TabIndex = 0;
      this.checkBoxSectionAnalysisReport.Text = "Tutkimusselostus";
      this.checkBoxSectionAnalysisReport.UseVisualStyleBackColor = true;
      // 
      // groupBoxSectionDistanceText
      // 
      this.groupBoxSectionDistanceText.Controls.Add(this.radioButtonSectionFbIntersectionUnder);
      this.groupBoxSectionDistanceText.Controls.Add(this.radioButtonSectionFbSoundingsUnder);
      this.groupBoxSectionDistanceText.Controls.Add(this.radioButtonSectionLrIntersectionUnder);
      this.groupBoxSectionDistanceText.Controls.Add(this.radioButtonSectionLrSoundingsUnder);
      this.groupBoxSectionDistanceText.Location = new System.Drawing.Point(14, 14);
      this.groupBoxSectionDistanceText.Name = "groupBoxSectionDistanceText";
      this.groupBoxSectionDistanceText.Size = new System.Drawing.Size(236, 116);
      this.groupBoxSectionDistanceText.TabIndex = 0;
      this.groupBoxSectionDistanceText.TabStop = false;
      this.groupBoxSectionDistanceText.Text = "Etäisyystekstit";
      // 
      // radioButtonSectionFbIntersectionUnder
      // 
      this.radioButtonSectionFbIntersectionUnder.AutoSize = true;
      this.radioButtonSectionFbIntersectionUnder.Location = new System.Drawing.Point(6, 88);
      this.radioButtonSectionFbIntersectionUnder.Name = "radioButtonSectionFbIntersectionUnder";
      this.radioButtonSectionFbIntersectionUnder.Size = new System.Drawing.Size(212, 17);
      this.radioButtonSectionFbIntersectionUnder.TabIndex = 3;
      this.radioButtonSectionFbIntersectionUnder.TabStop = true;
      this.radioButtonSectionFbIntersectionUnder.Text = "Edessä/Takana leikkausten alapuolelle";
      this.radioButtonSectionFbIntersectionUnder.UseVisualStyleBackColor = true;
      // 
      // radioButtonSectionFbSoundingsUnder
      // 
      this.radioButtonSectionFbSoundingsUnder.AutoSize = true;
      this.radioButtonSectionFbSoundingsUnder.Location = new System.Drawing.Point(6, 65);
      this.radioButtonSectionFbSoundingsUnder.Name = "radioButtonSectionFbSoundingsUnder";
      this.radioButtonSectionFbSoundingsUnder.Size = new System.Drawing.Size(207, 17);
      this.radioButtonSectionFbSoundingsUnder.TabIndex = 2;
      this.radioButtonSectionFbSoundingsUnder.TabStop = true;
      this.radioButtonSectionFbSoundingsUnder.Text = "Edessä/Takana kairausten alapuolelle";
      this.radioButtonSectionFbSoundingsUnder.UseVisualStyleBackColor = true;
      // 
      // radioButtonSectionLrIntersectionUnder
      // 
      this.radioButtonSectionLrIntersectionUnder.AutoSize = true;
      this.radioButtonSectionLrIntersectionUnder.Location = new System.Drawing.Point(6, 42);
      this.radioButtonSectionLrIntersectionUnder.Name = "radioButtonSectionLrIntersectionUnder";
      this.radioButtonSectionLrIntersectionUnder.Size = new System.Drawing.Size(201, 17);
      this.radioButtonSectionLrIntersectionUnder.TabIndex = 1;
      this.radioButtonSectionLrIntersectionUnder.TabStop = true;
      this.radioButtonSectionLrIntersectionUnder.Text = "Vasen/Oikea leikkauksen alapuolelle";
      this.radioButtonSectionLrIntersectionUnder.UseVisualStyleBackColor = true;
      // 
      // radioButtonSectionLrSoundingsUnder
      // 
      this.radioButtonSectionLrSoundingsUnder.AutoSize = true;
      this.radioButtonSectionLrSoundingsUnder.Location = new System.Drawing.Point(6, 19);
      this.radioButtonSectionLrSoundingsUnder.Name = "radioButtonSectionLrSoundingsUnder";
      this.radioButtonSectionLrSoundingsUnder.Size = new System.Drawing.Size(193, 17);
      this.radioButtonSectionLrSoundingsUnder.TabIndex = 0;
      this.radioButtonSectionLrSoundingsUnder.TabStop = true;
      this.radioButtonSectionLrSoundingsUnder.Text = "Vasen/Oikea kairausten alapuolelle";
      this.radioButtonSectionLrSoundingsUnder.UseVisualStyleBackColor = true;
      // 
      // buttonOK
      // 
      this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.buttonOK.Location = new System.Drawing.Point(438, 315);
      this.buttonOK.Name = "buttonOK";
      this.buttonOK.Size = new System.Drawing.Size(75, 23);
      this.buttonOK.TabIndex = 3;
      this.buttonOK.Text = "OK";
      this.buttonOK.UseVisualStyleBackColor = true;
      this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
      // 
      // buttonCancel
      // 
      this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.buttonCancel.Location = new System.Drawing.Point(532, 315);
      this.buttonCancel.Name = "buttonCancel";
      this.buttonCancel.Size = new System.Drawing.Size(75, 23);
      this.buttonCancel.TabIndex = 4;
      this.buttonCancel.Text = "Cancel";
      this.buttonCancel.UseVisualStyleBackColor = true;
      this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
      // 
      // checkBoxSaveSettings
      // 
      this.checkBoxSaveSettings.AutoSize = true;
      this.checkBoxSaveSettings.Location = new System.Drawing.Point(28, 319);
      this.checkBoxSaveSettings.Name = "checkBoxSaveSettings";
      this.checkBoxSaveSettings.Size = new System.Drawing.Size(208, 17);
      this.checkBoxSaveSettings.TabIndex = 6;
      this.checkBoxSaveSettings.Text = "Asetukset talletetaan oletusasetuksiksi";
      this.checkBoxSaveSettings.UseVisualStyleBackColor = true;
      // 
      // radioButtonDiaNoProjOrWork
      // 
      this.radioButtonDiaNoProjOrWork.AutoSize = true;
      this.radioButtonDiaNoProjOrWork.Location = new System.Drawing.Point(6, 64);
      this.radioButtonDiaNoProjOrWork.Name = "radioButtonDiaNoProjOrWork";
      this.radioButtonDiaNoProjOrWork.Size = new System.Drawing.Size(99, 17);
      this.radioButtonDiaNoProjOrWork.TabIndex = 3;
      this.radioButtonDiaNoProjOrWork.TabStop = true;
      this.radioButtonDiaNoProjOrWork.Text = "Ei kumpaakaan";
      this.radioButtonDiaNoProjOrWork.UseVisualStyleBackColor = true;
      // 
      // SolteVelParams
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(625, 348);
      this.Controls.Add(this.checkBoxSaveSettings);
      this.Controls.Add(this.buttonCancel);
      this.Controls.Add(this.buttonOK);
      this.Controls.Add(this.tabControlSettings);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.MaximumSize = new System.Drawing.Size(633, 382);
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(633, 382);
      this.Name = "SolteVelParams";
      this.Text = "Asetukset";
      this.tabControlSettings.ResumeLayout(false);
      this.tabPageSoundingsTypes.ResumeLayout(false);
      this.groupBoxSoundingsTypes.ResumeLayout(false);
      this.groupBoxSoundingsTypes.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.npSOptionsDs1)).EndInit();
      this.tabPageMapSettings.ResumeLayout(false);
      this.tabPageMapSettings.PerformLayout();
      this.groupBoxMapGeneralData.ResumeLayout(false);
      this.groupBoxMapGeneralData.PerformLayout();
      this.groupBoxMapProjOrWork.ResumeLayout(false);
      this.groupBoxMapProjOrWork.PerformLayout();
      this.groupBoxMapElevationLevels.ResumeLayout(false);
      this.groupBoxMapElevationLevels.PerformLayout();
      this.tabPageDiagramOptions.ResumeLayout(false);
      this.tabPageDiagramOptions.PerformLayout();
      this.groupBoxDrawPipe.ResumeLayout(false);
      this.groupBoxDrawPipe.PerformLayout();
      this.groupBoxDiaGroundWater.ResumeLayout(false);
      this.groupBoxDiaGroundWater.PerformLayout();
      this.groupBoxDiaSoilNotations.ResumeLayout(false);
      this.groupBoxDiaSoilNotations.PerformLayout();
      this.groupBoxDiaElevations.ResumeLayout(false);
      this.groupBoxDiaElevations.PerformLayout();
      this.groupBoxDiaScales.ResumeLayout(false);
      this.groupBoxDiaScales.PerformLayout();
      this.groupBoxDiaGeneralDataIds.ResumeLayout(false);
      this.groupBoxDiaGeneralDataIds.PerformLayout();
      this.groupBoxDiaGeneralData.ResumeLayout(false);
      this.groupBoxDiaGeneralData.PerformLayout();
      this.tabPageSection.ResumeLayout(false);
      this.groupBoxSectionBaseFormat.ResumeLayout(false);
      this.groupBoxSectionBaseFormat.PerformLayout();
      this.groupBoxSectionGrainCurves.ResumeLayout(false);
      this.groupBoxSectionGrainCurves.PerformLayout();
      this.groupBoxSectionSheetPrinting.ResumeLayout(false);
      this.groupBoxSectionSheetPrinting.PerformLayout();
      this.groupBoxSectionDistanceText.ResumeLayout(false);
      this.groupBoxSectionDistanceText.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.TabControl tabControlSettings;
    private System.Windows.Forms.TabPage tabPageSoundingsTypes;
    private System.Windows.Forms.TabPage tabPageMapSettings;
    private System.Windows.Forms.CheckBox checkBoxMapTrialPitKK;
    private System.Windows.Forms.GroupBox groupBoxMapGeneralData;
    private System.Windows.Forms.CheckBox checkBoxMapPointId;
    private System.Windows.Forms.CheckBox checkBoxMapCoordinates;
    private System.Windows.Forms.GroupBox groupBoxMapProjOrWork;
    private System.Windows.Forms.RadioButton radioButtonMapWorkNumberId;
    private System.Windows.Forms.RadioButton radioButtonMapProject;
    private System.Windows.Forms.RadioButton radioButtonMapNoProjOrWork;
    private System.Windows.Forms.GroupBox groupBoxMapElevationLevels;
    private System.Windows.Forms.CheckBox checkBoxMapEstimatedSoilType;
    private System.Windows.Forms.TabPage tabPageDiagramOptions;
    private System.Windows.Forms.TabPage tabPageSection;
    private System.Windows.Forms.Button buttonOK;
    private System.Windows.Forms.Button buttonCancel;
    private System.Windows.Forms.GroupBox groupBoxDiaGeneralData;
    private System.Windows.Forms.GroupBox groupBoxDiaGeneralDataIds;
    private System.Windows.Forms.RadioButton radioButtonDiaProjectId;
    private System.Windows.Forms.CheckBox checkBoxDiaGeneralDataInSamples;
    private System.Windows.Forms.RadioButton radioButtonDiaWorkNumberId;
    private System.Windows.Forms.GroupBox groupBoxDiaScales;
    private System.Windows.Forms.GroupBox groupBoxDiaElevations;
    private System.Windows.Forms.CheckBox checkBoxDiaScaleOverNotation;
    private System.Windows.Forms.GroupBox groupBoxDiaSoilNotations;
    private System.Windows.Forms.CheckBox checkBoxDiaExploratoryText;
    private System.Windows.Forms.CheckBox checkBoxDiaSoilTypeBorders;
    private System.Windows.Forms.CheckBox checkBoxDiaInterpretedSoilTypes;
    private System.Windows.Forms.CheckBox checkBoxDiaEstimatedSoilTypes;
    private System.Windows.Forms.CheckBox checkBoxDiaCoordinates;
    private System.Windows.Forms.CheckBox checkBoxDiaIdentifications;
    private System.Windows.Forms.CheckBox checkBoxDiaLaboratoryScales;
    private System.Windows.Forms.CheckBox checkBoxDiaSoundingsScales;
    private System.Windows.Forms.CheckBox checkBoxDiaTerminationLevel;
    private System.Windows.Forms.CheckBox checkBoxDiaGroundLevel;
    private System.Windows.Forms.CheckBox checkBoxDiaLeftRightText;
    private System.Windows.Forms.CheckBox checkBoxDiaDistanceText;
    private System.Windows.Forms.GroupBox groupBoxDiaGroundWater;
    private System.Windows.Forms.CheckBox checkBoxDiaGWDate;
    private System.Windows.Forms.CheckBox checkBoxDiaGWValue;
    private System.Windows.Forms.CheckBox checkBoxDiaGWLine;
    private System.Windows.Forms.CheckBox checkBoxDiaRemarkText;
    private System.Windows.Forms.GroupBox groupBoxSectionDistanceText;
    private System.Windows.Forms.RadioButton radioButtonSectionFbIntersectionUnder;
    private System.Windows.Forms.RadioButton radioButtonSectionFbSoundingsUnder;
    private System.Windows.Forms.RadioButton radioButtonSectionLrIntersectionUnder;
    private System.Windows.Forms.RadioButton radioButtonSectionLrSoundingsUnder;
    private System.Windows.Forms.GroupBox groupBoxSectionSheetPrinting;
    private System.Windows.Forms.CheckBox checkBoxSectionGWGraphTimeLimit;
    private System.Windows.Forms.CheckBox checkBoxSectionGroundWaterGraph;
    private System.Windows.Forms.CheckBox checkBoxSectionAnalysisReport;
    private System.Windows.Forms.DateTimePicker dateTimePickerEndDate;
    private System.Windows.Forms.DateTimePicker dateTimePickerBeginDate;
    private System.Windows.Forms.GroupBox groupBoxSectionGrainCurves;
    private System.Windows.Forms.Label labelEndDate;
    private System.Windows.Forms.Label labelBeginDate;
    private System.Windows.Forms.GroupBox groupBoxSectionBaseFormat;
    private System.Windows.Forms.CheckBox checkBoxSectionBaseVerticalLines;
    private System.Windows.Forms.CheckBox checkBoxCompactGrainCurves;
    private System.Windows.Forms.CheckBox checkBoxDrawGrainCurves;
    private System.Windows.Forms.TextBox textBoxSectionHorLinesDistance;
    private System.Windows.Forms.Label labelDistanceOfHorLines;
    private System.Windows.Forms.CheckBox checkBoxSectionBaseHorizontalLines;
    private System.Windows.Forms.TextBox textBoxSectionVertLinesDistance;
    private System.Windows.Forms.Label labelDistanceOfVertLines;
    private System.Windows.Forms.CheckBox checkBoxMapSamples;
    private System.Windows.Forms.CheckBox checkBoxMapTermination;
    private System.Windows.Forms.CheckBox checkBoxMapTerminatioLevel;
    private System.Windows.Forms.CheckBox checkBoxMapGroundLevel;
    private System.Windows.Forms.GroupBox groupBoxSoundingsTypes;
    private System.Windows.Forms.CheckBox checkBoxDisturbedSamples;
    private System.Windows.Forms.CheckBox checkBoxUndisturbedSamples;
    private System.Windows.Forms.CheckBox checkBoxPerchedWaterPipe;
    private System.Windows.Forms.CheckBox checkBoxPercussionDrilling;
    private System.Windows.Forms.CheckBox checkBoxCptu;
    private System.Windows.Forms.CheckBox checkBoxSdPenetration;
    private System.Windows.Forms.CheckBox checkBoxTrialPitKK;
    private System.Windows.Forms.CheckBox checkBoxDiamondCoreDrilling2;
    private System.Windows.Forms.CheckBox checkBoxCasingDrilling;
    private System.Windows.Forms.CheckBox checkBoxVaneTest;
    private System.Windows.Forms.CheckBox checkBoxDynamicProbing;
    private System.Windows.Forms.CheckBox checkBoxWeightSounding;
    private System.Windows.Forms.CheckBox checkBoxExploratoryDrilling;
    private System.Windows.Forms.CheckBox checkBoxInterpretation;
    private System.Windows.Forms.CheckBox checkBoxGroundWaterPipe;
    private System.Windows.Forms.Button buttonSelectAll;
    private System.Windows.Forms.Button buttonClearAll;
    private Cyvovo.Beldalio.SolteVel.Common.NpSOptionsDs npSOptionsDs1;
    private System.Windows.Forms.CheckBox checkBoxSaveSettings;
    private System.Windows.Forms.CheckBox checkBoxMapWorkAbove;
    private System.Windows.Forms.GroupBox groupBoxDrawPipe;
    private System.Windows.Forms.RadioButton radioButtonDrawPipeAsLine;
    private System.Windows.Forms.RadioButton radioButtonDrawPipeAsPipe;
    private System.Windows.Forms.RadioButton radioButtonDrawPipeAuto;
    private System.Windows.Forms.CheckBox checkBoxMapYearText;
    private System.Windows.Forms.CheckBox checkBoxDiaYearText;
    private System.Windows.Forms.RadioButton radioButtonDiaNoProjOrWork;
  }
}
