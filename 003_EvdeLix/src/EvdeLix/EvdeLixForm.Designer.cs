namespace EvdeLix {
    public partial class EvdeLixForm : System.Windows.Forms.Form, JalveTia.WindowInterface  {
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EvdeLixForm));
            this.pbImagePic0 = new System.Windows.Forms.PictureBox();
            this.pbImagePic1 = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tbIntegrationTime = new System.Windows.Forms.TextBox();
            this.bttnTintSet = new System.Windows.Forms.Button();
            this.bttnTintGet = new System.Windows.Forms.Button();
            this.groupRegisters = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.bttnModulationFreqGet = new System.Windows.Forms.Button();
            this.tbModulationFreq = new System.Windows.Forms.TextBox();
            this.bttnModulationFreqSet = new System.Windows.Forms.Button();
            this.cbHdr = new System.Windows.Forms.CheckBox();
            this.cbAec = new System.Windows.Forms.CheckBox();
            this.bttnHelpTint = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.bttnFrameRateGet = new System.Windows.Forms.Button();
            this.tbFrameRate = new System.Windows.Forms.TextBox();
            this.bttnAECGet = new System.Windows.Forms.Button();
            this.bttnFrameRateSet = new System.Windows.Forms.Button();
            this.label8 = new System.Windows.Forms.Label();
            this.cbCustomRegHex3 = new System.Windows.Forms.CheckBox();
            this.cbCustomRegHex2 = new System.Windows.Forms.CheckBox();
            this.cbCustomRegHex1 = new System.Windows.Forms.CheckBox();
            this.cbCustomRegHex0 = new System.Windows.Forms.CheckBox();
            this.bttnHelpCustomRegs = new System.Windows.Forms.Button();
            this.comboCustomReg3 = new System.Windows.Forms.ComboBox();
            this.bttnCustomRegGet3 = new System.Windows.Forms.Button();
            this.tbCustomReg3 = new System.Windows.Forms.TextBox();
            this.bttnCustomRegSet3 = new System.Windows.Forms.Button();
            this.comboCustomReg2 = new System.Windows.Forms.ComboBox();
            this.bttnCustomRegGet2 = new System.Windows.Forms.Button();
            this.tbCustomReg2 = new System.Windows.Forms.TextBox();
            this.bttnCustomRegSet2 = new System.Windows.Forms.Button();
            this.comboCustomReg1 = new System.Windows.Forms.ComboBox();
            this.bttnCustomRegGet1 = new System.Windows.Forms.Button();
            this.tbCustomReg1 = new System.Windows.Forms.TextBox();
            this.bttnCustomRegSet1 = new System.Windows.Forms.Button();
            this.comboCustomReg0 = new System.Windows.Forms.ComboBox();
            this.bttnCustomRegGet0 = new System.Windows.Forms.Button();
            this.tbCustomReg0 = new System.Windows.Forms.TextBox();
            this.bttnCustomRegSet0 = new System.Windows.Forms.Button();
            this.timerBlinkControlInterface = new System.Windows.Forms.Timer(this.components);
            this.lblFrameCounter = new System.Windows.Forms.Label();
            this.groupDataAnalysis = new System.Windows.Forms.GroupBox();
            this.lbMouseHoverPos = new System.Windows.Forms.Label();
            this.lbMouseHoverValue = new System.Windows.Forms.Label();
            this.txtStatsFrameCount = new System.Windows.Forms.TextBox();
            this.lbMouseClickPos = new System.Windows.Forms.Label();
            this.bttnHelpAnalysis = new System.Windows.Forms.Button();
            this.label17 = new System.Windows.Forms.Label();
            this.lbChannelNames = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.lbClickSelectionPos = new System.Windows.Forms.Label();
            this.lbMouseClickValue = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label23 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.lbStatsStdDev = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.lbStatsAverage = new System.Windows.Forms.Label();
            this.numPic1Channel = new System.Windows.Forms.NumericUpDown();
            this.numPic0Channel = new System.Windows.Forms.NumericUpDown();
            this.label16 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.lbFramerateDrawnCaption = new System.Windows.Forms.Label();
            this.lbTempMain = new System.Windows.Forms.Label();
            this.lbTempLed = new System.Windows.Forms.Label();
            this.lbFrameRateDrawn = new System.Windows.Forms.Label();
            this.lbFrameRateReceived = new System.Windows.Forms.Label();
            this.groupDataHeader = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.lbFrameRateProduced = new System.Windows.Forms.Label();
            this.bttnHelpDataInterface = new System.Windows.Forms.Button();
            this.pbLogo = new System.Windows.Forms.PictureBox();
            this.groupDisplay = new System.Windows.Forms.GroupBox();
            this.cbPic1ColorMapSmooth = new System.Windows.Forms.CheckBox();
            this.cbPic0ColorMapSmooth = new System.Windows.Forms.CheckBox();
            this.cbPic1ColorMapAuto = new System.Windows.Forms.CheckBox();
            this.cbPic0ColorMapAuto = new System.Windows.Forms.CheckBox();
            this.lbColorMapAutoSmooth = new System.Windows.Forms.Label();
            this.bttnHelpDisplay = new System.Windows.Forms.Button();
            this.lbColorMapMax = new System.Windows.Forms.Label();
            this.tbPic1ColorMapMax = new System.Windows.Forms.TextBox();
            this.lbColorMapMin = new System.Windows.Forms.Label();
            this.tbPic1ColorMapMin = new System.Windows.Forms.TextBox();
            this.label18 = new System.Windows.Forms.Label();
            this.tbPic0ColorMapMax = new System.Windows.Forms.TextBox();
            this.tbPic0ColorMapMin = new System.Windows.Forms.TextBox();
            this.groupRegistersExt = new System.Windows.Forms.GroupBox();
            this.label24 = new System.Windows.Forms.Label();
            this.cbCustomRegAutoGet3 = new System.Windows.Forms.CheckBox();
            this.cbCustomRegAutoGet2 = new System.Windows.Forms.CheckBox();
            this.cbCustomRegAutoGet1 = new System.Windows.Forms.CheckBox();
            this.cbCustomRegAutoGet0 = new System.Windows.Forms.CheckBox();
            this.msShortcuts = new System.Windows.Forms.MenuStrip();
            this.tsmiShortcuts = new System.Windows.Forms.ToolStripMenuItem();
            this.itemReset = new System.Windows.Forms.ToolStripMenuItem();
            this.itemSaveRegMap = new System.Windows.Forms.ToolStripMenuItem();
            this.itemRestoreRegMap = new System.Windows.Forms.ToolStripMenuItem();
            this.itemSensorInfo = new System.Windows.Forms.ToolStripMenuItem();
            this.itemSetOffset = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiImage = new System.Windows.Forms.ToolStripMenuItem();
            this.itemSavePng = new System.Windows.Forms.ToolStripMenuItem();
            this.itemsave100PNGs = new System.Windows.Forms.ToolStripMenuItem();
            this.itemSaveJpeg = new System.Windows.Forms.ToolStripMenuItem();
            this.itemSetFrameMode = new System.Windows.Forms.ToolStripMenuItem();
            this.itemSetDistAmp = new System.Windows.Forms.ToolStripMenuItem();
            this.itemSetDistAmpFlags = new System.Windows.Forms.ToolStripMenuItem();
            this.itemSetXYZ = new System.Windows.Forms.ToolStripMenuItem();
            this.itemSetXYZAmp = new System.Windows.Forms.ToolStripMenuItem();
            this.itemSetDistAmpColor = new System.Windows.Forms.ToolStripMenuItem();
            this.itemSetXYZAmpFlags = new System.Windows.Forms.ToolStripMenuItem();
            this.itemSetRawPhases = new System.Windows.Forms.ToolStripMenuItem();
            this.itemSetIntensities = new System.Windows.Forms.ToolStripMenuItem();
            this.lbPic0Name = new System.Windows.Forms.Label();
            this.lbPic1Name = new System.Windows.Forms.Label();
            this.lbPic0Value = new System.Windows.Forms.Label();
            this.lbPic1Value = new System.Windows.Forms.Label();
            this.lbPic0ValueClick = new System.Windows.Forms.Label();
            this.lbPic1ValueClick = new System.Windows.Forms.Label();
            this.lbPic0ImageSize = new System.Windows.Forms.Label();
            this.lbPic1ImageSize = new System.Windows.Forms.Label();
            this.gb0 = new System.Windows.Forms.GroupBox();
            this.gb1 = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.pbImagePic0)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbImagePic1)).BeginInit();
            this.groupRegisters.SuspendLayout();
            this.groupDataAnalysis.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numPic1Channel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numPic0Channel)).BeginInit();
            this.groupDataHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbLogo)).BeginInit();
            this.groupDisplay.SuspendLayout();
            this.groupRegistersExt.SuspendLayout();
            this.gb0.SuspendLayout();
            this.gb1.SuspendLayout();
            this.msShortcuts.SuspendLayout();
            this.SuspendLayout();
            // 
            // pbImagePic0
            // 
            this.pbImagePic0.Location = new System.Drawing.Point(68, 24);
            this.pbImagePic0.Margin = new System.Windows.Forms.Padding(0);
            this.pbImagePic0.Name = "pbImagePic0";
            this.pbImagePic0.Size = new System.Drawing.Size(87, 51);
            this.pbImagePic0.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbImagePic0.TabIndex = 0;
            this.pbImagePic0.TabStop = false;
            this.pbImagePic0.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbImagePic0_MouseDown);
            this.pbImagePic0.MouseLeave += new System.EventHandler(this.pb_MouseLeave);
            this.pbImagePic0.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pb_MouseMove);
            this.pbImagePic0.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pbImagePic0_MouseUp);
            // 
            // pbImagePic1
            // 
            this.pbImagePic1.Location = new System.Drawing.Point(218, 24);
            this.pbImagePic1.Margin = new System.Windows.Forms.Padding(0);
            this.pbImagePic1.Name = "pbImagePic1";
            this.pbImagePic1.Size = new System.Drawing.Size(80, 51);
            this.pbImagePic1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbImagePic1.TabIndex = 1;
            this.pbImagePic1.TabStop = false;
            this.pbImagePic1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbImagePic0_MouseDown);
            this.pbImagePic1.MouseLeave += new System.EventHandler(this.pb_MouseLeave);
            this.pbImagePic1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pb_MouseMove);
            this.pbImagePic1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pbImagePic0_MouseUp);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(5, 70);
            this.label1.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(132, 17);
            this.label1.TabIndex = 1;
            this.label1.Text = "Integration time [µs]";
            // 
            // tbIntegrationTime
            // 
            this.tbIntegrationTime.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
            this.tbIntegrationTime.Location = new System.Drawing.Point(197, 65);
            this.tbIntegrationTime.Margin = new System.Windows.Forms.Padding(6, 2, 6, 2);
            this.tbIntegrationTime.Name = "tbIntegrationTime";
            this.tbIntegrationTime.Size = new System.Drawing.Size(74, 24);
            this.tbIntegrationTime.TabIndex = 2;
            this.tbIntegrationTime.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.tbIntegrationTime.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbTint_KeyDown);
            // 
            // bttnTintSet
            // 
            this.bttnTintSet.Location = new System.Drawing.Point(273, 62);
            this.bttnTintSet.Margin = new System.Windows.Forms.Padding(6, 2, 6, 2);
            this.bttnTintSet.Name = "bttnTintSet";
            this.bttnTintSet.Size = new System.Drawing.Size(40, 30);
            this.bttnTintSet.TabIndex = 8;
            this.bttnTintSet.Text = "Set";
            this.bttnTintSet.UseVisualStyleBackColor = true;
            this.bttnTintSet.Click += new System.EventHandler(this.bttnTintSet_Click);
            // 
            // bttnTintGet
            // 
            this.bttnTintGet.Location = new System.Drawing.Point(155, 62);
            this.bttnTintGet.Margin = new System.Windows.Forms.Padding(6, 2, 6, 2);
            this.bttnTintGet.Name = "bttnTintGet";
            this.bttnTintGet.Size = new System.Drawing.Size(40, 30);
            this.bttnTintGet.TabIndex = 7;
            this.bttnTintGet.Text = "Get";
            this.bttnTintGet.UseVisualStyleBackColor = true;
            this.bttnTintGet.Click += new System.EventHandler(this.bttnTintGet_Click);
            // 
            // groupRegisters
            // 
            this.groupRegisters.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.groupRegisters.Controls.Add(this.label3);
            this.groupRegisters.Controls.Add(this.bttnModulationFreqGet);
            this.groupRegisters.Controls.Add(this.tbModulationFreq);
            this.groupRegisters.Controls.Add(this.bttnModulationFreqSet);
            this.groupRegisters.Controls.Add(this.cbHdr);
            this.groupRegisters.Controls.Add(this.cbAec);
            this.groupRegisters.Controls.Add(this.bttnHelpTint);
            this.groupRegisters.Controls.Add(this.label4);
            this.groupRegisters.Controls.Add(this.bttnFrameRateGet);
            this.groupRegisters.Controls.Add(this.label1);
            this.groupRegisters.Controls.Add(this.tbFrameRate);
            this.groupRegisters.Controls.Add(this.bttnAECGet);
            this.groupRegisters.Controls.Add(this.bttnTintGet);
            this.groupRegisters.Controls.Add(this.bttnFrameRateSet);
            this.groupRegisters.Controls.Add(this.tbIntegrationTime);
            this.groupRegisters.Controls.Add(this.bttnTintSet);
            this.groupRegisters.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupRegisters.Location = new System.Drawing.Point(254, 307);
            this.groupRegisters.Margin = new System.Windows.Forms.Padding(6, 2, 6, 2);
            this.groupRegisters.Name = "groupRegisters";
            this.groupRegisters.Padding = new System.Windows.Forms.Padding(6, 2, 6, 2);
            this.groupRegisters.Size = new System.Drawing.Size(320, 162);
            this.groupRegisters.TabIndex = 6;
            this.groupRegisters.TabStop = false;
            this.groupRegisters.Text = "Basic registers";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(5, 134);
            this.label3.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(150, 17);
            this.label3.TabIndex = 24;
            this.label3.Text = "Modulation Freq [MHz]";
            // 
            // bttnModulationFreqGet
            // 
            this.bttnModulationFreqGet.Location = new System.Drawing.Point(155, 126);
            this.bttnModulationFreqGet.Margin = new System.Windows.Forms.Padding(6, 2, 6, 2);
            this.bttnModulationFreqGet.Name = "bttnModulationFreqGet";
            this.bttnModulationFreqGet.Size = new System.Drawing.Size(40, 30);
            this.bttnModulationFreqGet.TabIndex = 27;
            this.bttnModulationFreqGet.Text = "Get";
            this.bttnModulationFreqGet.UseVisualStyleBackColor = true;
            this.bttnModulationFreqGet.Click += new System.EventHandler(this.bttnModulationFreqGet_Click);
            // 
            // tbModulationFreq
            // 
            this.tbModulationFreq.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
            this.tbModulationFreq.Location = new System.Drawing.Point(197, 129);
            this.tbModulationFreq.Margin = new System.Windows.Forms.Padding(6, 2, 6, 2);
            this.tbModulationFreq.Name = "tbModulationFreq";
            this.tbModulationFreq.Size = new System.Drawing.Size(74, 24);
            this.tbModulationFreq.TabIndex = 25;
            this.tbModulationFreq.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.tbModulationFreq.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbModulationFreq_KeyDown);
            // 
            // bttnModulationFreqSet
            // 
            this.bttnModulationFreqSet.Location = new System.Drawing.Point(273, 126);
            this.bttnModulationFreqSet.Margin = new System.Windows.Forms.Padding(6, 2, 6, 2);
            this.bttnModulationFreqSet.Name = "bttnModulationFreqSet";
            this.bttnModulationFreqSet.Size = new System.Drawing.Size(40, 30);
            this.bttnModulationFreqSet.TabIndex = 26;
            this.bttnModulationFreqSet.Text = "Set";
            this.bttnModulationFreqSet.UseVisualStyleBackColor = true;
            this.bttnModulationFreqSet.Click += new System.EventHandler(this.bttnModulationFreqSet_Click);
            // 
            // cbHdr
            // 
            this.cbHdr.AutoSize = true;
            this.cbHdr.Enabled = false;
            this.cbHdr.Location = new System.Drawing.Point(147, 35);
            this.cbHdr.Name = "cbHdr";
            this.cbHdr.Size = new System.Drawing.Size(57, 21);
            this.cbHdr.TabIndex = 23;
            this.cbHdr.Text = "HDR";
            this.cbHdr.UseVisualStyleBackColor = true;
            this.cbHdr.CheckedChanged += new System.EventHandler(this.cbHdr_CheckedChanged);
            // 
            // cbAec
            // 
            this.cbAec.AutoSize = true;
            this.cbAec.Location = new System.Drawing.Point(9, 35);
            this.cbAec.Name = "cbAec";
            this.cbAec.Size = new System.Drawing.Size(118, 21);
            this.cbAec.TabIndex = 22;
            this.cbAec.Text = "Auto exposure";
            this.cbAec.UseVisualStyleBackColor = true;
            this.cbAec.CheckedChanged += new System.EventHandler(this.cbAec_CheckedChanged);
            // 
            // bttnHelpTint
            // 
            this.bttnHelpTint.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bttnHelpTint.Location = new System.Drawing.Point(287, 1);
            this.bttnHelpTint.Margin = new System.Windows.Forms.Padding(0);
            this.bttnHelpTint.Name = "bttnHelpTint";
            this.bttnHelpTint.Size = new System.Drawing.Size(26, 26);
            this.bttnHelpTint.TabIndex = 21;
            this.bttnHelpTint.Text = "?";
            this.bttnHelpTint.UseVisualStyleBackColor = true;
            this.bttnHelpTint.Click += new System.EventHandler(this.bttnHelpBasicRegisters_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(5, 102);
            this.label4.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(106, 17);
            this.label4.TabIndex = 2;
            this.label4.Text = "Frame rate [Hz]";
            // 
            // bttnFrameRateGet
            // 
            this.bttnFrameRateGet.Location = new System.Drawing.Point(155, 94);
            this.bttnFrameRateGet.Margin = new System.Windows.Forms.Padding(6, 2, 6, 2);
            this.bttnFrameRateGet.Name = "bttnFrameRateGet";
            this.bttnFrameRateGet.Size = new System.Drawing.Size(40, 30);
            this.bttnFrameRateGet.TabIndex = 5;
            this.bttnFrameRateGet.Text = "Get";
            this.bttnFrameRateGet.UseVisualStyleBackColor = true;
            this.bttnFrameRateGet.Click += new System.EventHandler(this.bttnFrameRateGet_Click);
            // 
            // tbFrameRate
            // 
            this.tbFrameRate.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
            this.tbFrameRate.Location = new System.Drawing.Point(197, 97);
            this.tbFrameRate.Margin = new System.Windows.Forms.Padding(6, 2, 6, 2);
            this.tbFrameRate.Name = "tbFrameRate";
            this.tbFrameRate.Size = new System.Drawing.Size(74, 24);
            this.tbFrameRate.TabIndex = 3;
            this.tbFrameRate.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.tbFrameRate.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbFrameRate_KeyDown);
            // 
            // bttnAECGet
            // 
            this.bttnAECGet.Location = new System.Drawing.Point(273, 30);
            this.bttnAECGet.Margin = new System.Windows.Forms.Padding(6, 2, 6, 2);
            this.bttnAECGet.Name = "bttnAECGet";
            this.bttnAECGet.Size = new System.Drawing.Size(40, 30);
            this.bttnAECGet.TabIndex = 7;
            this.bttnAECGet.Text = "Get";
            this.bttnAECGet.UseVisualStyleBackColor = true;
            this.bttnAECGet.Click += new System.EventHandler(this.bttnExposureGet_Click);
            // 
            // bttnFrameRateSet
            // 
            this.bttnFrameRateSet.Location = new System.Drawing.Point(273, 94);
            this.bttnFrameRateSet.Margin = new System.Windows.Forms.Padding(6, 2, 6, 2);
            this.bttnFrameRateSet.Name = "bttnFrameRateSet";
            this.bttnFrameRateSet.Size = new System.Drawing.Size(40, 30);
            this.bttnFrameRateSet.TabIndex = 4;
            this.bttnFrameRateSet.Text = "Set";
            this.bttnFrameRateSet.UseVisualStyleBackColor = true;
            this.bttnFrameRateSet.Click += new System.EventHandler(this.bttnFrameRateSet_Click);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(432, 10);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(31, 18);
            this.label8.TabIndex = 26;
            this.label8.Text = "hex";
            // 
            // cbCustomRegHex3
            // 
            this.cbCustomRegHex3.AutoSize = true;
            this.cbCustomRegHex3.Location = new System.Drawing.Point(440, 110);
            this.cbCustomRegHex3.Margin = new System.Windows.Forms.Padding(0);
            this.cbCustomRegHex3.Name = "cbCustomRegHex3";
            this.cbCustomRegHex3.Size = new System.Drawing.Size(15, 14);
            this.cbCustomRegHex3.TabIndex = 23;
            this.cbCustomRegHex3.UseVisualStyleBackColor = true;
            // 
            // cbCustomRegHex2
            // 
            this.cbCustomRegHex2.AutoSize = true;
            this.cbCustomRegHex2.Location = new System.Drawing.Point(440, 88);
            this.cbCustomRegHex2.Margin = new System.Windows.Forms.Padding(0);
            this.cbCustomRegHex2.Name = "cbCustomRegHex2";
            this.cbCustomRegHex2.Size = new System.Drawing.Size(15, 14);
            this.cbCustomRegHex2.TabIndex = 23;
            this.cbCustomRegHex2.UseVisualStyleBackColor = true;
            // 
            // cbCustomRegHex1
            // 
            this.cbCustomRegHex1.AutoSize = true;
            this.cbCustomRegHex1.Location = new System.Drawing.Point(440, 67);
            this.cbCustomRegHex1.Margin = new System.Windows.Forms.Padding(0);
            this.cbCustomRegHex1.Name = "cbCustomRegHex1";
            this.cbCustomRegHex1.Size = new System.Drawing.Size(15, 14);
            this.cbCustomRegHex1.TabIndex = 23;
            this.cbCustomRegHex1.UseVisualStyleBackColor = true;
            // 
            // cbCustomRegHex0
            // 
            this.cbCustomRegHex0.AutoSize = true;
            this.cbCustomRegHex0.Location = new System.Drawing.Point(440, 38);
            this.cbCustomRegHex0.Margin = new System.Windows.Forms.Padding(0);
            this.cbCustomRegHex0.Name = "cbCustomRegHex0";
            this.cbCustomRegHex0.Size = new System.Drawing.Size(15, 14);
            this.cbCustomRegHex0.TabIndex = 23;
            this.cbCustomRegHex0.UseVisualStyleBackColor = true;
            // 
            // bttnHelpCustomRegs
            // 
            this.bttnHelpCustomRegs.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bttnHelpCustomRegs.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bttnHelpCustomRegs.Location = new System.Drawing.Point(752, 1);
            this.bttnHelpCustomRegs.Margin = new System.Windows.Forms.Padding(0);
            this.bttnHelpCustomRegs.Name = "bttnHelpCustomRegs";
            this.bttnHelpCustomRegs.Size = new System.Drawing.Size(26, 26);
            this.bttnHelpCustomRegs.TabIndex = 22;
            this.bttnHelpCustomRegs.Text = "?";
            this.bttnHelpCustomRegs.UseVisualStyleBackColor = true;
            this.bttnHelpCustomRegs.Click += new System.EventHandler(this.bttnHelpCustomRegs_Click);
            // 
            // comboCustomReg3
            // 
            this.comboCustomReg3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboCustomReg3.FormattingEnabled = true;
            this.comboCustomReg3.Location = new System.Drawing.Point(15, 108);
            this.comboCustomReg3.Name = "comboCustomReg3";
            this.comboCustomReg3.Size = new System.Drawing.Size(328, 21);
            this.comboCustomReg3.TabIndex = 20;
            this.comboCustomReg3.TextChanged += new System.EventHandler(this.comboCustomReg3_TextChanged);
            this.comboCustomReg3.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbCustomRegAddr3_KeyDown);
            // 
            // bttnCustomRegGet3
            // 
            this.bttnCustomRegGet3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bttnCustomRegGet3.Location = new System.Drawing.Point(391, 108);
            this.bttnCustomRegGet3.Margin = new System.Windows.Forms.Padding(0);
            this.bttnCustomRegGet3.Name = "bttnCustomRegGet3";
            this.bttnCustomRegGet3.Size = new System.Drawing.Size(40, 21);
            this.bttnCustomRegGet3.TabIndex = 19;
            this.bttnCustomRegGet3.Text = "Get";
            this.bttnCustomRegGet3.UseVisualStyleBackColor = true;
            this.bttnCustomRegGet3.Click += new System.EventHandler(this.bttnCustomRegGet_Click);
            // 
            // tbCustomReg3
            // 
            this.tbCustomReg3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.tbCustomReg3.Location = new System.Drawing.Point(462, 108);
            this.tbCustomReg3.Margin = new System.Windows.Forms.Padding(6, 2, 6, 2);
            this.tbCustomReg3.Name = "tbCustomReg3";
            this.tbCustomReg3.Size = new System.Drawing.Size(257, 21);
            this.tbCustomReg3.TabIndex = 17;
            this.tbCustomReg3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.tbCustomReg3.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbCustomRegValue3_KeyDown);
            // 
            // bttnCustomRegSet3
            // 
            this.bttnCustomRegSet3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bttnCustomRegSet3.Location = new System.Drawing.Point(729, 108);
            this.bttnCustomRegSet3.Margin = new System.Windows.Forms.Padding(0);
            this.bttnCustomRegSet3.Name = "bttnCustomRegSet3";
            this.bttnCustomRegSet3.Size = new System.Drawing.Size(40, 21);
            this.bttnCustomRegSet3.TabIndex = 18;
            this.bttnCustomRegSet3.Text = "Set";
            this.bttnCustomRegSet3.UseVisualStyleBackColor = true;
            this.bttnCustomRegSet3.Click += new System.EventHandler(this.bttnCustomRegSet_Click);
            // 
            // comboCustomReg2
            // 
            this.comboCustomReg2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboCustomReg2.FormattingEnabled = true;
            this.comboCustomReg2.Location = new System.Drawing.Point(15, 86);
            this.comboCustomReg2.Name = "comboCustomReg2";
            this.comboCustomReg2.Size = new System.Drawing.Size(328, 21);
            this.comboCustomReg2.TabIndex = 16;
            this.comboCustomReg2.TextChanged += new System.EventHandler(this.comboCustomReg2_TextChanged);
            this.comboCustomReg2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbCustomRegAddr2_KeyDown);
            // 
            // bttnCustomRegGet2
            // 
            this.bttnCustomRegGet2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bttnCustomRegGet2.Location = new System.Drawing.Point(391, 86);
            this.bttnCustomRegGet2.Margin = new System.Windows.Forms.Padding(0);
            this.bttnCustomRegGet2.Name = "bttnCustomRegGet2";
            this.bttnCustomRegGet2.Size = new System.Drawing.Size(40, 21);
            this.bttnCustomRegGet2.TabIndex = 15;
            this.bttnCustomRegGet2.Text = "Get";
            this.bttnCustomRegGet2.UseVisualStyleBackColor = true;
            this.bttnCustomRegGet2.Click += new System.EventHandler(this.bttnCustomRegGet_Click);
            // 
            // tbCustomReg2
            // 
            this.tbCustomReg2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.tbCustomReg2.Location = new System.Drawing.Point(462, 86);
            this.tbCustomReg2.Margin = new System.Windows.Forms.Padding(6, 2, 6, 2);
            this.tbCustomReg2.Name = "tbCustomReg2";
            this.tbCustomReg2.Size = new System.Drawing.Size(257, 21);
            this.tbCustomReg2.TabIndex = 13;
            this.tbCustomReg2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.tbCustomReg2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbCustomRegValue2_KeyDown);
            // 
            // bttnCustomRegSet2
            // 
            this.bttnCustomRegSet2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bttnCustomRegSet2.Location = new System.Drawing.Point(729, 86);
            this.bttnCustomRegSet2.Margin = new System.Windows.Forms.Padding(0);
            this.bttnCustomRegSet2.Name = "bttnCustomRegSet2";
            this.bttnCustomRegSet2.Size = new System.Drawing.Size(40, 21);
            this.bttnCustomRegSet2.TabIndex = 14;
            this.bttnCustomRegSet2.Text = "Set";
            this.bttnCustomRegSet2.UseVisualStyleBackColor = true;
            this.bttnCustomRegSet2.Click += new System.EventHandler(this.bttnCustomRegSet_Click);
            // 
            // comboCustomReg1
            // 
            this.comboCustomReg1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboCustomReg1.FormattingEnabled = true;
            this.comboCustomReg1.Location = new System.Drawing.Point(15, 64);
            this.comboCustomReg1.Name = "comboCustomReg1";
            this.comboCustomReg1.Size = new System.Drawing.Size(328, 21);
            this.comboCustomReg1.TabIndex = 12;
            this.comboCustomReg1.TextChanged += new System.EventHandler(this.comboCustomReg1_TextChanged);
            this.comboCustomReg1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbCustomRegAddr1_KeyDown);
            // 
            // bttnCustomRegGet1
            // 
            this.bttnCustomRegGet1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bttnCustomRegGet1.Location = new System.Drawing.Point(391, 64);
            this.bttnCustomRegGet1.Margin = new System.Windows.Forms.Padding(0);
            this.bttnCustomRegGet1.Name = "bttnCustomRegGet1";
            this.bttnCustomRegGet1.Size = new System.Drawing.Size(40, 21);
            this.bttnCustomRegGet1.TabIndex = 11;
            this.bttnCustomRegGet1.Text = "Get";
            this.bttnCustomRegGet1.UseVisualStyleBackColor = true;
            this.bttnCustomRegGet1.Click += new System.EventHandler(this.bttnCustomRegGet_Click);
            // 
            // tbCustomReg1
            // 
            this.tbCustomReg1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.tbCustomReg1.Location = new System.Drawing.Point(462, 64);
            this.tbCustomReg1.Margin = new System.Windows.Forms.Padding(6, 2, 6, 2);
            this.tbCustomReg1.Name = "tbCustomReg1";
            this.tbCustomReg1.Size = new System.Drawing.Size(257, 21);
            this.tbCustomReg1.TabIndex = 9;
            this.tbCustomReg1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.tbCustomReg1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbCustomRegValue1_KeyDown);
            // 
            // bttnCustomRegSet1
            // 
            this.bttnCustomRegSet1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bttnCustomRegSet1.Location = new System.Drawing.Point(729, 64);
            this.bttnCustomRegSet1.Margin = new System.Windows.Forms.Padding(0);
            this.bttnCustomRegSet1.Name = "bttnCustomRegSet1";
            this.bttnCustomRegSet1.Size = new System.Drawing.Size(40, 21);
            this.bttnCustomRegSet1.TabIndex = 10;
            this.bttnCustomRegSet1.Text = "Set";
            this.bttnCustomRegSet1.UseVisualStyleBackColor = true;
            this.bttnCustomRegSet1.Click += new System.EventHandler(this.bttnCustomRegSet_Click);
            // 
            // comboCustomReg0
            // 
            this.comboCustomReg0.Location = new System.Drawing.Point(15, 35);
            this.comboCustomReg0.Name = "comboCustomReg0";
            this.comboCustomReg0.Size = new System.Drawing.Size(328, 26);
            this.comboCustomReg0.TabIndex = 8;
            this.comboCustomReg0.TextChanged += new System.EventHandler(this.comboCustomReg0_TextChanged);
            this.comboCustomReg0.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbCustomRegAddr0_KeyDown);
            // 
            // bttnCustomRegGet0
            // 
            this.bttnCustomRegGet0.Location = new System.Drawing.Point(391, 32);
            this.bttnCustomRegGet0.Margin = new System.Windows.Forms.Padding(6, 2, 6, 2);
            this.bttnCustomRegGet0.Name = "bttnCustomRegGet0";
            this.bttnCustomRegGet0.Size = new System.Drawing.Size(40, 30);
            this.bttnCustomRegGet0.TabIndex = 5;
            this.bttnCustomRegGet0.Text = "Get";
            this.bttnCustomRegGet0.UseVisualStyleBackColor = true;
            this.bttnCustomRegGet0.Click += new System.EventHandler(this.bttnCustomRegGet_Click);
            // 
            // tbCustomReg0
            // 
            this.tbCustomReg0.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
            this.tbCustomReg0.Location = new System.Drawing.Point(462, 35);
            this.tbCustomReg0.Margin = new System.Windows.Forms.Padding(6, 2, 6, 2);
            this.tbCustomReg0.Name = "tbCustomReg0";
            this.tbCustomReg0.Size = new System.Drawing.Size(257, 24);
            this.tbCustomReg0.TabIndex = 3;
            this.tbCustomReg0.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.tbCustomReg0.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbCustomRegValue0_KeyDown);
            // 
            // bttnCustomRegSet0
            // 
            this.bttnCustomRegSet0.Location = new System.Drawing.Point(729, 32);
            this.bttnCustomRegSet0.Margin = new System.Windows.Forms.Padding(6, 2, 6, 2);
            this.bttnCustomRegSet0.Name = "bttnCustomRegSet0";
            this.bttnCustomRegSet0.Size = new System.Drawing.Size(40, 30);
            this.bttnCustomRegSet0.TabIndex = 4;
            this.bttnCustomRegSet0.Text = "Set";
            this.bttnCustomRegSet0.UseVisualStyleBackColor = true;
            this.bttnCustomRegSet0.Click += new System.EventHandler(this.bttnCustomRegSet_Click);
            // 
            // timerBlinkControlInterface
            // 
            this.timerBlinkControlInterface.Enabled = true;
            this.timerBlinkControlInterface.Interval = 50;
            this.timerBlinkControlInterface.Tick += new System.EventHandler(this.timerBlinkControlInterface_Tick);
            // 
            // lblFrameCounter
            // 
            this.lblFrameCounter.AutoSize = true;
            this.lblFrameCounter.Location = new System.Drawing.Point(156, 21);
            this.lblFrameCounter.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFrameCounter.Name = "lblFrameCounter";
            this.lblFrameCounter.Size = new System.Drawing.Size(16, 17);
            this.lblFrameCounter.TabIndex = 10;
            this.lblFrameCounter.Text = "0";
            this.lblFrameCounter.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // groupDataAnalysis
            // 
            this.groupDataAnalysis.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.groupDataAnalysis.Controls.Add(this.lbMouseHoverPos);
            this.groupDataAnalysis.Controls.Add(this.lbMouseHoverValue);
            this.groupDataAnalysis.Controls.Add(this.txtStatsFrameCount);
            this.groupDataAnalysis.Controls.Add(this.lbMouseClickPos);
            this.groupDataAnalysis.Controls.Add(this.bttnHelpAnalysis);
            this.groupDataAnalysis.Controls.Add(this.label17);
            this.groupDataAnalysis.Controls.Add(this.lbChannelNames);
            this.groupDataAnalysis.Controls.Add(this.label10);
            this.groupDataAnalysis.Controls.Add(this.lbClickSelectionPos);
            this.groupDataAnalysis.Controls.Add(this.lbMouseClickValue);
            this.groupDataAnalysis.Controls.Add(this.label7);
            this.groupDataAnalysis.Controls.Add(this.label23);
            this.groupDataAnalysis.Controls.Add(this.label6);
            this.groupDataAnalysis.Controls.Add(this.lbStatsStdDev);
            this.groupDataAnalysis.Controls.Add(this.label20);
            this.groupDataAnalysis.Controls.Add(this.label5);
            this.groupDataAnalysis.Controls.Add(this.lbStatsAverage);
            this.groupDataAnalysis.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupDataAnalysis.Location = new System.Drawing.Point(7, 150);
            this.groupDataAnalysis.Margin = new System.Windows.Forms.Padding(4);
            this.groupDataAnalysis.Name = "groupDataAnalysis";
            this.groupDataAnalysis.Padding = new System.Windows.Forms.Padding(4);
            this.groupDataAnalysis.Size = new System.Drawing.Size(784, 139);
            this.groupDataAnalysis.TabIndex = 11;
            this.groupDataAnalysis.TabStop = false;
            this.groupDataAnalysis.Text = "Data analysis";
            // 
            // lbMouseHoverPos
            // 
            this.lbMouseHoverPos.AutoSize = true;
            this.lbMouseHoverPos.Location = new System.Drawing.Point(192, 19);
            this.lbMouseHoverPos.Name = "lbMouseHoverPos";
            this.lbMouseHoverPos.Size = new System.Drawing.Size(46, 17);
            this.lbMouseHoverPos.TabIndex = 23;
            this.lbMouseHoverPos.Text = "(#, #):";
            //
            // lbMouseHoverValue
            // 
            this.lbMouseHoverValue.AutoSize = true;
            this.lbMouseHoverValue.Location = new System.Drawing.Point(103, 42);
            this.lbMouseHoverValue.Name = "lbMouseHoverValue";
            this.lbMouseHoverValue.Size = new System.Drawing.Size(28, 17);
            this.lbMouseHoverValue.TabIndex = 23;
            this.lbMouseHoverValue.Text = "0.0";
            //
            // txtStatsFrameCount
            // 
            this.txtStatsFrameCount.Location = new System.Drawing.Point(604, 16);
            this.txtStatsFrameCount.Name = "txtStatsFrameCount";
            this.txtStatsFrameCount.Size = new System.Drawing.Size(35, 23);
            this.txtStatsFrameCount.TabIndex = 14;
            this.txtStatsFrameCount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtStatsFrameCount.TextChanged += new System.EventHandler(this.txtStatsFrameCount_TextChanged);
            // 
            // lbMouseClickPos
            // 
            this.lbMouseClickPos.AutoSize = true;
            this.lbMouseClickPos.Location = new System.Drawing.Point(393, 19);
            this.lbMouseClickPos.Name = "lbMouseClickPos";
            this.lbMouseClickPos.Size = new System.Drawing.Size(46, 17);
            this.lbMouseClickPos.TabIndex = 23;
            this.lbMouseClickPos.Text = "(#, #):";
            //
            // bttnHelpAnalysis
            // 
            this.bttnHelpAnalysis.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bttnHelpAnalysis.Location = new System.Drawing.Point(752, 0);
            this.bttnHelpAnalysis.Margin = new System.Windows.Forms.Padding(0);
            this.bttnHelpAnalysis.Name = "bttnHelpAnalysis";
            this.bttnHelpAnalysis.Size = new System.Drawing.Size(26, 26);
            this.bttnHelpAnalysis.TabIndex = 22;
            this.bttnHelpAnalysis.Text = "?";
            this.bttnHelpAnalysis.UseVisualStyleBackColor = true;
            this.bttnHelpAnalysis.Click += new System.EventHandler(this.bttnHelpAnalysis_Click);
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(10, 19);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(64, 17);
            this.label17.TabIndex = 23;
            this.label17.Text = "Channel:";
            //
            // lbChannelNames
            // 
            this.lbChannelNames.AutoSize = true;
            this.lbChannelNames.Location = new System.Drawing.Point(10, 42);
            this.lbChannelNames.Name = "lbChannelNames";
            this.lbChannelNames.Size = new System.Drawing.Size(38, 17);
            this.lbChannelNames.TabIndex = 23;
            this.lbChannelNames.Text = "N.a.:";
            //
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(103, 19);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(94, 17);
            this.label10.TabIndex = 23;
            this.label10.Text = "Mouse hover:";
            //
            // lbClickSelectionPos
            // 
            this.lbClickSelectionPos.AutoSize = true;
            this.lbClickSelectionPos.Location = new System.Drawing.Point(293, 19);
            this.lbClickSelectionPos.Name = "lbClickSelectionPos";
            this.lbClickSelectionPos.Size = new System.Drawing.Size(103, 17);
            this.lbClickSelectionPos.TabIndex = 23;
            this.lbClickSelectionPos.Text = "Click/Selection:";
            //
            // lbMouseClickValue
            // 
            this.lbMouseClickValue.AutoSize = true;
            this.lbMouseClickValue.Location = new System.Drawing.Point(372, 42);
            this.lbMouseClickValue.Name = "lbMouseClickValue";
            this.lbMouseClickValue.Size = new System.Drawing.Size(28, 17);
            this.lbMouseClickValue.TabIndex = 23;
            this.lbMouseClickValue.Text = "0.0";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(643, 19);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(51, 17);
            this.label7.TabIndex = 21;
            this.label7.Text = "frames";
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(523, 19);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(82, 17);
            this.label23.TabIndex = 21;
            this.label23.Text = "Sliding over";
            //
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(643, 42);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(58, 17);
            this.label6.TabIndex = 23;
            this.label6.Text = "StdDev:";
            //
            // lbStatsStdDev
            // 
            this.lbStatsStdDev.AutoSize = true;
            this.lbStatsStdDev.Location = new System.Drawing.Point(701, 42);
            this.lbStatsStdDev.Name = "lbStatsStdDev";
            this.lbStatsStdDev.Size = new System.Drawing.Size(28, 17);
            this.lbStatsStdDev.TabIndex = 23;
            this.lbStatsStdDev.Text = "0.0";
            //
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(293, 42);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(81, 17);
            this.label20.TabIndex = 23;
            this.label20.Text = "Current val:";
            //
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(523, 42);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(36, 17);
            this.label5.TabIndex = 23;
            this.label5.Text = "Avg:";
            //
            // lbStatsAverage
            // 
            this.lbStatsAverage.AutoSize = true;
            this.lbStatsAverage.Location = new System.Drawing.Point(559, 42);
            this.lbStatsAverage.Name = "lbStatsAverage";
            this.lbStatsAverage.Size = new System.Drawing.Size(28, 17);
            this.lbStatsAverage.TabIndex = 23;
            this.lbStatsAverage.Text = "0.0";
            //
            // numPic1Channel
            // 
            this.numPic1Channel.Location = new System.Drawing.Point(177, 36);
            this.numPic1Channel.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numPic1Channel.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.numPic1Channel.Name = "numPic1Channel";
            this.numPic1Channel.Size = new System.Drawing.Size(50, 23);
            this.numPic1Channel.TabIndex = 22;
            this.numPic1Channel.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.numPic1Channel.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numPic1Channel.ValueChanged += new System.EventHandler(this.numPic1Channel_ValueChanged);
            // 
            // numPic0Channel
            // 
            this.numPic0Channel.Location = new System.Drawing.Point(117, 36);
            this.numPic0Channel.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numPic0Channel.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.numPic0Channel.Name = "numPic0Channel";
            this.numPic0Channel.Size = new System.Drawing.Size(50, 23);
            this.numPic0Channel.TabIndex = 1;
            this.numPic0Channel.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.numPic0Channel.ValueChanged += new System.EventHandler(this.numPic0Channel_ValueChanged);
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(12, 21);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(60, 17);
            this.label16.TabIndex = 18;
            this.label16.Text = "Frame #";
            //
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(268, 21);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(118, 17);
            this.label12.TabIndex = 17;
            this.label12.Text = "Fps received [Hz]";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(511, 43);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(143, 17);
            this.label15.TabIndex = 16;
            this.label15.Text = "Temp. main [°C] / [°F]";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(511, 21);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(132, 17);
            this.label13.TabIndex = 16;
            this.label13.Text = "Temp. led [°C] / [°F]";
            // 
            // lbFramerateDrawnCaption
            // 
            this.lbFramerateDrawnCaption.AutoSize = true;
            this.lbFramerateDrawnCaption.Location = new System.Drawing.Point(268, 43);
            this.lbFramerateDrawnCaption.Name = "lbFramerateDrawnCaption";
            this.lbFramerateDrawnCaption.Size = new System.Drawing.Size(124, 17);
            this.lbFramerateDrawnCaption.TabIndex = 15;
            this.lbFramerateDrawnCaption.Text = "Fps displayed [Hz]";
            // 
            // lbTempMain
            // 
            this.lbTempMain.AutoSize = true;
            this.lbTempMain.Location = new System.Drawing.Point(666, 43);
            this.lbTempMain.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbTempMain.Name = "lbTempMain";
            this.lbTempMain.Size = new System.Drawing.Size(16, 17);
            this.lbTempMain.TabIndex = 13;
            this.lbTempMain.Text = "0";
            this.lbTempMain.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lbTempLed
            // 
            this.lbTempLed.AutoSize = true;
            this.lbTempLed.Location = new System.Drawing.Point(666, 21);
            this.lbTempLed.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbTempLed.Name = "lbTempLed";
            this.lbTempLed.Size = new System.Drawing.Size(16, 17);
            this.lbTempLed.TabIndex = 13;
            this.lbTempLed.Text = "0";
            this.lbTempLed.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lbFrameRateDrawn
            // 
            this.lbFrameRateDrawn.AutoSize = true;
            this.lbFrameRateDrawn.Location = new System.Drawing.Point(406, 43);
            this.lbFrameRateDrawn.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbFrameRateDrawn.Name = "lbFrameRateDrawn";
            this.lbFrameRateDrawn.Size = new System.Drawing.Size(16, 17);
            this.lbFrameRateDrawn.TabIndex = 13;
            this.lbFrameRateDrawn.Text = "0";
            this.lbFrameRateDrawn.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lbFrameRateReceived
            // 
            this.lbFrameRateReceived.AutoSize = true;
            this.lbFrameRateReceived.Location = new System.Drawing.Point(406, 21);
            this.lbFrameRateReceived.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbFrameRateReceived.Name = "lbFrameRateReceived";
            this.lbFrameRateReceived.Size = new System.Drawing.Size(16, 17);
            this.lbFrameRateReceived.TabIndex = 13;
            this.lbFrameRateReceived.Text = "0";
            this.lbFrameRateReceived.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // groupDataHeader
            // 
            this.groupDataHeader.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.groupDataHeader.Controls.Add(this.label2);
            this.groupDataHeader.Controls.Add(this.lbFrameRateProduced);
            this.groupDataHeader.Controls.Add(this.label12);
            this.groupDataHeader.Controls.Add(this.lbFramerateDrawnCaption);
            this.groupDataHeader.Controls.Add(this.bttnHelpDataInterface);
            this.groupDataHeader.Controls.Add(this.lbTempMain);
            this.groupDataHeader.Controls.Add(this.label13);
            this.groupDataHeader.Controls.Add(this.lblFrameCounter);
            this.groupDataHeader.Controls.Add(this.lbTempLed);
            this.groupDataHeader.Controls.Add(this.label15);
            this.groupDataHeader.Controls.Add(this.label16);
            this.groupDataHeader.Controls.Add(this.lbFrameRateDrawn);
            this.groupDataHeader.Controls.Add(this.lbFrameRateReceived);
            this.groupDataHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupDataHeader.Location = new System.Drawing.Point(7, 636);
            this.groupDataHeader.Name = "groupDataHeader";
            this.groupDataHeader.Size = new System.Drawing.Size(784, 70);
            this.groupDataHeader.TabIndex = 23;
            this.groupDataHeader.TabStop = false;
            this.groupDataHeader.Text = "Data header information";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 43);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(124, 17);
            this.label2.TabIndex = 20;
            this.label2.Text = "Fps produced [Hz]";
            //
            // lbFrameRateProduced
            // 
            this.lbFrameRateProduced.AutoSize = true;
            this.lbFrameRateProduced.Location = new System.Drawing.Point(156, 43);
            this.lbFrameRateProduced.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbFrameRateProduced.Name = "lbFrameRateProduced";
            this.lbFrameRateProduced.Size = new System.Drawing.Size(16, 17);
            this.lbFrameRateProduced.TabIndex = 19;
            this.lbFrameRateProduced.Text = "0";
            this.lbFrameRateProduced.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // bttnHelpDataInterface
            // 
            this.bttnHelpDataInterface.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bttnHelpDataInterface.Location = new System.Drawing.Point(752, 0);
            this.bttnHelpDataInterface.Margin = new System.Windows.Forms.Padding(0);
            this.bttnHelpDataInterface.Name = "bttnHelpDataInterface";
            this.bttnHelpDataInterface.Size = new System.Drawing.Size(26, 26);
            this.bttnHelpDataInterface.TabIndex = 22;
            this.bttnHelpDataInterface.Text = "?";
            this.bttnHelpDataInterface.UseVisualStyleBackColor = true;
            this.bttnHelpDataInterface.Click += new System.EventHandler(this.bttnHelpDataInterface_Click);
            // 
            // pbLogo
            // 
            this.pbLogo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pbLogo.Image = ((System.Drawing.Image)(resources.GetObject("pbLogo.Image")));
            this.pbLogo.Location = new System.Drawing.Point(583, 307);
            this.pbLogo.Name = "pbLogo";
            this.pbLogo.Size = new System.Drawing.Size(208, 144);
            this.pbLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pbLogo.TabIndex = 26;
            this.pbLogo.TabStop = false;
            this.pbLogo.Click += new System.EventHandler(this.showAbout_Click);
            // 
            // groupDisplay
            // 
            this.groupDisplay.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.groupDisplay.Controls.Add(this.cbPic1ColorMapSmooth);
            this.groupDisplay.Controls.Add(this.cbPic0ColorMapSmooth);
            this.groupDisplay.Controls.Add(this.cbPic1ColorMapAuto);
            this.groupDisplay.Controls.Add(this.cbPic0ColorMapAuto);
            this.groupDisplay.Controls.Add(this.lbColorMapAutoSmooth);
            this.groupDisplay.Controls.Add(this.bttnHelpDisplay);
            this.groupDisplay.Controls.Add(this.lbColorMapMax);
            this.groupDisplay.Controls.Add(this.tbPic1ColorMapMax);
            this.groupDisplay.Controls.Add(this.lbColorMapMin);
            this.groupDisplay.Controls.Add(this.tbPic1ColorMapMin);
            this.groupDisplay.Controls.Add(this.label18);
            this.groupDisplay.Controls.Add(this.numPic0Channel);
            this.groupDisplay.Controls.Add(this.tbPic0ColorMapMax);
            this.groupDisplay.Controls.Add(this.numPic1Channel);
            this.groupDisplay.Controls.Add(this.tbPic0ColorMapMin);
            this.groupDisplay.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupDisplay.Location = new System.Drawing.Point(7, 307);
            this.groupDisplay.Name = "groupDisplay";
            this.groupDisplay.Size = new System.Drawing.Size(237, 162);
            this.groupDisplay.TabIndex = 25;
            this.groupDisplay.TabStop = false;
            this.groupDisplay.Text = "Display";
            // 
            // cbPic1ColorMapSmooth
            // 
            this.cbPic1ColorMapSmooth.AutoSize = true;
            this.cbPic1ColorMapSmooth.Location = new System.Drawing.Point(212, 136);
            this.cbPic1ColorMapSmooth.Name = "cbPic1ColorMapSmooth";
            this.cbPic1ColorMapSmooth.Size = new System.Drawing.Size(15, 14);
            this.cbPic1ColorMapSmooth.TabIndex = 28;
            this.cbPic1ColorMapSmooth.UseVisualStyleBackColor = true;
            this.cbPic1ColorMapSmooth.CheckedChanged += new System.EventHandler(this.cbPic1ColorMapSmooth_CheckedChanged);
            // 
            // cbPic0ColorMapSmooth
            // 
            this.cbPic0ColorMapSmooth.AutoSize = true;
            this.cbPic0ColorMapSmooth.Location = new System.Drawing.Point(152, 136);
            this.cbPic0ColorMapSmooth.Name = "cbPic0ColorMapSmooth";
            this.cbPic0ColorMapSmooth.Size = new System.Drawing.Size(15, 14);
            this.cbPic0ColorMapSmooth.TabIndex = 27;
            this.cbPic0ColorMapSmooth.UseVisualStyleBackColor = true;
            this.cbPic0ColorMapSmooth.CheckedChanged += new System.EventHandler(this.cbPic0ColorMapSmooth_CheckedChanged);
            // 
            // cbPic1ColorMapAuto
            // 
            this.cbPic1ColorMapAuto.AutoSize = true;
            this.cbPic1ColorMapAuto.Location = new System.Drawing.Point(191, 136);
            this.cbPic1ColorMapAuto.Name = "cbPic1ColorMapAuto";
            this.cbPic1ColorMapAuto.Size = new System.Drawing.Size(15, 14);
            this.cbPic1ColorMapAuto.TabIndex = 26;
            this.cbPic1ColorMapAuto.UseVisualStyleBackColor = true;
            this.cbPic1ColorMapAuto.CheckedChanged += new System.EventHandler(this.cbPic1ColorMapAuto_CheckedChanged);
            // 
            // cbPic0ColorMapAuto
            // 
            this.cbPic0ColorMapAuto.AutoSize = true;
            this.cbPic0ColorMapAuto.Location = new System.Drawing.Point(131, 136);
            this.cbPic0ColorMapAuto.Name = "cbPic0ColorMapAuto";
            this.cbPic0ColorMapAuto.Size = new System.Drawing.Size(15, 14);
            this.cbPic0ColorMapAuto.TabIndex = 25;
            this.cbPic0ColorMapAuto.UseVisualStyleBackColor = true;
            this.cbPic0ColorMapAuto.CheckedChanged += new System.EventHandler(this.cbPic0ColorMapAuto_CheckedChanged);
            // 
            // lbColorMapAutoSmooth
            // 
            this.lbColorMapAutoSmooth.AutoSize = true;
            this.lbColorMapAutoSmooth.Location = new System.Drawing.Point(5, 134);
            this.lbColorMapAutoSmooth.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbColorMapAutoSmooth.Name = "lbColorMapAutoSmooth";
            this.lbColorMapAutoSmooth.Size = new System.Drawing.Size(95, 17);
            this.lbColorMapAutoSmooth.TabIndex = 24;
            this.lbColorMapAutoSmooth.Text = "Auto / smooth";
            // 
            // bttnHelpDisplay
            // 
            this.bttnHelpDisplay.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bttnHelpDisplay.Location = new System.Drawing.Point(205, 1);
            this.bttnHelpDisplay.Margin = new System.Windows.Forms.Padding(0);
            this.bttnHelpDisplay.Name = "bttnHelpDisplay";
            this.bttnHelpDisplay.Size = new System.Drawing.Size(26, 26);
            this.bttnHelpDisplay.TabIndex = 22;
            this.bttnHelpDisplay.Text = "?";
            this.bttnHelpDisplay.UseVisualStyleBackColor = true;
            this.bttnHelpDisplay.Click += new System.EventHandler(this.bttnHelpDisplay_Click);
            // 
            // lbColorMapMax
            // 
            this.lbColorMapMax.AutoSize = true;
            this.lbColorMapMax.Location = new System.Drawing.Point(5, 107);
            this.lbColorMapMax.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbColorMapMax.Name = "lbColorMapMax";
            this.lbColorMapMax.Size = new System.Drawing.Size(101, 17);
            this.lbColorMapMax.TabIndex = 0;
            this.lbColorMapMax.Text = "Color map max";
            // 
            // tbPic1ColorMapMax
            // 
            this.tbPic1ColorMapMax.Location = new System.Drawing.Point(177, 102);
            this.tbPic1ColorMapMax.Name = "tbPic1ColorMapMax";
            this.tbPic1ColorMapMax.Size = new System.Drawing.Size(50, 23);
            this.tbPic1ColorMapMax.TabIndex = 14;
            this.tbPic1ColorMapMax.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.tbPic1ColorMapMax.TextChanged += new System.EventHandler(this.tbPic1ColorMap_TextChanged);
            // 
            // lbColorMapMin
            // 
            this.lbColorMapMin.AutoSize = true;
            this.lbColorMapMin.Location = new System.Drawing.Point(5, 77);
            this.lbColorMapMin.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbColorMapMin.Name = "lbColorMapMin";
            this.lbColorMapMin.Size = new System.Drawing.Size(98, 17);
            this.lbColorMapMin.TabIndex = 0;
            this.lbColorMapMin.Text = "Color map min";
            // 
            // tbPic1ColorMapMin
            // 
            this.tbPic1ColorMapMin.Location = new System.Drawing.Point(177, 72);
            this.tbPic1ColorMapMin.Name = "tbPic1ColorMapMin";
            this.tbPic1ColorMapMin.Size = new System.Drawing.Size(50, 23);
            this.tbPic1ColorMapMin.TabIndex = 14;
            this.tbPic1ColorMapMin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.tbPic1ColorMapMin.TextChanged += new System.EventHandler(this.tbPic1ColorMap_TextChanged);
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(5, 38);
            this.label18.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(60, 17);
            this.label18.TabIndex = 0;
            this.label18.Text = "Channel";
            // 
            // tbPic0ColorMapMax
            // 
            this.tbPic0ColorMapMax.Location = new System.Drawing.Point(117, 102);
            this.tbPic0ColorMapMax.Name = "tbPic0ColorMapMax";
            this.tbPic0ColorMapMax.Size = new System.Drawing.Size(50, 23);
            this.tbPic0ColorMapMax.TabIndex = 4;
            this.tbPic0ColorMapMax.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.tbPic0ColorMapMax.TextChanged += new System.EventHandler(this.tbPic0ColorMap_TextChanged);
            // 
            // tbPic0ColorMapMin
            // 
            this.tbPic0ColorMapMin.Location = new System.Drawing.Point(117, 72);
            this.tbPic0ColorMapMin.Name = "tbPic0ColorMapMin";
            this.tbPic0ColorMapMin.Size = new System.Drawing.Size(50, 23);
            this.tbPic0ColorMapMin.TabIndex = 3;
            this.tbPic0ColorMapMin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.tbPic0ColorMapMin.TextChanged += new System.EventHandler(this.tbPic0ColorMap_TextChanged);
            // 
            // groupRegistersExt
            // 
            this.groupRegistersExt.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.groupRegistersExt.Controls.Add(this.label24);
            this.groupRegistersExt.Controls.Add(this.cbCustomRegAutoGet3);
            this.groupRegistersExt.Controls.Add(this.cbCustomRegAutoGet2);
            this.groupRegistersExt.Controls.Add(this.cbCustomRegAutoGet1);
            this.groupRegistersExt.Controls.Add(this.cbCustomRegAutoGet0);
            this.groupRegistersExt.Controls.Add(this.label8);
            this.groupRegistersExt.Controls.Add(this.bttnHelpCustomRegs);
            this.groupRegistersExt.Controls.Add(this.comboCustomReg0);
            this.groupRegistersExt.Controls.Add(this.cbCustomRegHex3);
            this.groupRegistersExt.Controls.Add(this.tbCustomReg2);
            this.groupRegistersExt.Controls.Add(this.bttnCustomRegSet2);
            this.groupRegistersExt.Controls.Add(this.cbCustomRegHex2);
            this.groupRegistersExt.Controls.Add(this.bttnCustomRegGet2);
            this.groupRegistersExt.Controls.Add(this.comboCustomReg1);
            this.groupRegistersExt.Controls.Add(this.cbCustomRegHex1);
            this.groupRegistersExt.Controls.Add(this.comboCustomReg2);
            this.groupRegistersExt.Controls.Add(this.bttnCustomRegGet1);
            this.groupRegistersExt.Controls.Add(this.cbCustomRegHex0);
            this.groupRegistersExt.Controls.Add(this.bttnCustomRegSet3);
            this.groupRegistersExt.Controls.Add(this.bttnCustomRegSet0);
            this.groupRegistersExt.Controls.Add(this.tbCustomReg1);
            this.groupRegistersExt.Controls.Add(this.tbCustomReg0);
            this.groupRegistersExt.Controls.Add(this.tbCustomReg3);
            this.groupRegistersExt.Controls.Add(this.bttnCustomRegGet0);
            this.groupRegistersExt.Controls.Add(this.bttnCustomRegSet1);
            this.groupRegistersExt.Controls.Add(this.comboCustomReg3);
            this.groupRegistersExt.Controls.Add(this.bttnCustomRegGet3);
            this.groupRegistersExt.Location = new System.Drawing.Point(7, 481);
            this.groupRegistersExt.Name = "groupRegistersExt";
            this.groupRegistersExt.Padding = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.groupRegistersExt.Size = new System.Drawing.Size(784, 140);
            this.groupRegistersExt.TabIndex = 24;
            this.groupRegistersExt.TabStop = false;
            this.groupRegistersExt.Text = "Extended registers";
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Location = new System.Drawing.Point(338, 10);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(61, 18);
            this.label24.TabIndex = 31;
            this.label24.Text = "auto get";
            // 
            // cbCustomRegAutoGet3
            // 
            this.cbCustomRegAutoGet3.AutoSize = true;
            this.cbCustomRegAutoGet3.Location = new System.Drawing.Point(361, 108);
            this.cbCustomRegAutoGet3.Margin = new System.Windows.Forms.Padding(0);
            this.cbCustomRegAutoGet3.Name = "cbCustomRegAutoGet3";
            this.cbCustomRegAutoGet3.Size = new System.Drawing.Size(15, 14);
            this.cbCustomRegAutoGet3.TabIndex = 30;
            this.cbCustomRegAutoGet3.UseVisualStyleBackColor = true;
            // 
            // cbCustomRegAutoGet2
            // 
            this.cbCustomRegAutoGet2.AutoSize = true;
            this.cbCustomRegAutoGet2.Location = new System.Drawing.Point(361, 86);
            this.cbCustomRegAutoGet2.Margin = new System.Windows.Forms.Padding(0);
            this.cbCustomRegAutoGet2.Name = "cbCustomRegAutoGet2";
            this.cbCustomRegAutoGet2.Size = new System.Drawing.Size(15, 14);
            this.cbCustomRegAutoGet2.TabIndex = 29;
            this.cbCustomRegAutoGet2.UseVisualStyleBackColor = true;
            // 
            // cbCustomRegAutoGet1
            // 
            this.cbCustomRegAutoGet1.AutoSize = true;
            this.cbCustomRegAutoGet1.Location = new System.Drawing.Point(361, 65);
            this.cbCustomRegAutoGet1.Margin = new System.Windows.Forms.Padding(0);
            this.cbCustomRegAutoGet1.Name = "cbCustomRegAutoGet1";
            this.cbCustomRegAutoGet1.Size = new System.Drawing.Size(15, 14);
            this.cbCustomRegAutoGet1.TabIndex = 28;
            this.cbCustomRegAutoGet1.UseVisualStyleBackColor = true;
            // 
            // cbCustomRegAutoGet0
            // 
            this.cbCustomRegAutoGet0.AutoSize = true;
            this.cbCustomRegAutoGet0.Location = new System.Drawing.Point(361, 38);
            this.cbCustomRegAutoGet0.Margin = new System.Windows.Forms.Padding(0);
            this.cbCustomRegAutoGet0.Name = "cbCustomRegAutoGet0";
            this.cbCustomRegAutoGet0.Size = new System.Drawing.Size(15, 14);
            this.cbCustomRegAutoGet0.TabIndex = 27;
            this.cbCustomRegAutoGet0.UseVisualStyleBackColor = true;
            // 
            // msShortcuts
            // 
            this.msShortcuts.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiShortcuts,
            this.tsmiImage});
            this.msShortcuts.Location = new System.Drawing.Point(0, 0);
            this.msShortcuts.Name = "msShortcuts";
            this.msShortcuts.Size = new System.Drawing.Size(799, 24);
            this.msShortcuts.TabIndex = 25;
            this.msShortcuts.Text = "Main menu";
            // 
            // tsmiShortcuts
            // 
            this.tsmiShortcuts.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.itemReset,
            this.itemSaveRegMap,
            this.itemRestoreRegMap,
            this.itemSensorInfo,
            this.itemSetOffset});
            this.tsmiShortcuts.Name = "tsmiShortcuts";
            this.tsmiShortcuts.Size = new System.Drawing.Size(48, 20);
            this.tsmiShortcuts.Text = "Tools";
            // 
            // itemReset
            // 
            this.itemReset.Name = "itemReset";
            this.itemReset.Size = new System.Drawing.Size(206, 22);
            this.itemReset.Text = "Reset device";
            this.itemReset.Click += new System.EventHandler(this.itemReset_Click);
            // 
            // itemSaveRegMap
            // 
            this.itemSaveRegMap.Name = "itemSaveRegMap";
            this.itemSaveRegMap.Size = new System.Drawing.Size(206, 22);
            this.itemSaveRegMap.Text = "Save registers to NVM";
            this.itemSaveRegMap.Click += new System.EventHandler(this.itemSaveRegMap_Click);
            // 
            // itemRestoreRegMap
            // 
            this.itemRestoreRegMap.Name = "itemRestoreRegMap";
            this.itemRestoreRegMap.Size = new System.Drawing.Size(206, 22);
            this.itemRestoreRegMap.Text = "Restore default registers";
            this.itemRestoreRegMap.Click += new System.EventHandler(this.itemRestoreDefaultRegMap_Click);
            // 
            // itemSensorInfo
            // 
            this.itemSensorInfo.Name = "itemSensorInfo";
            this.itemSensorInfo.Size = new System.Drawing.Size(206, 22);
            this.itemSensorInfo.Text = "Show sensor information";
            this.itemSensorInfo.Click += new System.EventHandler(this.itemSensorInfo_Click);
            // 
            // itemSetOffset
            // 
            this.itemSetOffset.Name = "itemSetOffset";
            this.itemSetOffset.Size = new System.Drawing.Size(206, 22);
            this.itemSetOffset.Text = "Set global offset";
            this.itemSetOffset.Click += new System.EventHandler(this.itemSetOffset_Click);
            // 
            // tsmiImage
            // 
            this.tsmiImage.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.itemSavePng,
            this.itemsave100PNGs,
            this.itemSaveJpeg,
            this.itemSetFrameMode});
            this.tsmiImage.Name = "tsmiImage";
            this.tsmiImage.Size = new System.Drawing.Size(52, 20);
            this.tsmiImage.Text = "Image";
            // 
            // itemSavePng
            // 
            this.itemSavePng.Name = "itemSavePng";
            this.itemSavePng.Size = new System.Drawing.Size(158, 22);
            this.itemSavePng.Text = "Save PNG";
            this.itemSavePng.Click += new System.EventHandler(this.itemSavePng_Click);
            // 
            // itemsave100PNGs
            // 
            this.itemsave100PNGs.Name = "itemsave100PNGs";
            this.itemsave100PNGs.Size = new System.Drawing.Size(158, 22);
            this.itemsave100PNGs.Text = "Save 100 PNG's";
            this.itemsave100PNGs.Click += new System.EventHandler(this.itemSave100Pngs_Click);
            // 
            // itemSaveJpeg
            // 
            this.itemSaveJpeg.Name = "itemSaveJpeg";
            this.itemSaveJpeg.Size = new System.Drawing.Size(158, 22);
            this.itemSaveJpeg.Text = "Save JPEG";
            this.itemSaveJpeg.Click += new System.EventHandler(this.itemSaveJpeg_Click);
            // 
            // itemSetFrameMode
            // 
            this.itemSetFrameMode.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.itemSetDistAmp,
            this.itemSetDistAmpFlags,
            this.itemSetXYZ,
            this.itemSetXYZAmp,
            this.itemSetDistAmpColor,
            this.itemSetXYZAmpFlags,
            this.itemSetRawPhases,
            this.itemSetIntensities});
            this.itemSetFrameMode.Name = "itemSetFrameMode";
            this.itemSetFrameMode.Size = new System.Drawing.Size(158, 22);
            this.itemSetFrameMode.Text = "Set frame mode";
            // 
            // itemSetDistAmp
            // 
            this.itemSetDistAmp.Name = "itemSetDistAmp";
            this.itemSetDistAmp.Size = new System.Drawing.Size(149, 22);
            this.itemSetDistAmp.Text = "DistAmp";
            this.itemSetDistAmp.Click += new System.EventHandler(this.itemSetDistAmp_Click);
            // 
            // itemSetDistAmpFlags
            // 
            this.itemSetDistAmpFlags.Name = "itemSetDistAmpFlags";
            this.itemSetDistAmpFlags.Size = new System.Drawing.Size(149, 22);
            this.itemSetDistAmpFlags.Text = "DistAmpFlags";
            this.itemSetDistAmpFlags.Click += new System.EventHandler(this.itemSetDistAmpFlags_Click);
            // 
            // itemSetXYZ
            // 
            this.itemSetXYZ.Name = "itemSetXYZ";
            this.itemSetXYZ.Size = new System.Drawing.Size(149, 22);
            this.itemSetXYZ.Text = "XYZ";
            this.itemSetXYZ.Click += new System.EventHandler(this.itemSetXYZ_Click);
            // 
            // itemSetXYZAmp
            // 
            this.itemSetXYZAmp.Name = "itemSetXYZAmp";
            this.itemSetXYZAmp.Size = new System.Drawing.Size(149, 22);
            this.itemSetXYZAmp.Text = "XYZAmp";
            this.itemSetXYZAmp.Click += new System.EventHandler(this.itemSetXYZAmp_Click);
            // 
            // itemSetDistAmpColor
            // 
            this.itemSetDistAmpColor.Name = "itemSetDistAmpColor";
            this.itemSetDistAmpColor.Size = new System.Drawing.Size(149, 22);
            this.itemSetDistAmpColor.Text = "DistAmpColor";
            this.itemSetDistAmpColor.Click += new System.EventHandler(this.itemSetDistAmpColor_Click);
            // 
            // itemSetXYZAmpFlags
            // 
            this.itemSetXYZAmpFlags.Name = "itemSetXYZAmpFlags";
            this.itemSetXYZAmpFlags.Size = new System.Drawing.Size(149, 22);
            this.itemSetXYZAmpFlags.Text = "XYZAmpFlags";
            this.itemSetXYZAmpFlags.Click += new System.EventHandler(this.itemSetXYZAmpFlags_Click);
            // 
            // itemSetRawPhases
            // 
            this.itemSetRawPhases.Name = "itemSetRawPhases";
            this.itemSetRawPhases.Size = new System.Drawing.Size(149, 22);
            this.itemSetRawPhases.Text = "RawPhases";
            this.itemSetRawPhases.Click += new System.EventHandler(this.itemSetRawPhases_Click);
            // 
            // itemSetIntensities
            // 
            this.itemSetIntensities.Name = "itemSetIntensities";
            this.itemSetIntensities.Size = new System.Drawing.Size(149, 22);
            this.itemSetIntensities.Text = "Intensities";
            this.itemSetIntensities.Click += new System.EventHandler(this.itemSetIntensities_Click);
            // 
            // lbPic0Name
            // 
            this.lbPic0Name.AutoSize = true;
            this.lbPic0Name.BackColor = System.Drawing.Color.Transparent;
            this.lbPic0Name.Location = new System.Drawing.Point(12, 24);
            this.lbPic0Name.Name = "lbPic0Name";
            this.lbPic0Name.Size = new System.Drawing.Size(35, 18);
            this.lbPic0Name.TabIndex = 27;
            this.lbPic0Name.Text = "N.a.";
            // 
            // lbPic1Name
            // 
            this.lbPic1Name.AutoSize = true;
            this.lbPic1Name.BackColor = System.Drawing.Color.Transparent;
            this.lbPic1Name.Location = new System.Drawing.Point(167, 24);
            this.lbPic1Name.Name = "lbPic1Name";
            this.lbPic1Name.Size = new System.Drawing.Size(35, 18);
            this.lbPic1Name.TabIndex = 27;
            this.lbPic1Name.Text = "N.a.";
            // 
            // lbPic0Value, lbPic1Value, lbPic0ValueClick, lbPic1ValueClick (hover and click values, shown in the data analysis group)
            // 
            this.lbPic0Value.AutoSize = true;
            this.lbPic0Value.Name = "lbPic0Value";
            this.lbPic0Value.Visible = false;
            this.lbPic1Value.AutoSize = true;
            this.lbPic1Value.Name = "lbPic1Value";
            this.lbPic1Value.Visible = false;
            this.lbPic0ValueClick.AutoSize = true;
            this.lbPic0ValueClick.Name = "lbPic0ValueClick";
            this.lbPic0ValueClick.Visible = false;
            this.lbPic1ValueClick.AutoSize = true;
            this.lbPic1ValueClick.Name = "lbPic1ValueClick";
            this.lbPic1ValueClick.Visible = false;
            // 
            // gb0, gb1 (colour map range of each picture, at its top left corner)
            // 
            this.gb0.AutoSize = true;
            this.gb0.Controls.Add(this.lbPic0ImageSize);
            this.gb0.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.gb0.Location = new System.Drawing.Point(5, 48);
            this.gb0.Name = "gb0";
            this.gb0.Padding = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.gb0.Size = new System.Drawing.Size(10, 10);
            this.gb0.TabStop = false;
            this.gb1.AutoSize = true;
            this.gb1.Controls.Add(this.lbPic1ImageSize);
            this.gb1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.gb1.Location = new System.Drawing.Point(100, 48);
            this.gb1.Name = "gb1";
            this.gb1.Padding = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.gb1.Size = new System.Drawing.Size(10, 10);
            this.gb1.TabStop = false;
            // 
            // lbPic0ImageSize, lbPic1ImageSize
            // 
            this.lbPic0ImageSize.AutoSize = true;
            this.lbPic0ImageSize.Location = new System.Drawing.Point(2, 8);
            this.lbPic0ImageSize.Name = "lbPic0ImageSize";
            this.lbPic0ImageSize.Text = "(n.a.)";
            this.lbPic1ImageSize.AutoSize = true;
            this.lbPic1ImageSize.Location = new System.Drawing.Point(2, 8);
            this.lbPic1ImageSize.Name = "lbPic1ImageSize";
            this.lbPic1ImageSize.Text = "(n.a.)";
            // 
            // EvdeLixForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(799, 711);
            this.Controls.Add(this.gb0);
            this.Controls.Add(this.gb1);
            this.Controls.Add(this.lbPic0Value);
            this.Controls.Add(this.lbPic1Value);
            this.Controls.Add(this.lbPic0ValueClick);
            this.Controls.Add(this.lbPic1ValueClick);
            this.Controls.Add(this.lbPic1Name);
            this.Controls.Add(this.lbPic0Name);
            this.Controls.Add(this.pbLogo);
            this.Controls.Add(this.pbImagePic0);
            this.Controls.Add(this.groupDisplay);
            this.Controls.Add(this.pbImagePic1);
            this.Controls.Add(this.groupRegistersExt);
            this.Controls.Add(this.msShortcuts);
            this.Controls.Add(this.groupRegisters);
            this.Controls.Add(this.groupDataAnalysis);
            this.Controls.Add(this.groupDataHeader);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MainMenuStrip = this.msShortcuts;
            this.Margin = new System.Windows.Forms.Padding(6, 2, 6, 2);
            this.MinimumSize = new System.Drawing.Size(815, 750);
            this.Name = "EvdeLixForm";
            this.Text = "Visualizer - Velbeza ToF Suite";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.EvdeLixForm_FormClosing);
            this.Load += new System.EventHandler(this.EvdeLixForm_Load);
            this.Resize += new System.EventHandler(this.EvdeLixForm_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.pbImagePic0)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbImagePic1)).EndInit();
            this.groupRegisters.ResumeLayout(false);
            this.groupRegisters.PerformLayout();
            this.groupDataAnalysis.ResumeLayout(false);
            this.groupDataAnalysis.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numPic1Channel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numPic0Channel)).EndInit();
            this.groupDataHeader.ResumeLayout(false);
            this.groupDataHeader.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbLogo)).EndInit();
            this.groupDisplay.ResumeLayout(false);
            this.groupDisplay.PerformLayout();
            this.groupRegistersExt.ResumeLayout(false);
            this.groupRegistersExt.PerformLayout();
            this.gb0.ResumeLayout(false);
            this.gb0.PerformLayout();
            this.gb1.ResumeLayout(false);
            this.gb1.PerformLayout();
            this.msShortcuts.ResumeLayout(false);
            this.msShortcuts.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
