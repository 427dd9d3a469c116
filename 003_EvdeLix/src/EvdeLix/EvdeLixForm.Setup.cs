/*
 * Sets up the visualizer window and connects it to a frame source. The first constructor prepares
 * the frame queue, the semaphore, the colormap timers and the mouse state. It also migrates stored
 * settings, subscribes to JalveTia when one is given, applies the requested window placement and
 * gathers the four custom-register rows into parallel arrays. The second constructor chains to the
 * first in expert mode, hooks ElneTro and FenvoNo instead, and hides the controls this pair cannot
 * serve. EvdeLixForm_Load copies persisted settings into the controls, starts the statistics,
 * frame-rate and image-data threads, and applies the program mode, which stacks the visible groups
 * upward from the bottom edge. Incoming frames are turned into ElneTroFrameExt copies, queued for
 * the image-data thread and signalled through framesImageDataSemaphore_, while ElneTro's
 * SentisFrame and statistics callbacks are converted so they follow the same path.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Timers;
using System.Threading;
using JalveTia;
using ElneTro;
using System.Windows.Forms;
namespace EvdeLix
{
    public partial class EvdeLixForm : Form, WindowInterface
    {
        /// <summary>
        /// Two LED temperature limits, the second higher than the first; they are only declared in
        /// this part of the class.
        /// </summary>
        private const int LED_TEMP_THRESH_1 = 70;
        private const int LED_TEMP_THRESH_2 = 90;
        /// <summary>
        /// Number of custom-register rows; it matches the four entries the constructor puts into
        /// each comboCustomRegs_/tbCustomRegs_/... array, so index 0 to 3 addresses the same row in
        /// every array.
        /// </summary>
        private const int CUSTOM_REGS_COUNT = 4;
        /// <summary>
        /// Passed to the drawIntervals_ constructor as its initial capacity; a Queue&lt;T&gt;
        /// capacity is only a starting size, not an upper bound, so holding the queue at this
        /// length depends on how entries are dequeued.
        /// </summary>
        private const int DRAW_INTERVALS_MAX_LEN = 30;

        /**
         * @brief encapsulation of the elnetro
         */
        private JalveTia.JalveTia jalveTia_;

        /**
         * @brief the frame receiver and the control client the form is opened on instead of JalveTia (GarleDex)
         */
        private ElneTro.ElneTro elneTro_;
        /// <summary>
        /// Set only by the ElneTro/FenvoNo constructor, so it stays null when the form is opened
        /// with a WindowConfig.
        /// </summary>
        private FenvoNo.FenvoNo fenvoNo_;

        /**
         * @brief ElneTro's latest frame and statistics, as the drawing path takes them
         */
        private ElneTroFrameExt lastFrame_;
        /// <summary>
        /// Replaced as a whole by statisticsFinished with a freshly built object, and assigned only
        /// after all of its channels have been added.
        /// </summary>
        private ElneTroFrameExt elneTroStatistics_;

        /**
         * @brief the channel id of each of SentisFrame's channel names; the others are test channels
         */
        private static readonly Dictionary<string, ChannelId> sentisChannelIds_ = new Dictionary<string, ChannelId>
        {
            { "Dist", ChannelId.Distance }, { "Amp", ChannelId.Amplitude }, { "Conf", ChannelId.Confidence },
            { "X", ChannelId.X }, { "Y", ChannelId.Y }, { "Z", ChannelId.Z }, { "Color", ChannelId.Rgb565 },
            { "Ph0", ChannelId.Phase0 }, { "Ph90", ChannelId.Phase90 }, { "Ph180", ChannelId.Phase180 }, { "Ph270", ChannelId.Phase270 }
        };

        /**
         * @brief program mode
         */
        private ProgramMode programMode_;

        /// <summary>
        /// Created with DRAW_INTERVALS_MAX_LEN as its capacity; it holds long values, the same type
        /// as the DateTime tick counts used for the colormap timers.
        /// </summary>
        private Queue<long> drawIntervals_;
        /// <summary>
        /// Incremented by frameArrived each time a frame is dropped because framesImageDataQueue_
        /// already holds four frames; nothing in this part resets it.
        /// </summary>
        private int framesNotDrawnCounter_;


        /**
         * @brief Thread handling image data postprocessing to prepare the data for drawing
         * 
         * Because of the metadata and status flag, image postprocessing is expensive. 
         * To prevent spending too much time in the async event and therefore not being able to receive images fast enough,
         * it is done in another thread. 
         */
        private Thread framesImageDataThread_;

        /**
         * @brief Queue on which the frames are stacked for the thread to work on
         */
        private Queue<ElneTroFrameExt> framesImageDataQueue_;

        /**
         * @brief Semaphore to wait until a new frame is present that needs to be processed by the thread
         */
        private Semaphore framesImageDataSemaphore_;

        /**
         * @brief Index of the data channels to be displayed in the top and bottom image
         */
        private int pic0Channel_;
        private int pic1Channel_;

        /**
         * @brief Parameters of the manual and automatic colormap calculation
         * 
         * Controls how min and max of the colormap are set, whether the colormap is smoothened, including the value at which max is incremented
         */
        private bool pic0ColorMapAuto_;
        private bool pic0ColorMapSmooth_;
        /// <summary>
        /// Tick counts from DateTime.Now.Ticks (100-nanosecond units); both the top and bottom
        /// timers start at construction time.
        /// </summary>
        private long pic0ColorMapCalcTime_;
        private double pic0ColorMapMin_;
        private double pic0ColorMapMax_;
        private bool pic1ColorMapAuto_;
        private bool pic1ColorMapSmooth_;
        private long pic1ColorMapCalcTime_;
        private double pic1ColorMapMin_;
        private double pic1ColorMapMax_;

        /**
         * @brief Parameters for automatic capture of images/stream to jpeg or png
         */
        private int savePng_;
        private int saveJpeg_;

        /**
         * @brief Mouse position for displaying mouse related data
         * 
         * Includes mouse hover (always active when hovering over image), mouse up and mouse down (only relevant for frame count > 0)
         */
        private int mousePosX_, mousePosY_;
        /// <summary>
        /// All six coordinates start at -1 in the constructor, a value outside every image's pixel
        /// range, until a hover, press or release sets them.
        /// </summary>
        private int mouseUpPosX_, mouseUpPosY_;
        private int mouseDownPosX_, mouseDownPosY_;
        private bool mouseDragging_;

        /**
         * @brief Window size used for statistics calculation
         * 
         * The statistics calculation thread will calculate the statistics for that many frames
         */
        private UInt16 statisticsWindowSize_;

        /**
         * @brief Thread for calculating the statistics, if frame count > 0
         */
        private Thread calcStatisticsThread_;

        /**
         * @brief Thread for the calculation of the received frame rates
         */
        private Thread frameRateThread_;

        /// <summary>
        /// The highest group stacked by setProgramMode, either groupDisplay or groupDataAnalysis;
        /// the constructor gives it an empty placeholder Control so it is never null before the
        /// first layout.
        /// </summary>
        private Control topMostControl;

        private int maxPbHeight_;
        private int maxPbWidth_;

        private bool temperatureExceeded_;

        /// <summary>
        /// Filled in the constructor after InitializeComponent, because the designer fields they
        /// collect are null until then; element i of each array belongs to custom-register row i.
        /// </summary>
        private ComboBox[] comboCustomRegs_;
        private CheckBox[] cbCustomRegsAutoGet_;
        private TextBox[] tbCustomRegs_;
        private ToolTip[] tipCustomRegs_;
        private CheckBox[] cbCustomRegsHex_;
        private Button[] bttnCustomRegsSet_;
        private Button[] bttnCustomRegsGet_;

        private System.ComponentModel.IContainer components;
        private PictureBox pbImagePic0;
        private PictureBox pbImagePic1;
        private Label label1;
        private TextBox tbIntegrationTime;
        private Button bttnTintSet;
        private Button bttnTintGet;
        private GroupBox groupRegisters;
        private System.Windows.Forms.Timer timerBlinkControlInterface;
        private Label label4;
        private Button bttnFrameRateGet;
        private TextBox tbFrameRate;
        private Button bttnFrameRateSet;
        private Button bttnCustomRegGet0;
        private TextBox tbCustomReg0;
        private Button bttnCustomRegSet0;
        private Label lblFrameCounter;
        private GroupBox groupDataAnalysis;
        private TextBox txtStatsFrameCount;
        private Label lbFrameRateReceived;
        private Label label16;
        private Label label12;
        private Label label15;
        private Label label13;
        private Label lbFramerateDrawnCaption;
        private Label lbFrameRateDrawn;
        private Label lbTempMain;
        private Label lbTempLed;
        private ComboBox comboCustomReg0;
        private NumericUpDown numPic1Channel;
        private NumericUpDown numPic0Channel;
        private Label label23;
        private GroupBox groupDataHeader;
        private ComboBox comboCustomReg3;
        private Button bttnCustomRegGet3;
        private TextBox tbCustomReg3;
        private Button bttnCustomRegSet3;
        private ComboBox comboCustomReg2;
        private Button bttnCustomRegGet2;
        private TextBox tbCustomReg2;
        private Button bttnCustomRegSet2;
        private ComboBox comboCustomReg1;
        private Button bttnCustomRegGet1;
        private TextBox tbCustomReg1;
        private Button bttnCustomRegSet1;
        private Label label2;
        private Label lbFrameRateProduced;
        private Label lbStatsAverage;
        private Label lbMouseClickValue;
        private Label lbMouseClickPos;
        private Label lbMouseHoverPos;
        private Label lbMouseHoverValue;
        private Label lbChannelNames;
        private Label lbStatsStdDev;
        private Label label6;
        private Label label5;
        private Label label7;
        private Label label10;
        private Label lbClickSelectionPos;
        private Button bttnHelpTint;
        private Button bttnHelpCustomRegs;
        private MenuStrip msShortcuts;
        private ToolStripMenuItem tsmiShortcuts;
        private ToolStripMenuItem itemReset;
        private ToolStripMenuItem itemSaveRegMap;
        private CheckBox cbCustomRegHex0;
        private CheckBox cbCustomRegHex3;
        private CheckBox cbCustomRegHex2;
        private CheckBox cbCustomRegHex1;
        private Label label8;
        private Button bttnHelpDataInterface;
        private Button bttnHelpAnalysis;
        private Label label17;
        private GroupBox groupDisplay;
        private Button bttnHelpDisplay;
        private Label label18;
        private GroupBox groupRegistersExt;
        private PictureBox pbLogo;
        private TextBox tbPic1ColorMapMax;
        private TextBox tbPic1ColorMapMin;
        private TextBox tbPic0ColorMapMax;
        private TextBox tbPic0ColorMapMin;
        private Label lbColorMapMax;
        private Label lbColorMapMin;
        private Label label20;
        private Button bttnAECGet;
        private CheckBox cbAec;
        private ToolStripMenuItem itemSensorInfo;
        private Label lbPic0Name;
        private Label lbPic1Name;
        private Label label24;
        private CheckBox cbCustomRegAutoGet3;
        private CheckBox cbCustomRegAutoGet2;
        private CheckBox cbCustomRegAutoGet1;
        private CheckBox cbCustomRegAutoGet0;
        private CheckBox cbHdr;
        private ToolStripMenuItem itemSetOffset;
        private CheckBox cbPic1ColorMapAuto;
        private CheckBox cbPic0ColorMapAuto;
        private Label lbColorMapAutoSmooth;
        private CheckBox cbPic1ColorMapSmooth;
        private CheckBox cbPic0ColorMapSmooth;
        private ToolStripMenuItem tsmiImage;
        private ToolStripMenuItem itemSavePng;
        private ToolStripMenuItem itemRestoreRegMap;
        private ToolStripMenuItem itemSetFrameMode;
        private ToolStripMenuItem itemSetDistAmp;
        private ToolStripMenuItem itemSetDistAmpFlags;
        private ToolStripMenuItem itemSetXYZ;
        private ToolStripMenuItem itemSetXYZAmp;
        private ToolStripMenuItem itemSetDistAmpColor;
        private ToolStripMenuItem itemSetXYZAmpFlags;
        private ToolStripMenuItem itemsave100PNGs;
        private ToolStripMenuItem itemSaveJpeg;
        private Label label3;
        private Button bttnModulationFreqGet;
        private TextBox tbModulationFreq;
        private Button bttnModulationFreqSet;
        private ToolStripMenuItem itemSetRawPhases;
        private ToolStripMenuItem itemSetIntensities;
        private Label lbPic0Value;
        private Label lbPic1Value;
        private Label lbPic0ValueClick;
        private Label lbPic1ValueClick;
        private Label lbPic0ImageSize;
        private Label lbPic1ImageSize;
        private GroupBox gb0;
        private GroupBox gb1;

        /// <summary>
        /// Order matters here: queues, the semaphore and the default state are set up first,
        /// settings are migrated before InitializeComponent, and only after the controls exist are
        /// the window placement, the row arrays and the tab order applied.
        /// </summary>
        public EvdeLixForm(WindowConfig windowConfig)
        {
            drawIntervals_ = new Queue<long>(DRAW_INTERVALS_MAX_LEN);
            framesImageDataQueue_ = new Queue<ElneTroFrameExt>();
            // Starts with zero permits, so the image-data thread blocks until frameArrived
            // releases one permit per enqueued frame; with int.MaxValue as the maximum, Release
            // does not run into the semaphore's limit.
            framesImageDataSemaphore_ = new Semaphore(0, int.MaxValue);

            // Both colormap timers start at the same moment, so the first automatic calculation of
            // each image is measured from construction.
            pic0ColorMapCalcTime_ = DateTime.Now.Ticks; ;
            pic1ColorMapCalcTime_ = DateTime.Now.Ticks; ;

            mousePosX_ = -1;
            mousePosY_ = -1;
            mouseUpPosX_ = -1;
            mouseUpPosY_ = -1;
            mouseDownPosX_ = -1;
            mouseDownPosY_ = -1;

            // Statistics window of 5 frames; the ElneTro constructor hands this value to
            // elneTro_.statisticsMaxSize, and Load later writes the stored statsWindowWidth text
            // into txtStatsFrameCount.
            statisticsWindowSize_ = 5;

            // Placeholder until setProgramMode assigns the real top group.
            topMostControl = new Control();

            // Both maxima start at 1 instead of 0.
            maxPbHeight_ = 1;
            maxPbWidth_ = 1;

            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();

            // When the stored ApplicationVersion differs from the running assembly's version,
            // Upgrade copies the user settings of the previous application version. The new
            // version is then recorded and saved, so the copy happens once per version and does
            // not overwrite later changes on the next start.
            if (Properties.Settings.Default.ApplicationVersion != assembly.GetName().Version.ToString())
            {
                Properties.Settings.Default.Upgrade();
                Properties.Settings.Default.ApplicationVersion = assembly.GetName().Version.ToString();
                Properties.Settings.Default.Save();
            }

            // Must run before anything touches a designer control: the placement handlers, the row
            // arrays and the tab order below all use them.
            InitializeComponent();
            // Version.ToString(3) gives only the major, minor and build components, separated by
            // dots, appended after " V".
            Text += " V" + assembly.GetName().Version.ToString(3);

            programMode_ = windowConfig.programMode;

            // jalveTia is null when the ElneTro constructor chains here, because its WindowConfig
            // sets only programMode; in that case no JalveTia events are subscribed.
            jalveTia_ = windowConfig.jalveTia;
            if (jalveTia_ != null)
            {
                // The method group resolves to the frameArrived overload whose parameter matches
                // the event's delegate.
                jalveTia_.frameArrived += frameArrived;
                jalveTia_.connectionModeChangedEvent += connectionModeChanged;
            }

            // windowState picks the placement. 5 stores windowPosX/windowPosY as the saved
            // position; 1 maximizes; 2 chooses the top or bottom half by windowPosY 0 or 1; 3
            // chooses the left or right half by windowPosX; 4 chooses a quarter from both, e.g.
            // X=1, Y=0 gives the top-right quarter. Any other state or position leaves the saved
            // settings in effect.
            if (windowConfig.windowState == 5)
            {
                Properties.Settings.Default.mainPos = new Point(windowConfig.windowPosX, windowConfig.windowPosY);
            }
            else if (windowConfig.windowState == 1)
            {
                bttnFullscreen_Click(null, null);
            }
            else if (windowConfig.windowState == 2)
            {
                if (windowConfig.windowPosY == 0)
                {
                    bttnHalfscreen0_Click(null, null);
                }
                else if (windowConfig.windowPosY == 1)
                {
                    bttnHalfscreen1_Click(null, null);
                }
            }
            else if (windowConfig.windowState == 3)
            {
                if (windowConfig.windowPosX == 0)
                {
                    bttnHalfscreen2_Click(null, null);
                }
                else if (windowConfig.windowPosX == 1)
                {
                    bttnHalfscreen3_Click(null, null);
                }
            }
            else if (windowConfig.windowState == 4)
            {
                if (windowConfig.windowPosX == 0 && windowConfig.windowPosY == 0)
                {
                    bttnQuarterscreen0_Click(null, null);
                }
                else if (windowConfig.windowPosX == 1 && windowConfig.windowPosY == 0)
                {
                    bttnQuarterscreen1_Click(null, null);
                }
                else if (windowConfig.windowPosX == 0 && windowConfig.windowPosY == 1)
                {
                    bttnQuarterscreen2_Click(null, null);
                }
                else if (windowConfig.windowPosX == 1 && windowConfig.windowPosY == 1)
                {
                    bttnQuarterscreen3_Click(null, null);
                }
            }
            // For half and quarter placements, the bounds just set by the click handler are
            // written to the settings; otherwise Load would move the window back to the previously
            // saved position and size.
            if (windowConfig.windowState >= 2 && windowConfig.windowState <= 4)
            {
                // EvdeLixForm_Load places the window where the settings say
                Properties.Settings.Default.mainPos = Location;
                Properties.Settings.Default.mainSize = Size;
            }

            // The seven arrays list rows 0 to 3 in the same order, so code can loop over
            // CUSTOM_REGS_COUNT rows instead of naming each control.
            comboCustomRegs_ = new ComboBox[]
            { 
                comboCustomReg0, 
                comboCustomReg1, 
                comboCustomReg2, 
                comboCustomReg3 
            };

            tbCustomRegs_ = new TextBox[]
            { 
                tbCustomReg0, 
                tbCustomReg1, 
                tbCustomReg2, 
                tbCustomReg3 
            };

            // Unlike the other arrays, the tooltips are created here rather than by the designer,
            // one per row.
            tipCustomRegs_ = new ToolTip[]
            { 
                new ToolTip(), 
                new ToolTip(), 
                new ToolTip(), 
                new ToolTip() 
            };

            cbCustomRegsAutoGet_ = new CheckBox[]
            { 
                cbCustomRegAutoGet0, 
                cbCustomRegAutoGet1, 
                cbCustomRegAutoGet2, 
                cbCustomRegAutoGet3 
            };

            cbCustomRegsHex_ = new CheckBox[]
            { 
                cbCustomRegHex0, 
                cbCustomRegHex1, 
                cbCustomRegHex2, 
                cbCustomRegHex3 
            };

            bttnCustomRegsSet_ = new Button[]
            { 
                bttnCustomRegSet0, 
                bttnCustomRegSet1,
                bttnCustomRegSet2,
                bttnCustomRegSet3
            };

            bttnCustomRegsGet_ = new Button[]
            { 
                bttnCustomRegGet0, 
                bttnCustomRegGet1,
                bttnCustomRegGet2, 
                bttnCustomRegGet3,
            };

            // Tab Index Ordering
            int tabIndex = 1;
            // Tab order runs through the top image's channel and colormap range, then the bottom
            // image's, then exposure, integration time and frame rate, then each register row as
            // address, value, hex, set and get, and finally pbLogo.
            numPic0Channel.TabIndex = tabIndex++;
            tbPic0ColorMapMin.TabIndex = tabIndex++;
            tbPic0ColorMapMax.TabIndex = tabIndex++;
            numPic1Channel.TabIndex = tabIndex++;
            tbPic1ColorMapMin.TabIndex = tabIndex++;
            tbPic1ColorMapMax.TabIndex = tabIndex++;
            cbAec.TabIndex = tabIndex++;
            tbIntegrationTime.TabIndex = tabIndex++;
            bttnTintSet.TabIndex = tabIndex++;
            bttnTintGet.TabIndex = tabIndex++;
            tbFrameRate.TabIndex = tabIndex++;
            bttnFrameRateSet.TabIndex = tabIndex++;
            bttnFrameRateGet.TabIndex = tabIndex++;
            comboCustomReg0.TabIndex = tabIndex++;
            tbCustomReg0.TabIndex = tabIndex++;
            cbCustomRegHex0.TabIndex = tabIndex++;
            bttnCustomRegSet0.TabIndex = tabIndex++;
            bttnCustomRegGet0.TabIndex = tabIndex++;
            comboCustomReg1.TabIndex = tabIndex++;
            tbCustomReg1.TabIndex = tabIndex++;
            cbCustomRegHex1.TabIndex = tabIndex++;
            bttnCustomRegSet1.TabIndex = tabIndex++;
            bttnCustomRegGet1.TabIndex = tabIndex++;
            comboCustomReg2.TabIndex = tabIndex++;
            tbCustomReg2.TabIndex = tabIndex++;
            cbCustomRegHex2.TabIndex = tabIndex++;
            bttnCustomRegSet2.TabIndex = tabIndex++;
            bttnCustomRegGet2.TabIndex = tabIndex++;
            comboCustomReg3.TabIndex = tabIndex++;
            tbCustomReg3.TabIndex = tabIndex++;
            cbCustomRegHex3.TabIndex = tabIndex++;
            bttnCustomRegSet3.TabIndex = tabIndex++;
            bttnCustomRegGet3.TabIndex = tabIndex++;
            pbLogo.TabIndex = tabIndex++;
        }

        /**
         * @brief the visualizer of GarleDex: the frames of ElneTro, the registers through FenvoNo
         */
        public EvdeLixForm(ElneTro.ElneTro elneTro, FenvoNo.FenvoNo fenvoNo)
            : this(new WindowConfig { programMode = ProgramMode.expert })
        {
            // The chained constructor has already run with no JalveTia, so frames and statistics
            // reach this form only through the ElneTro subscriptions below.
            elneTro_ = elneTro;
            fenvoNo_ = fenvoNo;
            // Resolves to the SentisFrame overload, which converts each frame and then passes it
            // into the shared queueing path.
            elneTro_.FrameArrived += frameArrived;
            elneTro_.StatisticsFinished += statisticsFinished;
            // statisticsWindowSize_ still holds the constructor's value of 5 at this point.
            elneTro_.statisticsMaxSize = statisticsWindowSize_;

            // no counterpart on this pair: auto exposure and HDR (no such fields in FenvoNo.Register), NVM, default registers,
            // sensor information, global offset, and the frame modes that have no ElneTro image mode of their name
            cbAec.Visible = bttnAECGet.Visible = cbHdr.Visible = false;
            itemSaveRegMap.Visible = itemRestoreRegMap.Visible = itemSensorInfo.Visible = itemSetOffset.Visible = false;
            // Enum.IsDefined with a string compares member names exactly and case-sensitively, so
            // a menu text that differs from an ImgMode name only in case is hidden as well.
            foreach (ToolStripItem item in itemSetFrameMode.DropDownItems)
                item.Visible = Enum.IsDefined(typeof(ElneTro.ElneTro.ImgMode), item.Text);
        }

        /// <summary>
        /// Each stored value is written into its control, and the matching handler is then called
        /// directly with null arguments. This keeps the private fields in step even when the
        /// assignment raises no change event because the control already held that value.
        /// </summary>
        private void EvdeLixForm_Load(object sender, EventArgs e)
        {
            try
            {
                Location = Properties.Settings.Default.mainPos;
                Size = Properties.Settings.Default.mainSize;

                numPic0Channel.Value = Properties.Settings.Default.pic0Channel;
                numPic0Channel_ValueChanged(null, null);
                numPic1Channel.Value = Properties.Settings.Default.pic1Channel;
                numPic1Channel_ValueChanged(null, null);

                tbPic0ColorMapMin.Text = Properties.Settings.Default.pic0ColorMapMin;
                tbPic0ColorMapMax.Text = Properties.Settings.Default.pic0ColorMapMax;
                tbPic0ColorMap_TextChanged(null, null);
                // The smooth and auto checkboxes are only switched on here; a false setting leaves
                // them in their designer state before the handler reads them.
                if (Properties.Settings.Default.pic0ColorMapSmooth)
                {
                    cbPic0ColorMapSmooth.Checked = true;
                }
                cbPic0ColorMapSmooth_CheckedChanged(null, null);
                if (Properties.Settings.Default.pic0ColorMapAuto)
                {
                    cbPic0ColorMapAuto.Checked = true;
                }
                cbPic0ColorMapAuto_CheckedChanged(null, null);

                tbPic1ColorMapMin.Text = Properties.Settings.Default.pic1ColorMapMin;
                tbPic1ColorMapMax.Text = Properties.Settings.Default.pic1ColorMapMax;
                tbPic1ColorMap_TextChanged(null, null);
                if (Properties.Settings.Default.pic1ColorMapSmooth)
                {
                    cbPic1ColorMapSmooth.Checked = true;
                }
                cbPic1ColorMapSmooth_CheckedChanged(null, null);
                if (Properties.Settings.Default.pic1ColorMapAuto)
                {
                    cbPic1ColorMapAuto.Checked = true;
                }
                cbPic1ColorMapAuto_CheckedChanged(null, null);

                // Called once directly so the controls reflect the current connection mode before
                // any connectionModeChangedEvent arrives.
                connectionModeChanged();

                comboCustomReg0.Text = Properties.Settings.Default.customRegAddr0;
                comboCustomReg1.Text = Properties.Settings.Default.customRegAddr1;
                comboCustomReg2.Text = Properties.Settings.Default.customRegAddr2;
                comboCustomReg3.Text = Properties.Settings.Default.customRegAddr3;

                // The statistics and frame-rate threads start before the statistics window text
                // and the program mode are applied; the image-data thread starts last.
                calcStatisticsThread_ = new Thread(calcStatisticsRunFunction);
                calcStatisticsThread_.Start();

                frameRateThread_ = new Thread(frameRateRunFunction);
                frameRateThread_.Start();

                txtStatsFrameCount.Text = Properties.Settings.Default.statsWindowWidth;

                setProgramMode(programMode_);

                framesImageDataThread_ = new Thread(framesImageDataRunFunction);
                framesImageDataThread_.Start();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception: " + ex.Message + Environment.NewLine + Environment.NewLine + ex.StackTrace,
                "Unable to load Visualizer",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// demo hides the menu, the analysis group and register rows 1 to 3, then forces auto and
        /// smooth colormaps on both images and hides their controls. simple shows the menu and
        /// colormap controls but keeps only row 0. expert shows everything. Any other value changes
        /// no visibility and only repeats the layout below.
        /// </summary>
        public void setProgramMode(ProgramMode programMode)
        {
            if (programMode == ProgramMode.demo)
            {
                msShortcuts.Visible = false;
                groupDataAnalysis.Visible = false;

                comboCustomReg1.Visible = false;
                cbCustomRegAutoGet1.Visible = false;
                tbCustomReg1.Visible = false;
                bttnCustomRegGet1.Visible = false;
                bttnCustomRegSet1.Visible = false;
                cbCustomRegHex1.Visible = false;

                comboCustomReg2.Visible = false;
                cbCustomRegAutoGet2.Visible = false;
                tbCustomReg2.Visible = false;
                bttnCustomRegGet2.Visible = false;
                bttnCustomRegSet2.Visible = false;
                cbCustomRegHex2.Visible = false;

                comboCustomReg3.Visible = false;
                cbCustomRegAutoGet3.Visible = false;
                tbCustomReg3.Visible = false;
                bttnCustomRegGet3.Visible = false;
                bttnCustomRegSet3.Visible = false;
                cbCustomRegHex3.Visible = false;

                // The register group is cut down to row 0's bottom plus a 15-pixel margin, since
                // rows 1 to 3 are hidden.
                groupRegistersExt.Height = comboCustomReg0.Bottom + 15;


                // Each checkbox is changed, and its handler called, only when it is not already
                // checked, so the colormap fields follow the forced state.
                if (!cbPic0ColorMapSmooth.Checked)
                {
                    cbPic0ColorMapSmooth.Checked = true;
                    cbPic0ColorMapSmooth_CheckedChanged(null, null);
                }
                if (!cbPic0ColorMapAuto.Checked)
                {
                    cbPic0ColorMapAuto.Checked = true;
                    cbPic0ColorMapAuto_CheckedChanged(null, null);
                }
                if (!cbPic1ColorMapSmooth.Checked)
                {
                    cbPic1ColorMapSmooth.Checked = true;
                    cbPic1ColorMapSmooth_CheckedChanged(null, null);
                }
                if (!cbPic1ColorMapAuto.Checked)
                {
                    cbPic1ColorMapAuto.Checked = true;
                    cbPic1ColorMapAuto_CheckedChanged(null, null);
                }
                lbColorMapMin.Visible = false;
                tbPic0ColorMapMin.Visible = false;
                tbPic1ColorMapMin.Visible = false;
                lbColorMapMax.Visible = false;
                tbPic0ColorMapMax.Visible = false;
                tbPic1ColorMapMax.Visible = false;
                lbColorMapAutoSmooth.Visible = false;
                cbPic0ColorMapAuto.Visible = false;
                cbPic0ColorMapSmooth.Visible = false;
                cbPic1ColorMapAuto.Visible = false;
                cbPic1ColorMapSmooth.Visible = false;
            }
            if (programMode == ProgramMode.simple)
            {
                msShortcuts.Visible = true;
                groupDataAnalysis.Visible = true;

                comboCustomReg1.Visible = false;
                cbCustomRegAutoGet1.Visible = false;
                tbCustomReg1.Visible = false;
                bttnCustomRegGet1.Visible = false;
                bttnCustomRegSet1.Visible = false;
                cbCustomRegHex1.Visible = false;

                comboCustomReg2.Visible = false;
                cbCustomRegAutoGet2.Visible = false;
                tbCustomReg2.Visible = false;
                bttnCustomRegGet2.Visible = false;
                bttnCustomRegSet2.Visible = false;
                cbCustomRegHex2.Visible = false;

                comboCustomReg3.Visible = false;
                cbCustomRegAutoGet3.Visible = false;
                tbCustomReg3.Visible = false;
                bttnCustomRegGet3.Visible = false;
                bttnCustomRegSet3.Visible = false;
                cbCustomRegHex3.Visible = false;

                groupRegistersExt.Height = comboCustomReg0.Bottom + 15;
                lbColorMapMin.Visible = true;
                tbPic0ColorMapMin.Visible = true;
                tbPic1ColorMapMin.Visible = true;
                lbColorMapMax.Visible = true;
                tbPic0ColorMapMax.Visible = true;
                tbPic1ColorMapMax.Visible = true;
                lbColorMapAutoSmooth.Visible = true;
                cbPic0ColorMapAuto.Visible = true;
                cbPic0ColorMapSmooth.Visible = true;
                cbPic1ColorMapAuto.Visible = true;
                cbPic1ColorMapSmooth.Visible = true;
            }
            if (programMode == ProgramMode.expert)
            {
                msShortcuts.Visible = true;
                groupDataAnalysis.Visible = true;

                comboCustomReg1.Visible = true;
                cbCustomRegAutoGet1.Visible = true;
                tbCustomReg1.Visible = true;
                bttnCustomRegGet1.Visible = true;
                bttnCustomRegSet1.Visible = true;
                cbCustomRegHex1.Visible = true;

                comboCustomReg2.Visible = true;
                cbCustomRegAutoGet2.Visible = true;
                tbCustomReg2.Visible = true;
                bttnCustomRegGet2.Visible = true;
                bttnCustomRegSet2.Visible = true;
                cbCustomRegHex2.Visible = true;

                comboCustomReg3.Visible = true;
                cbCustomRegAutoGet3.Visible = true;
                tbCustomReg3.Visible = true;
                bttnCustomRegGet3.Visible = true;
                bttnCustomRegSet3.Visible = true;
                cbCustomRegHex3.Visible = true;

                groupRegistersExt.Height = comboCustomReg3.Bottom + 15;
                lbColorMapMin.Visible = true;
                tbPic0ColorMapMin.Visible = true;
                tbPic1ColorMapMin.Visible = true;
                lbColorMapMax.Visible = true;
                tbPic0ColorMapMax.Visible = true;
                tbPic1ColorMapMax.Visible = true;
                lbColorMapAutoSmooth.Visible = true;
                cbPic0ColorMapAuto.Visible = true;
                cbPic0ColorMapSmooth.Visible = true;
                cbPic1ColorMapAuto.Visible = true;
                cbPic1ColorMapSmooth.Visible = true;
            }

            // Groups are stacked upward from the window's height. Example: height 800, header 100
            // tall gives header top 800-45-100=655; a 60-tall register group gives 655-5-60=590; a
            // 120-tall display group gives 590-5-120=465; a 150-tall analysis group gives
            // 465-5-150=310.
            int currentPosition = Size.Height;

            currentPosition = groupDataHeader.Top = currentPosition - 45 - groupDataHeader.Height;

            // The extended register group takes space only when it is visible; otherwise
            // groupDisplay sits directly above the header.
            if(groupRegistersExt.Visible)
            {
                currentPosition = groupRegistersExt.Top = currentPosition - 5 - groupRegistersExt.Height;
            }

            currentPosition = groupDisplay.Top = currentPosition - 5 - groupDisplay.Height;

            // groupRegisters and the logo share groupDisplay's top edge, beside it rather than
            // stacked above it.
            groupRegisters.Top = groupDisplay.Top;

            pbLogo.Top = groupDisplay.Top;

            // groupDisplay is the top unless the analysis group is visible and stacked above it.
            topMostControl = groupDisplay;

            if (groupDataAnalysis.Visible)
            {
                currentPosition = groupDataAnalysis.Top = currentPosition - 5 - groupDataAnalysis.Height;
                topMostControl = groupDataAnalysis;
            }
            
            // The resize handler runs after the groups have moved and topMostControl has been set.
            EvdeLixForm_Resize(null, null);

            // Stored last, after the visibility and layout for the new mode are in place.
            programMode_ = programMode;
        }

        private void bttnFullscreen_Click(object sender, EventArgs e)
        {
            // Unlike the half and quarter handlers, this one changes only WindowState and leaves
            // the saved bounds alone.
            WindowState = FormWindowState.Maximized;
        }

        private void bttnHalfscreen0_Click(object sender, EventArgs e)
        {
            // Switching to Normal first makes the size and position below apply to the visible
            // window rather than to a maximized one. Top half of the primary screen's full bounds,
            // e.g. 1920x1080 gives 1920x540 at (0,0).
            WindowState = FormWindowState.Normal;
            Screen screen = Screen.PrimaryScreen;
            Height = screen.Bounds.Height / 2;
            Width = screen.Bounds.Width;
            Top = 0;
            Left = 0;
        }

        private void bttnHalfscreen1_Click(object sender, EventArgs e)
        {
            // Bottom half: integer division, e.g. a 1080-pixel-high screen gives height 540 and
            // top 540.
            WindowState = FormWindowState.Normal;
            Screen screen = Screen.PrimaryScreen;
            Height = screen.Bounds.Height / 2;
            Width = screen.Bounds.Width;
            Top = screen.Bounds.Height / 2;
            Left = 0;
        }

        private void bttnHalfscreen2_Click(object sender, EventArgs e)
        {
            // Left half: full height, half width, e.g. 960 on a 1920-pixel-wide screen.
            WindowState = FormWindowState.Normal;
            Screen screen = Screen.PrimaryScreen;
            Height = screen.Bounds.Height;
            Width = screen.Bounds.Width / 2;
            Top = 0;
            Left = 0;
        }

        private void bttnHalfscreen3_Click(object sender, EventArgs e)
        {
            // Right half: Left equals the half width, e.g. 960 on a 1920-pixel-wide screen; an odd
            // width such as 1366 gives 683 for both width and left.
            WindowState = FormWindowState.Normal;
            Screen screen = Screen.PrimaryScreen;
            Height = screen.Bounds.Height;
            Width = screen.Bounds.Width / 2;
            Top = 0;
            Left = screen.Bounds.Width / 2;
        }

        private void bttnQuarterscreen0_Click(object sender, EventArgs e)
        {
            // Top-left quarter, e.g. 960x540 at (0,0) on a 1920x1080 screen.
            WindowState = FormWindowState.Normal;
            Screen screen = Screen.PrimaryScreen;
            Height = screen.Bounds.Height / 2;
            Width = screen.Bounds.Width / 2;
            Top = 0;
            Left = 0;
        }

        private void bttnQuarterscreen1_Click(object sender, EventArgs e)
        {
            // Top-right quarter, e.g. 960x540 at (960,0).
            WindowState = FormWindowState.Normal;
            Screen screen = Screen.PrimaryScreen;
            Height = screen.Bounds.Height / 2;
            Width = screen.Bounds.Width / 2;
            Top = 0;
            Left = screen.Bounds.Width / 2;
        }

        private void bttnQuarterscreen2_Click(object sender, EventArgs e)
        {
            // Bottom-left quarter, e.g. 960x540 at (0,540).
            WindowState = FormWindowState.Normal;
            Screen screen = Screen.PrimaryScreen;
            Height = screen.Bounds.Height / 2;
            Width = screen.Bounds.Width / 2;
            Top = screen.Bounds.Height / 2;
            Left = 0;
        }

        private void bttnQuarterscreen3_Click(object sender, EventArgs e)
        {
            // Bottom-right quarter, e.g. 960x540 at (960,540).
            WindowState = FormWindowState.Normal;
            Screen screen = Screen.PrimaryScreen;
            Height = screen.Bounds.Height / 2;
            Width = screen.Bounds.Width / 2;
            Top = screen.Bounds.Height / 2;
            Left = screen.Bounds.Width / 2;
        }

        private void frameArrived(ElneTroFrameExt frameToClone)
        {
            // A frame without channels is dropped before any copy is made.
            if (frameToClone.channelExts == null) return;

            ElneTroFrameExt frame;
            try
            {
                // The copy constructor gives the image-data thread its own frame; if the copy
                // throws OutOfMemoryException, the frame is dropped without counting it as not
                // drawn.
                frame = new ElneTroFrameExt(frameToClone);
            }
            catch (OutOfMemoryException)
            {
                return;
            }
            

            // At most four frames wait for the image-data thread; a fifth arriving frame is
            // counted in framesNotDrawnCounter_ instead of queued.
            if (framesImageDataQueue_.Count < 4)
            {
                lock (framesImageDataQueue_)
                {
                    framesImageDataQueue_.Enqueue(frame);
                }
                
                // One permit per enqueued frame, released after the lock so the waiting thread
                // finds the frame once it wakes.
                framesImageDataSemaphore_.Release();
            }
            else
            {
                framesNotDrawnCounter_++;
            }
        }

        // each frame of ElneTro goes the way of JalveTia's frames
        private void frameArrived(SentisFrame sentisFrame)
        {
            // Carries SentisFrame's counter, timestamps and temperatures over unchanged, so
            // ElneTro frames look like JalveTia frames to the rest of the form.
            ElneTroFrameExt frame = new ElneTroFrameExt();
            frame.frameCounter = sentisFrame.frameCounter;
            frame.timeStamp = sentisFrame.timeStamp;
            frame.timeStampLocal = sentisFrame.timeStampLocal;
            frame.mainTemp = sentisFrame.mainTemp;
            frame.ledTemp = sentisFrame.ledTemp;
            frame.channelExts = new List<ElneTroFrameExt.Channel>(sentisFrame.nofChannels);
            for (int i = 0; i < sentisFrame.nofChannels; i++)
            {
                ElneTroFrameExt.Channel channel = new ElneTroFrameExt.Channel();
                // Channel names not in sentisChannelIds_ become ChannelId.Test; every channel uses
                // the frame-wide xRes and yRes.
                if (!sentisChannelIds_.TryGetValue(sentisFrame.channelNames[i], out channel.id))
                    channel.id = ChannelId.Test;
                channel.xRes = sentisFrame.xRes;
                channel.yRes = sentisFrame.yRes;
                // An id sharing any bit with Distance, X, Y or Z is in millimeters, everything
                // else is unitless; e.g. "Z" gives Millimeter, "Amp" and "Conf" give UnitLess.
                channel.unit = (channel.id & (ChannelId.Distance | ChannelId.X | ChannelId.Y | ChannelId.Z)) != 0 ? Unit.Millimeter : Unit.UnitLess;
                // Each raw channel list is converted value by value into a new List<float>.
                channel.data = sentisFrame.rawData[i].ConvertAll(value => (float)value);
                frame.channelExts.Add(channel);
            }
            // Kept so statisticsFinished can borrow the channel layout of the latest frame; the
            // queued copy is made by the other overload.
            lastFrame_ = frame;
            // frame is an ElneTroFrameExt, so this calls the other overload, which clones it and
            // queues the copy.
            frameArrived(frame);
        }

        // ElneTro's statistics of its last statisticsMaxSize frames, as JalveTia's getStatistics gives them: for each channel its averages, then its standard deviations
        private void statisticsFinished(List<List<double>> averages, List<List<double>> stdDeviations)
        {
            // Read once into a local so a frame arriving during the loop does not change the
            // layout mid-way; without any frame yet, the statistics are ignored.
            ElneTroFrameExt frame = lastFrame_;
            if (frame == null)
                return;
            ElneTroFrameExt statistics = new ElneTroFrameExt();
            statistics.channelExts = new List<ElneTroFrameExt.Channel>();
            // The loop stops at the first channel whose average count differs from that frame
            // channel's data count, so statistics for a different resolution produce fewer or no
            // channels. Example: two channels of 100 values with matching averages give four
            // statistics channels: average 0, deviation 0, average 1, deviation 1.
            for (int i = 0; i < frame.channelExts.Count && averages[i].Count == frame.channelExts[i].data.Count; i++)
            {
                // The frame's channel supplies id, resolution and unit; its data is replaced first
                // by the averages, then by the standard deviations.
                ElneTroFrameExt.Channel channel = frame.channelExts[i];
                channel.data = averages[i].ConvertAll(value => (float)value);
                statistics.channelExts.Add(channel);
                channel.data = stdDeviations[i].ConvertAll(value => (float)value);
                statistics.channelExts.Add(channel);
            }
            // Assigned only after the list is complete, so a reader of elneTroStatistics_ gets
            // either the previous or the finished new statistics.
            elneTroStatistics_ = statistics;
        }
    }
}
