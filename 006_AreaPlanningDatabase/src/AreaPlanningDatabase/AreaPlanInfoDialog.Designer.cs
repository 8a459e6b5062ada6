namespace AreaPlanningDatabase
{
    partial class AreaPlanInfoDialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AreaPlanInfoDialog));
            this.labelKieli1 = new System.Windows.Forms.Label();
            this.labelKieli2 = new System.Windows.Forms.Label();
            this.labelKaavatunnus = new System.Windows.Forms.Label();
            this.textBoxKaavatunnus = new System.Windows.Forms.TextBox();
            this.textBoxArkistotunnus = new System.Windows.Forms.TextBox();
            this.labelArkistotunnus = new System.Windows.Forms.Label();
            this.textBoxKaavanimi1 = new System.Windows.Forms.TextBox();
            this.labelKaavannimi1 = new System.Windows.Forms.Label();
            this.textBoxKaavanimi2 = new System.Windows.Forms.TextBox();
            this.labelKaavanimi2 = new System.Windows.Forms.Label();
            this.textBoxLaatija = new System.Windows.Forms.TextBox();
            this.labelLaatija = new System.Windows.Forms.Label();
            this.textBoxHyvaksyja = new System.Windows.Forms.TextBox();
            this.labelHyvaksyja = new System.Windows.Forms.Label();
            this.labelVoimaantulo = new System.Windows.Forms.Label();
            this.labelHyvaksyminen = new System.Windows.Forms.Label();
            this.labelVireilletulo = new System.Windows.Forms.Label();
            this.textBoxKuntakoodi = new System.Windows.Forms.TextBox();
            this.labelKuntakoodi = new System.Windows.Forms.Label();
            this.labelNahtavillealku = new System.Windows.Forms.Label();
            this.labelNahtavilleloppu = new System.Windows.Forms.Label();
            this.labelMaarayskirjasto = new System.Windows.Forms.Label();
            this.textBoxMerkkikokoelma = new System.Windows.Forms.TextBox();
            this.labelMerkkikokoelma = new System.Windows.Forms.Label();
            this.labelKaavanTyyppi = new System.Windows.Forms.Label();
            this.labelKaavanVaihe = new System.Windows.Forms.Label();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.labelVersio = new System.Windows.Forms.Label();
            this.textBoxVersio = new System.Windows.Forms.TextBox();
            this.comboBoxMaarayskirjasto = new System.Windows.Forms.ComboBox();
            this.comboBoxKaavanTyyppi = new System.Windows.Forms.ComboBox();
            this.comboBoxKaavanVaihe = new System.Windows.Forms.ComboBox();
            this.comboBoxKieli1 = new System.Windows.Forms.ComboBox();
            this.comboBoxKieli2 = new System.Windows.Forms.ComboBox();
            this.labelObligatoryInfo = new System.Windows.Forms.Label();
            this.dateTimePickerNahtavilleloppu = new DateTimePicker();
            this.dateTimePickerNahtavillealku = new DateTimePicker();
            this.dateTimePickerVoimaantulo = new DateTimePicker();
            this.dateTimePickerHyvaksyminen = new DateTimePicker();
            this.dateTimePickerVireilletulo = new DateTimePicker();
            this.SuspendLayout();
            // 
            // labelKieli1
            // 
            this.labelKieli1.AutoSize = true;
            this.labelKieli1.Location = new System.Drawing.Point(420, 197);
            this.labelKieli1.Name = "labelKieli1";
            this.labelKieli1.Size = new System.Drawing.Size(87, 13);
            this.labelKieli1.TabIndex = 2;
            this.labelKieli1.Text = "Ensisijainen kieli*";
            // 
            // labelKieli2
            // 
            this.labelKieli2.AutoSize = true;
            this.labelKieli2.Location = new System.Drawing.Point(420, 223);
            this.labelKieli2.Name = "labelKieli2";
            this.labelKieli2.Size = new System.Drawing.Size(99, 13);
            this.labelKieli2.TabIndex = 3;
            this.labelKieli2.Text = "Vaihtoehtoinen kieli";
            // 
            // labelKaavatunnus
            // 
            this.labelKaavatunnus.AutoSize = true;
            this.labelKaavatunnus.Location = new System.Drawing.Point(3, 9);
            this.labelKaavatunnus.Name = "labelKaavatunnus";
            this.labelKaavatunnus.Size = new System.Drawing.Size(74, 13);
            this.labelKaavatunnus.TabIndex = 2;
            this.labelKaavatunnus.Text = "Kaavatunnus*";
            // 
            // textBoxKaavatunnus
            // 
            this.textBoxKaavatunnus.Location = new System.Drawing.Point(91, 6);
            this.textBoxKaavatunnus.MaxLength = 20;
            this.textBoxKaavatunnus.Name = "textBoxKaavatunnus";
            this.textBoxKaavatunnus.Size = new System.Drawing.Size(96, 20);
            this.textBoxKaavatunnus.TabIndex = 3;
            // 
            // textBoxArkistotunnus
            // 
            this.textBoxArkistotunnus.Location = new System.Drawing.Point(91, 59);
            this.textBoxArkistotunnus.MaxLength = 20;
            this.textBoxArkistotunnus.Name = "textBoxArkistotunnus";
            this.textBoxArkistotunnus.Size = new System.Drawing.Size(97, 20);
            this.textBoxArkistotunnus.TabIndex = 5;
            // 
            // labelArkistotunnus
            // 
            this.labelArkistotunnus.AutoSize = true;
            this.labelArkistotunnus.Location = new System.Drawing.Point(2, 62);
            this.labelArkistotunnus.Name = "labelArkistotunnus";
            this.labelArkistotunnus.Size = new System.Drawing.Size(71, 13);
            this.labelArkistotunnus.TabIndex = 4;
            this.labelArkistotunnus.Text = "Arkistotunnus";
            // 
            // textBoxKaavanimi1
            // 
            this.textBoxKaavanimi1.Location = new System.Drawing.Point(311, 6);
            this.textBoxKaavanimi1.MaxLength = 20;
            this.textBoxKaavanimi1.Name = "textBoxKaavanimi1";
            this.textBoxKaavanimi1.Size = new System.Drawing.Size(306, 20);
            this.textBoxKaavanimi1.TabIndex = 7;
            // 
            // labelKaavannimi1
            // 
            this.labelKaavannimi1.AutoSize = true;
            this.labelKaavannimi1.Location = new System.Drawing.Point(202, 9);
            this.labelKaavannimi1.Name = "labelKaavannimi1";
            this.labelKaavannimi1.Size = new System.Drawing.Size(69, 13);
            this.labelKaavannimi1.TabIndex = 6;
            this.labelKaavannimi1.Text = "Kaavan nimi*";
            // 
            // textBoxKaavanimi2
            // 
            this.textBoxKaavanimi2.Location = new System.Drawing.Point(311, 32);
            this.textBoxKaavanimi2.MaxLength = 120;
            this.textBoxKaavanimi2.Name = "textBoxKaavanimi2";
            this.textBoxKaavanimi2.Size = new System.Drawing.Size(305, 20);
            this.textBoxKaavanimi2.TabIndex = 9;
            // 
            // labelKaavanimi2
            // 
            this.labelKaavanimi2.AutoSize = true;
            this.labelKaavanimi2.Location = new System.Drawing.Point(202, 35);
            this.labelKaavanimi2.Name = "labelKaavanimi2";
            this.labelKaavanimi2.Size = new System.Drawing.Size(85, 13);
            this.labelKaavanimi2.TabIndex = 8;
            this.labelKaavanimi2.Text = "Täydentävä nimi";
            // 
            // textBoxLaatija
            // 
            this.textBoxLaatija.Location = new System.Drawing.Point(91, 114);
            this.textBoxLaatija.MaxLength = 80;
            this.textBoxLaatija.Name = "textBoxLaatija";
            this.textBoxLaatija.Size = new System.Drawing.Size(96, 20);
            this.textBoxLaatija.TabIndex = 11;
            // 
            // labelLaatija
            // 
            this.labelLaatija.AutoSize = true;
            this.labelLaatija.Location = new System.Drawing.Point(3, 117);
            this.labelLaatija.Name = "labelLaatija";
            this.labelLaatija.Size = new System.Drawing.Size(42, 13);
            this.labelLaatija.TabIndex = 10;
            this.labelLaatija.Text = "Laatija*";
            // 
            // textBoxHyvaksyja
            // 
            this.textBoxHyvaksyja.Location = new System.Drawing.Point(91, 140);
            this.textBoxHyvaksyja.MaxLength = 40;
            this.textBoxHyvaksyja.Name = "textBoxHyvaksyja";
            this.textBoxHyvaksyja.Size = new System.Drawing.Size(96, 20);
            this.textBoxHyvaksyja.TabIndex = 13;
            // 
            // labelHyvaksyja
            // 
            this.labelHyvaksyja.AutoSize = true;
            this.labelHyvaksyja.Location = new System.Drawing.Point(3, 143);
            this.labelHyvaksyja.Name = "labelHyvaksyja";
            this.labelHyvaksyja.Size = new System.Drawing.Size(56, 13);
            this.labelHyvaksyja.TabIndex = 12;
            this.labelHyvaksyja.Text = "Hyväksyjä";
            // 
            // labelVoimaantulo
            // 
            this.labelVoimaantulo.AutoSize = true;
            this.labelVoimaantulo.Location = new System.Drawing.Point(3, 248);
            this.labelVoimaantulo.Name = "labelVoimaantulo";
            this.labelVoimaantulo.Size = new System.Drawing.Size(65, 13);
            this.labelVoimaantulo.TabIndex = 20;
            this.labelVoimaantulo.Text = "Voimaantulo";
            // 
            // labelHyvaksyminen
            // 
            this.labelHyvaksyminen.AutoSize = true;
            this.labelHyvaksyminen.Location = new System.Drawing.Point(3, 222);
            this.labelHyvaksyminen.Name = "labelHyvaksyminen";
            this.labelHyvaksyminen.Size = new System.Drawing.Size(76, 13);
            this.labelHyvaksyminen.TabIndex = 18;
            this.labelHyvaksyminen.Text = "Hyväksyminen";
            // 
            // labelVireilletulo
            // 
            this.labelVireilletulo.AutoSize = true;
            this.labelVireilletulo.Location = new System.Drawing.Point(3, 196);
            this.labelVireilletulo.Name = "labelVireilletulo";
            this.labelVireilletulo.Size = new System.Drawing.Size(54, 13);
            this.labelVireilletulo.TabIndex = 16;
            this.labelVireilletulo.Text = "Vireilletulo";
            // 
            // textBoxKuntakoodi
            // 
            this.textBoxKuntakoodi.Location = new System.Drawing.Point(91, 86);
            this.textBoxKuntakoodi.MaxLength = 3;
            this.textBoxKuntakoodi.Name = "textBoxKuntakoodi";
            this.textBoxKuntakoodi.Size = new System.Drawing.Size(96, 20);
            this.textBoxKuntakoodi.TabIndex = 30;
            // 
            // labelKuntakoodi
            // 
            this.labelKuntakoodi.AutoSize = true;
            this.labelKuntakoodi.Location = new System.Drawing.Point(3, 91);
            this.labelKuntakoodi.Name = "labelKuntakoodi";
            this.labelKuntakoodi.Size = new System.Drawing.Size(65, 13);
            this.labelKuntakoodi.TabIndex = 29;
            this.labelKuntakoodi.Text = "Kuntakoodi*";
            // 
            // labelNahtavillealku
            // 
            this.labelNahtavillealku.AutoSize = true;
            this.labelNahtavillealku.Location = new System.Drawing.Point(202, 196);
            this.labelNahtavillealku.Name = "labelNahtavillealku";
            this.labelNahtavillealku.Size = new System.Drawing.Size(97, 13);
            this.labelNahtavillealku.TabIndex = 31;
            this.labelNahtavillealku.Text = "Nähtävilläolon alku";
            // 
            // labelNahtavilleloppu
            // 
            this.labelNahtavilleloppu.AutoSize = true;
            this.labelNahtavilleloppu.Location = new System.Drawing.Point(202, 222);
            this.labelNahtavilleloppu.Name = "labelNahtavilleloppu";
            this.labelNahtavilleloppu.Size = new System.Drawing.Size(103, 13);
            this.labelNahtavilleloppu.TabIndex = 33;
            this.labelNahtavilleloppu.Text = "Nähtävilläolon loppu";
            // 
            // labelMaarayskirjasto
            // 
            this.labelMaarayskirjasto.AutoSize = true;
            this.labelMaarayskirjasto.Location = new System.Drawing.Point(202, 62);
            this.labelMaarayskirjasto.Name = "labelMaarayskirjasto";
            this.labelMaarayskirjasto.Size = new System.Drawing.Size(84, 13);
            this.labelMaarayskirjasto.TabIndex = 38;
            this.labelMaarayskirjasto.Text = "Määräyskirjasto*";
            // 
            // textBoxMerkkikokoelma
            // 
            this.textBoxMerkkikokoelma.Location = new System.Drawing.Point(310, 88);
            this.textBoxMerkkikokoelma.MaxLength = 40;
            this.textBoxMerkkikokoelma.Name = "textBoxMerkkikokoelma";
            this.textBoxMerkkikokoelma.Size = new System.Drawing.Size(305, 20);
            this.textBoxMerkkikokoelma.TabIndex = 37;
            // 
            // labelMerkkikokoelma
            // 
            this.labelMerkkikokoelma.AutoSize = true;
            this.labelMerkkikokoelma.Location = new System.Drawing.Point(202, 91);
            this.labelMerkkikokoelma.Name = "labelMerkkikokoelma";
            this.labelMerkkikokoelma.Size = new System.Drawing.Size(85, 13);
            this.labelMerkkikokoelma.TabIndex = 36;
            this.labelMerkkikokoelma.Text = "Merkkikokoelma";
            // 
            // labelKaavanTyyppi
            // 
            this.labelKaavanTyyppi.AutoSize = true;
            this.labelKaavanTyyppi.Location = new System.Drawing.Point(202, 117);
            this.labelKaavanTyyppi.Name = "labelKaavanTyyppi";
            this.labelKaavanTyyppi.Size = new System.Drawing.Size(78, 13);
            this.labelKaavanTyyppi.TabIndex = 42;
            this.labelKaavanTyyppi.Text = "Kaavan tyyppi*";
            // 
            // labelKaavanVaihe
            // 
            this.labelKaavanVaihe.AutoSize = true;
            this.labelKaavanVaihe.Location = new System.Drawing.Point(202, 146);
            this.labelKaavanVaihe.Name = "labelKaavanVaihe";
            this.labelKaavanVaihe.Size = new System.Drawing.Size(76, 13);
            this.labelKaavanVaihe.TabIndex = 40;
            this.labelKaavanVaihe.Text = "Käsittelyvaihe*";
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOk.Location = new System.Drawing.Point(224, 312);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(75, 23);
            this.buttonOk.TabIndex = 44;
            this.buttonOk.Text = "OK";
            this.buttonOk.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(317, 312);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 45;
            this.buttonCancel.Text = "Peruuta";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // labelVersio
            // 
            this.labelVersio.AutoSize = true;
            this.labelVersio.Location = new System.Drawing.Point(3, 35);
            this.labelVersio.Name = "labelVersio";
            this.labelVersio.Size = new System.Drawing.Size(40, 13);
            this.labelVersio.TabIndex = 47;
            this.labelVersio.Text = "Versio*";
            // 
            // textBoxVersio
            // 
            this.textBoxVersio.Location = new System.Drawing.Point(91, 32);
            this.textBoxVersio.MaxLength = 10;
            this.textBoxVersio.Name = "textBoxVersio";
            this.textBoxVersio.Size = new System.Drawing.Size(96, 20);
            this.textBoxVersio.TabIndex = 46;
            // 
            // comboBoxMaarayskirjasto
            // 
            this.comboBoxMaarayskirjasto.FormattingEnabled = true;
            this.comboBoxMaarayskirjasto.Location = new System.Drawing.Point(311, 58);
            this.comboBoxMaarayskirjasto.Name = "comboBoxMaarayskirjasto";
            this.comboBoxMaarayskirjasto.Size = new System.Drawing.Size(305, 21);
            this.comboBoxMaarayskirjasto.TabIndex = 48;
            // 
            // comboBoxKaavanTyyppi
            // 
            this.comboBoxKaavanTyyppi.FormattingEnabled = true;
            this.comboBoxKaavanTyyppi.Location = new System.Drawing.Point(310, 114);
            this.comboBoxKaavanTyyppi.Name = "comboBoxKaavanTyyppi";
            this.comboBoxKaavanTyyppi.Size = new System.Drawing.Size(306, 21);
            this.comboBoxKaavanTyyppi.TabIndex = 49;
            // 
            // comboBoxKaavanVaihe
            // 
            this.comboBoxKaavanVaihe.FormattingEnabled = true;
            this.comboBoxKaavanVaihe.Location = new System.Drawing.Point(310, 143);
            this.comboBoxKaavanVaihe.Name = "comboBoxKaavanVaihe";
            this.comboBoxKaavanVaihe.Size = new System.Drawing.Size(305, 21);
            this.comboBoxKaavanVaihe.TabIndex = 50;
            // 
            // comboBoxKieli1
            // 
            this.comboBoxKieli1.FormattingEnabled = true;
            this.comboBoxKieli1.Location = new System.Drawing.Point(523, 193);
            this.comboBoxKieli1.Name = "comboBoxKieli1";
            this.comboBoxKieli1.Size = new System.Drawing.Size(94, 21);
            this.comboBoxKieli1.TabIndex = 51;
            // 
            // comboBoxKieli2
            // 
            this.comboBoxKieli2.FormattingEnabled = true;
            this.comboBoxKieli2.Location = new System.Drawing.Point(523, 219);
            this.comboBoxKieli2.Name = "comboBoxKieli2";
            this.comboBoxKieli2.Size = new System.Drawing.Size(94, 21);
            this.comboBoxKieli2.TabIndex = 52;
            // 
            // labelObligatoryInfo
            // 
            this.labelObligatoryInfo.AutoSize = true;
            this.labelObligatoryInfo.Location = new System.Drawing.Point(3, 281);
            this.labelObligatoryInfo.Name = "labelObligatoryInfo";
            this.labelObligatoryInfo.Size = new System.Drawing.Size(344, 13);
            this.labelObligatoryInfo.TabIndex = 53;
            this.labelObligatoryInfo.Text = "* -merkityt tiedot pakollisia tietokantaan tai KuntaGML:ään talletettaessa";
            // 
            // dateTimePickerNahtavilleloppu
            // 
            this.dateTimePickerNahtavilleloppu.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dateTimePickerNahtavilleloppu.Location = new System.Drawing.Point(311, 219);
            this.dateTimePickerNahtavilleloppu.Name = "dateTimePickerNahtavilleloppu";
            this.dateTimePickerNahtavilleloppu.Size = new System.Drawing.Size(103, 20);
            this.dateTimePickerNahtavilleloppu.TabIndex = 35;
            // 
            // dateTimePickerNahtavillealku
            // 
            this.dateTimePickerNahtavillealku.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dateTimePickerNahtavillealku.Location = new System.Drawing.Point(311, 193);
            this.dateTimePickerNahtavillealku.Name = "dateTimePickerNahtavillealku";
            this.dateTimePickerNahtavillealku.Size = new System.Drawing.Size(103, 20);
            this.dateTimePickerNahtavillealku.TabIndex = 34;
            // 
            // dateTimePickerVoimaantulo
            // 
            this.dateTimePickerVoimaantulo.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dateTimePickerVoimaantulo.Location = new System.Drawing.Point(91, 244);
            this.dateTimePickerVoimaantulo.Name = "dateTimePickerVoimaantulo";
            this.dateTimePickerVoimaantulo.Size = new System.Drawing.Size(96, 20);
            this.dateTimePickerVoimaantulo.TabIndex = 19;
            // 
            // dateTimePickerHyvaksyminen
            // 
            this.dateTimePickerHyvaksyminen.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dateTimePickerHyvaksyminen.Location = new System.Drawing.Point(91, 218);
            this.dateTimePickerHyvaksyminen.Name = "dateTimePickerHyvaksyminen";
            this.dateTimePickerHyvaksyminen.Size = new System.Drawing.Size(96, 20);
            this.dateTimePickerHyvaksyminen.TabIndex = 17;
            // 
            // dateTimePickerVireilletulo
            // 
            this.dateTimePickerVireilletulo.CustomFormat = " ";
            this.dateTimePickerVireilletulo.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dateTimePickerVireilletulo.Location = new System.Drawing.Point(91, 192);
            this.dateTimePickerVireilletulo.Name = "dateTimePickerVireilletulo";
            this.dateTimePickerVireilletulo.Size = new System.Drawing.Size(96, 20);
            this.dateTimePickerVireilletulo.TabIndex = 15;
            // 
            // AreaPlanInfoDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(629, 347);
            this.Controls.Add(this.labelObligatoryInfo);
            this.Controls.Add(this.comboBoxKieli2);
            this.Controls.Add(this.comboBoxKieli1);
            this.Controls.Add(this.comboBoxKaavanVaihe);
            this.Controls.Add(this.comboBoxKaavanTyyppi);
            this.Controls.Add(this.comboBoxMaarayskirjasto);
            this.Controls.Add(this.labelVersio);
            this.Controls.Add(this.textBoxVersio);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.dateTimePickerNahtavilleloppu);
            this.Controls.Add(this.labelKieli2);
            this.Controls.Add(this.dateTimePickerNahtavillealku);
            this.Controls.Add(this.labelNahtavilleloppu);
            this.Controls.Add(this.labelKieli1);
            this.Controls.Add(this.labelNahtavillealku);
            this.Controls.Add(this.labelKaavanTyyppi);
            this.Controls.Add(this.labelKaavanVaihe);
            this.Controls.Add(this.labelMaarayskirjasto);
            this.Controls.Add(this.textBoxMerkkikokoelma);
            this.Controls.Add(this.labelMerkkikokoelma);
            this.Controls.Add(this.textBoxKuntakoodi);
            this.Controls.Add(this.labelKuntakoodi);
            this.Controls.Add(this.labelVoimaantulo);
            this.Controls.Add(this.dateTimePickerVoimaantulo);
            this.Controls.Add(this.labelHyvaksyminen);
            this.Controls.Add(this.dateTimePickerHyvaksyminen);
            this.Controls.Add(this.textBoxHyvaksyja);
            this.Controls.Add(this.labelVireilletulo);
            this.Controls.Add(this.labelHyvaksyja);
            this.Controls.Add(this.dateTimePickerVireilletulo);
            this.Controls.Add(this.textBoxLaatija);
            this.Controls.Add(this.labelLaatija);
            this.Controls.Add(this.textBoxKaavanimi2);
            this.Controls.Add(this.labelKaavanimi2);
            this.Controls.Add(this.textBoxKaavanimi1);
            this.Controls.Add(this.labelKaavannimi1);
            this.Controls.Add(this.textBoxArkistotunnus);
            this.Controls.Add(this.labelArkistotunnus);
            this.Controls.Add(this.textBoxKaavatunnus);
            this.Controls.Add(this.labelKaavatunnus);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "AreaPlanInfoDialog";
            this.Text = "Asemakaavan yleistiedot";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelKieli2;
        private System.Windows.Forms.Label labelKieli1;
        private System.Windows.Forms.Label labelKaavatunnus;
        private System.Windows.Forms.TextBox textBoxKaavatunnus;
        private System.Windows.Forms.TextBox textBoxArkistotunnus;
        private System.Windows.Forms.Label labelArkistotunnus;
        private System.Windows.Forms.TextBox textBoxKaavanimi1;
        private System.Windows.Forms.Label labelKaavannimi1;
        private System.Windows.Forms.TextBox textBoxKaavanimi2;
        private System.Windows.Forms.Label labelKaavanimi2;
        private System.Windows.Forms.TextBox textBoxLaatija;
        private System.Windows.Forms.Label labelLaatija;
        private System.Windows.Forms.TextBox textBoxHyvaksyja;
        private System.Windows.Forms.Label labelHyvaksyja;
        private System.Windows.Forms.Label labelVoimaantulo;
        private DateTimePicker dateTimePickerVoimaantulo;
        private System.Windows.Forms.Label labelHyvaksyminen;
        private DateTimePicker dateTimePickerHyvaksyminen;
        private System.Windows.Forms.Label labelVireilletulo;
        private DateTimePicker dateTimePickerVireilletulo;
        private System.Windows.Forms.TextBox textBoxKuntakoodi;
        private System.Windows.Forms.Label labelKuntakoodi;
        private System.Windows.Forms.Label labelNahtavillealku;
        private System.Windows.Forms.Label labelNahtavilleloppu;
        private DateTimePicker dateTimePickerNahtavillealku;
        private DateTimePicker dateTimePickerNahtavilleloppu;
        private System.Windows.Forms.Label labelMaarayskirjasto;
        private System.Windows.Forms.TextBox textBoxMerkkikokoelma;
        private System.Windows.Forms.Label labelMerkkikokoelma;
        private System.Windows.Forms.Label labelKaavanTyyppi;
        private System.Windows.Forms.Label labelKaavanVaihe;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Label labelVersio;
        private System.Windows.Forms.TextBox textBoxVersio;
        private System.Windows.Forms.ComboBox comboBoxMaarayskirjasto;
        private System.Windows.Forms.ComboBox comboBoxKaavanTyyppi;
        private System.Windows.Forms.ComboBox comboBoxKaavanVaihe;
        private System.Windows.Forms.ComboBox comboBoxKieli1;
        private System.Windows.Forms.ComboBox comboBoxKieli2;
        private System.Windows.Forms.Label labelObligatoryInfo;
    }
}
