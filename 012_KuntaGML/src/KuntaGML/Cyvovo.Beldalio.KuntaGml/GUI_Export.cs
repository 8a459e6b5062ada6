/*
 * Runs a small dialog that turns an XML schema file into a binary schema-mapping file and checks
 * an existing binary against its schema. The two text boxes hold the only state between actions.
 * Each button handler reads their paths and creates its own Logger and SchemaValidator, so nothing
 * carries over between clicks. Export builds the mapping from the schema path and then writes it
 * to the binary path. Test Binary builds the mapping, loads the binary and compares the two roots.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace Cyvovo.Beldalio.KuntaGml
{
    public class SchemaExport : Form
    {
        private Button buttonCancel;
        private Button buttonOpenFileDialogXml;
        public TextBox textBoxXmlFileName;
        private Label label1;
        private Button buttonBinaryFile;
        public TextBox textBoxBinaryFile;
        private Label label2;
        private Button button1;
        private Button buttonTestBinary;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public SchemaExport()
        {
            InitializeComponent();
        }

        private void buttonOpenFileDialogXml_Click(object sender, EventArgs e)
        {
            // A new TextBox that is never added to the form goes in as the second target, so
            // whatever the helper writes there is not shown anywhere.
            CommonHelper.GetFileNameWithOpenFileDialogAndSetLogFile(textBoxXmlFileName, "XML Schema Files|*.xsd|All Files|*.*", new TextBox(), "");
        }

        private void button1_Click(object sender, EventArgs e)
        {
            CommonHelper.GetFileNameWithSaveFileDialogAndSetLogFile(textBoxBinaryFile, "XML Schema Files|*.bin|All Files|*.*", new TextBox(), "");
        }

        private void button1_Click_1(object sender, EventArgs e)
        {
            Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;          
        
            Logger log = new Logger(InternalDataBase.DbType.Unknown);
            SchemaValidator validator = new SchemaValidator(log);
            validator.BuildSchemaMapping(textBoxXmlFileName.Text);
            // Export writes the mapping that the preceding BuildSchemaMapping call left in this
            // same validator, so the build step must come first.
            if (validator.ExportSchemaMappingObject(textBoxBinaryFile.Text))
                MessageBox.Show("Export successful!");
            else
                MessageBox.Show("Export failed");

            Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        private void buttonTestBinary_Click(object sender, EventArgs e)
        {
            Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            Logger log = new Logger(InternalDataBase.DbType.Unknown);
            SchemaValidator validator = new SchemaValidator(log);
            // The mapping built from the schema is kept in root before the import, then compared
            // by Equals against the validator's Root after the import. A false import result is
            // reported as an empty binary.
            SchemaMapObject root = validator.BuildSchemaMapping(textBoxXmlFileName.Text);
            if (validator.ImportSchemaMappingObject(textBoxBinaryFile.Text))
            {
                if (root.Equals(validator.Root))
                    MessageBox.Show("Binary OK");
                else
                    MessageBox.Show("Binary doesn't match the schema file");
            }
            else
                MessageBox.Show("Binary was empty");

            Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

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
        /// <summary>
        /// The Export button is wired to button1_Click_1, and the binary "..." button is wired to
        /// button1_Click.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOpenFileDialogXml = new System.Windows.Forms.Button();
            this.textBoxXmlFileName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonBinaryFile = new System.Windows.Forms.Button();
            this.textBoxBinaryFile = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.buttonTestBinary = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonCancel.Location = new System.Drawing.Point(405, 117);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "Close";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOpenFileDialogXml
            // 
            this.buttonOpenFileDialogXml.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOpenFileDialogXml.Location = new System.Drawing.Point(453, 33);
            this.buttonOpenFileDialogXml.Name = "buttonOpenFileDialogXml";
            this.buttonOpenFileDialogXml.Size = new System.Drawing.Size(27, 23);
            this.buttonOpenFileDialogXml.TabIndex = 7;
            this.buttonOpenFileDialogXml.Text = "...";
            this.buttonOpenFileDialogXml.UseVisualStyleBackColor = true;
            this.buttonOpenFileDialogXml.Click += new System.EventHandler(this.buttonOpenFileDialogXml_Click);
            // 
            // textBoxXmlFileName
            // 
            this.textBoxXmlFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxXmlFileName.Location = new System.Drawing.Point(12, 35);
            this.textBoxXmlFileName.Name = "textBoxXmlFileName";
            this.textBoxXmlFileName.Size = new System.Drawing.Size(435, 20);
            this.textBoxXmlFileName.TabIndex = 6;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 17);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(68, 13);
            this.label1.TabIndex = 8;
            this.label1.Text = "Schema File:";
            // 
            // buttonBinaryFile
            // 
            this.buttonBinaryFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonBinaryFile.Location = new System.Drawing.Point(453, 77);
            this.buttonBinaryFile.Name = "buttonBinaryFile";
            this.buttonBinaryFile.Size = new System.Drawing.Size(27, 23);
            this.buttonBinaryFile.TabIndex = 10;
            this.buttonBinaryFile.Text = "...";
            this.buttonBinaryFile.UseVisualStyleBackColor = true;
            this.buttonBinaryFile.Click += new System.EventHandler(this.button1_Click);
            // 
            // textBoxBinaryFile
            // 
            this.textBoxBinaryFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxBinaryFile.Location = new System.Drawing.Point(12, 79);
            this.textBoxBinaryFile.Name = "textBoxBinaryFile";
            this.textBoxBinaryFile.Size = new System.Drawing.Size(435, 20);
            this.textBoxBinaryFile.TabIndex = 9;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(9, 61);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(92, 13);
            this.label2.TabIndex = 11;
            this.label2.Text = "Target Binary File:";
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.Location = new System.Drawing.Point(324, 117);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 12;
            this.button1.Text = "Export";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click_1);
            // 
            // buttonTestBinary
            // 
            this.buttonTestBinary.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonTestBinary.Location = new System.Drawing.Point(243, 117);
            this.buttonTestBinary.Name = "buttonTestBinary";
            this.buttonTestBinary.Size = new System.Drawing.Size(75, 23);
            this.buttonTestBinary.TabIndex = 13;
            this.buttonTestBinary.Text = "Test Binary";
            this.buttonTestBinary.UseVisualStyleBackColor = true;
            this.buttonTestBinary.Click += new System.EventHandler(this.buttonTestBinary_Click);
            // 
            // SchemaExport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(492, 152);
            this.Controls.Add(this.buttonTestBinary);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.buttonBinaryFile);
            this.Controls.Add(this.textBoxBinaryFile);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.buttonOpenFileDialogXml);
            this.Controls.Add(this.textBoxXmlFileName);
            this.Controls.Add(this.buttonCancel);
            this.Name = "SchemaExport";
            this.ShowIcon = false;
            this.Text = "SchemaExport";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
