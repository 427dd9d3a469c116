/*
 * Drives the visualizer window end to end. Each test opens a VisualizerWindow on the
 * StandInCamera's Api and waits until frames are drawn. It then works the controls through the
 * window's helpers and checks both the labels on screen and the device state read back through the
 * same Api. Values that change with arriving frames are checked by WaitFor polling; values that
 * are fixed once the window is shown are asserted directly. xUnit builds a new instance for each
 * Fact, so every test gets its own camera connection, which Dispose closes.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using JalveTia;
using Xunit;

// The visualizer's jobs (issue 5), each driven through the real window on the camera stand-in, under Xvfb.
// (one window at a time: the windows share their settings file)
[Collection("visualizer window")]
public class VisualizerTests : IDisposable
{
    /// <summary>
    /// Each test gets its own connection, which is opened here and closed in Dispose.
    /// </summary>
    readonly StandInCamera camera_ = new StandInCamera();
    /// <summary>
    /// Labels that list several channels join their lines with the platform newline, so expected
    /// texts are built with it.
    /// </summary>
    static readonly string NL = Environment.NewLine;

    public void Dispose()
    {
        camera_.Dispose();
    }

    /// <summary>
    /// Samples every seventh pixel in both directions and returns true at the first one whose red,
    /// green and blue differ. A picture whose sampled pixels are all grey returns false. The cast
    /// assumes the PictureBox holds a Bitmap.
    /// </summary>
    static bool inFalseColour(Image image)
    {
        Bitmap bitmap = (Bitmap)image;
        for (int x = 0; x < bitmap.Width; x += 7)
            for (int y = 0; y < bitmap.Height; y += 7)
            {
                Color c = bitmap.GetPixel(x, y);
                if (c.R != c.G || c.G != c.B)
                    return true;
            }
        return false;
    }

    static double number(string text)
    {
        // Parses the leading run of digits, dots and minus signs, so "12.5 mm" gives 12.5 and the
        // unit is dropped. Text that starts with any other character leaves an empty string, and
        // double.Parse throws. Invariant culture makes "." the decimal point whatever the
        // machine's locale.
        return double.Parse(new string(text.TakeWhile(c => char.IsDigit(c) || c == '.' || c == '-').ToArray()), CultureInfo.InvariantCulture);
    }

    [Fact]
    public void PicturesShowTheChosenChannelsInFalseColourWithTheirNamesAndColourMap()
    {
        using (VisualizerWindow w = new VisualizerWindow(camera_.Api))
        {
            // Waits until the second picture has an image and its name label reads Amplitude, so
            // the checks below see drawn pictures for channels 0 and 1.
            w.WaitFor(() => w.C<PictureBox>("pbImagePic1").Image != null && w.C<Label>("lbPic1Name").Text == "Amplitude", "both pictures drawn");
            Assert.Equal("Distance", w.Text("lbPic0Name"));
            Assert.Equal("Distance:" + NL + "Amplitude:", w.Text("lbChannelNames"));
            Assert.True(w.Ui(() => inFalseColour(w.C<PictureBox>("pbImagePic0").Image) && inFalseColour(w.C<PictureBox>("pbImagePic1").Image)));
            // Picture 1's name label starts at the same left edge as picture 1, and picture 1 lies
            // wholly to the right of picture 0.
            Assert.True(w.Ui(() => w.C<Label>("lbPic1Name").Left == w.C<PictureBox>("pbImagePic1").Left && w.C<PictureBox>("pbImagePic1").Left > w.C<PictureBox>("pbImagePic0").Right));

            // The picture's name label changes asynchronously after the channel is chosen, hence
            // the WaitFor.
            w.Ui(() => w.C<NumericUpDown>("numPic0Channel").Value = 1);
            w.WaitFor(() => w.C<Label>("lbPic0Name").Text == "Amplitude", "picture 0 shows channel 1");

            w.Ui(() => w.C<CheckBox>("cbPic1ColorMapAuto").Checked = false);
            // Waits for the frame counter to move once after auto goes off, so the manual limits
            // are typed only after a frame has been drawn without auto.
            string frameNumber = w.Text("lblFrameCounter");
            w.WaitFor(() => w.C<Label>("lblFrameCounter").Text != frameNumber, "the frame drawn while auto went off");
            w.Type("tbPic1ColorMapMin", "1000");
            w.Type("tbPic1ColorMapMax", "2000");
            // With auto off, this label shows the typed colour-map range as "min - max"; turning
            // auto back on replaces it.
            w.WaitFor(() => w.C<Label>("lbPic1ImageSize").Text == "1000 - 2000", "manual colour map");
            w.Ui(() => w.C<CheckBox>("cbPic1ColorMapAuto").Checked = true);
            w.WaitFor(() => w.C<Label>("lbPic1ImageSize").Text != "1000 - 2000", "auto colour map");
        }
    }

    [Fact]
    public void HoverAndDraggedSelectionShowPositionsValuesAndTheRedRectangle()
    {
        using (VisualizerWindow w = new VisualizerWindow(camera_.Api))
        {
            w.WaitFor(() => w.C<PictureBox>("pbImagePic0").Image != null, "a frame drawn");
            // Mouse converts channel pixel (80, 60) to picture-box coordinates; the position label
            // reports channel pixels. Raise only queues the event, but Text's Invoke runs after it
            // on the same UI thread, so the label is already updated.
            w.Mouse("pbImagePic0", "OnMouseMove", 80, 60);
            Assert.Equal("(80, 60):", w.Text("lbMouseHoverPos"));
            // The first line of the hover value belongs to channel 0, Distance, so it ends in mm.
            w.WaitFor(() => w.C<Label>("lbMouseHoverValue").Text.Split('\n')[0].EndsWith("mm"), "hover value");

            // Dragging from (19, 14) back up to (10, 10) is still reported smaller corner first,
            // so the label orders the corners whatever the drag direction.
            w.Mouse("pbImagePic0", "OnMouseDown", 19, 14);
            w.Mouse("pbImagePic0", "OnMouseUp", 10, 10);
            Assert.Equal("(10, 10)-(19, 14):", w.Text("lbMouseClickPos"));
            w.WaitFor(() => w.C<Label>("lbMouseClickValue").Text.Contains("mm"), "selection average");
            ElneTroFrameExt frame = camera_.Api.getFrameFromHistory();
            // Average of channel 0 over the inclusive block x 10..19, y 10..14, that is 10 by 5
            // pixels, in the latest frame; rows are 160 values wide. The label may come from a
            // different frame than the one fetched here, so the check allows ±20.
            double expected = Enumerable.Range(10, 5).SelectMany(y => Enumerable.Range(10, 10).Select(x => (double)frame.channelExts[0].data[x + y * 160])).Average();
            Assert.InRange(number(w.Text("lbMouseClickValue")), expected - 20, expected + 20);
            w.WaitFor(() =>
            {
                Bitmap picture = (Bitmap)w.C<PictureBox>("pbImagePic0").Image;
                // Scale is the number of bitmap pixels per channel pixel; for example, a 320-wide
                // bitmap gives 2.
                int scale = picture.Width / 160;
                // At row 12, the middle of rows 10..14, it checks the pixel just left of column 10
                // and the one at column 20, just right of column 19. Both must be red, so the
                // rectangle is drawn outside the selected pixels.
                return picture.GetPixel(10 * scale - 1, 12 * scale).ToArgb() == Color.Red.ToArgb() && picture.GetPixel(20 * scale, 12 * scale).ToArgb() == Color.Red.ToArgb();
            }, "red rectangle around the selection");

            // Leaving the picture resets the hover position to placeholders.
            w.Raise("pbImagePic0", "OnMouseLeave", EventArgs.Empty);
            Assert.Equal("(#, #):", w.Text("lbMouseHoverPos"));
        }
    }

    [Fact]
    public void DataHeaderShowsFrameNumberRatesTemperaturesAndWarns()
    {
        using (VisualizerWindow w = new VisualizerWindow(camera_.Api))
        {
            // A frame number other than 0 shows that frames arrive; the next change shows that the
            // counter keeps advancing.
            w.WaitFor(() => w.C<Label>("lblFrameCounter").Text != "0", "a frame number");
            string first = w.Text("lblFrameCounter");
            w.WaitFor(() => w.C<Label>("lblFrameCounter").Text != first, "the next frame number");
            // Rates must exceed 10 for produced and received frames and 5 for drawn ones.
            w.WaitFor(() => number(w.C<Label>("lbFrameRateProduced").Text) > 10 && number(w.C<Label>("lbFrameRateReceived").Text) > 10 &&
                            number(w.C<Label>("lbFrameRateDrawn").Text) > 5, "frame rates");
            // These are exact display strings of the device's readings at start, so their
            // formatting is part of the test.
            Assert.Equal("41.2 / 106.2", w.Text("lbTempLed"));
            Assert.Equal("35.5 / 95.9", w.Text("lbTempMain"));

            // Writing 75 to the LED board temperature register must turn the label orange.
            Assert.Equal(Status.Ok, camera_.Api.writeRegister(LorvedorTofRegister.RegisterName.LedBoardTemp, "75"));
            w.WaitFor(() => w.C<Label>("lbTempLed").ForeColor == Color.Orange, "orange from 70 degrees");
            Assert.Equal(Status.Ok, camera_.Api.writeRegister(LorvedorTofRegister.RegisterName.LedBoardTemp, "95"));
            // Answer waits for the warning, dismisses it with OK and returns its texts to search.
            Assert.Contains("dangerously high", w.Answer("Warning", DialogResult.OK));
            Assert.Equal(Color.Red, w.Ui(() => w.C<Label>("lbTempLed").ForeColor));
            uint integrationTime = 0;
            // After the warning, the integration time must reach 100; it is polled because the
            // write happens asynchronously.
            w.WaitFor(() => camera_.Api.getIntegrationTime(ref integrationTime) == Status.Ok && integrationTime == 100, "integration time set to 100 us");
        }
    }

    [Fact]
    public void AnalysisAveragesTheSelectionOverTheFramesTypedIn()
    {
        using (VisualizerWindow w = new VisualizerWindow(camera_.Api))
        {
            w.WaitFor(() => w.C<PictureBox>("pbImagePic0").Image != null, "a frame drawn");
            // Selects channel pixels 120..125 by 60..65; pixel (122, 62) near its middle serves as
            // the reference below.
            w.Mouse("pbImagePic0", "OnMouseDown", 120, 60);
            w.Mouse("pbImagePic0", "OnMouseUp", 125, 65);
            // Typing a frame count starts the statistics. The average label gets one line per
            // channel, so a newline means both channels are there.
            w.Type("txtStatsFrameCount", "10");
            w.WaitFor(() => w.C<Label>("lbStatsAverage").Text.Contains(NL), "averages of both channels");
            string[] averages = w.Text("lbStatsAverage").Split(new[] { NL }, StringSplitOptions.None);
            string[] stdDevs = w.Text("lbStatsStdDev").Split(new[] { NL }, StringSplitOptions.None);
            ElneTroFrameExt frame = camera_.Api.getFrameFromHistory();
            // The distance average must lie within 20 of a pixel near the selection's middle in
            // the latest frame, and it carries mm.
            Assert.InRange(number(averages[0]), frame.channelExts[0].data[122 + 62 * 160] - 20, frame.channelExts[0].data[122 + 62 * 160] + 20);
            Assert.EndsWith("mm", averages[0]);
            // Noise must be present but small: the distance standard deviation lies between 0.1
            // and 10, and the amplitude one between 0.1 and a tenth of its average.
            Assert.InRange(number(stdDevs[0]), 0.1, 10);
            Assert.InRange(number(stdDevs[1]), 0.1, number(averages[1]) / 10);

            // 200 frames is more than the window can average over, so the label reads n.a.
            w.Type("txtStatsFrameCount", "200");
            w.WaitFor(() => w.C<Label>("lbStatsAverage").Text == "n.a.", "no statistics beyond the frame history");
        }
    }

    [Fact]
    public void BasicRegistersGetAndSetWithButtonsAndEnterAndAutoExposure()
    {
        using (VisualizerWindow w = new VisualizerWindow(camera_.Api))
        {
            uint integrationTime = 0, modulationFrequency = 0;
            float frameRate = 0;
            // With enter true, Type also raises Enter, which writes the value to the device; the
            // Api is then polled until it reads the value back.
            w.Type("tbIntegrationTime", "500", true);
            w.WaitFor(() => camera_.Api.getIntegrationTime(ref integrationTime) == Status.Ok && integrationTime == 500, "integration time set");
            w.Type("tbFrameRate", "12", true);
            w.WaitFor(() => camera_.Api.getFrameRate(ref frameRate) == Status.Ok && frameRate == 12, "frame rate set");
            w.Type("tbModulationFreq", "30", true);
            // The modulation box is in MHz: typing 30 gives 30000000 on the device.
            w.WaitFor(() => camera_.Api.getModulationFrequency(ref modulationFrequency) == Status.Ok && modulationFrequency == 30000000, "modulation frequency set");
            // Clearing the box first proves that the Get button refilled it, not the earlier
            // typing.
            w.Type("tbFrameRate", "");
            w.Click("bttnFrameRateGet");
            w.WaitFor(() => w.C<TextBox>("tbFrameRate").Text == "12", "frame rate got");
            w.Click("bttnModulationFreqGet");
            w.WaitFor(() => w.C<TextBox>("tbModulationFreq").Text == "30", "modulation frequency got");

            Assert.True(w.Ui(() => w.C<CheckBox>("cbAec").Enabled));
            w.Ui(() => w.C<CheckBox>("cbAec").Checked = true);
            LorvedorTofRegister mode1 = null;
            // Checking AEC must leave Mode1 reading exactly 0x8.
            w.WaitFor(() => camera_.Api.readRegister(LorvedorTofRegister.RegisterName.Mode1, out mode1) == Status.Ok && mode1.rawValue == 0x8, "AEC bit of Mode1 set");
            // Mode1 is cleared and 700 is set through the Api, outside the window. The AEC Get
            // button must then show both: the checkbox off and 700 in the integration time box.
            Assert.Equal(Status.Ok, camera_.Api.writeRegister(LorvedorTofRegister.RegisterName.Mode1, 0u));
            Assert.Equal(Status.Ok, camera_.Api.setIntegrationTime(700));
            w.Click("bttnAECGet");
            w.WaitFor(() => !w.C<CheckBox>("cbAec").Checked && w.C<TextBox>("tbIntegrationTime").Text == "700", "exposure got");
        }
    }

    [Fact]
    public void CustomRegisterRowsGetAndSetByNameOrAddressInHex()
    {
        using (VisualizerWindow w = new VisualizerWindow(camera_.Api))
        {
            // Entering a register name fetches its value and rewrites the combo as the hex address
            // plus the name.
            w.Type("comboCustomReg1", "IntegrationTime", true);
            w.WaitFor(() => w.C<TextBox>("tbCustomReg1").Text == "1000", "register got by name");
            Assert.Equal("0x0005: IntegrationTime", w.Text("comboCustomReg1"));
            // Enter in the value box writes that row's register.
            w.Type("tbCustomReg1", "777", true);
            uint integrationTime = 0;
            w.WaitFor(() => camera_.Api.getIntegrationTime(ref integrationTime) == Status.Ok && integrationTime == 777, "register set");

            // With hex on, address 0x5 reads back the 777 written above, shown as 0x309.
            w.Ui(() => w.C<CheckBox>("cbCustomRegHex3").Checked = true);
            w.Type("comboCustomReg3", "0x5");
            w.Click("bttnCustomRegGet3");
            w.WaitFor(() => w.C<TextBox>("tbCustomReg3").Text == "0x309", "register got by address in hex");

            // An unknown name colours the combo orange as soon as it is typed, without Enter.
            w.Type("comboCustomReg2", "NoSuchRegister");
            Assert.Equal(Color.Orange, w.Ui(() => w.C<ComboBox>("comboCustomReg2").BackColor));
        }
    }

    // clicks a menu item that calls the device, and waits for the logo to light up green with the device's answer
    static void clickAndWaitForTheDevice(VisualizerWindow w, string item)
    {
        // The logo is at rest when its green is at most 10 above its red. Waiting for this first
        // keeps a green left over from an earlier answer from counting as the answer to this
        // click.
        w.WaitFor(() => w.C<PictureBox>("pbLogo").BackColor.G - w.C<PictureBox>("pbLogo").BackColor.R < 10, "the logo at rest");
        w.Click(item);
        w.WaitFor(() => w.C<PictureBox>("pbLogo").BackColor.G - w.C<PictureBox>("pbLogo").BackColor.R > 20, "the device's answer");
    }

    [Fact]
    public void MenuSavesPicturesSetsFrameModeOffsetAndTalksToTheDevice()
    {
        using (VisualizerWindow w = new VisualizerWindow(camera_.Api))
        {
            // Old output folders are removed, relative to the working directory, so the file
            // counts below see only this test's saves.
            foreach (string folder in new[] { "PNGs", "JPEGs" })
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            w.WaitFor(() => w.C<PictureBox>("pbImagePic0").Image != null, "a frame drawn");
            w.Click("itemSavePng");
            w.Click("itemSaveJpeg");
            // PNG names end in the channel name; both JPEGs land in one folder, so two files are
            // expected there.
            w.WaitFor(() => Directory.Exists("PNGs") && Directory.GetFiles("PNGs", "*_Distance.png").Length == 1 && Directory.GetFiles("PNGs", "*_Amplitude.png").Length == 1 &&
                            Directory.Exists("JPEGs") && Directory.GetFiles("JPEGs", "*.jpeg").Length == 2, "one PNG and one JPEG of each picture");
            w.Click("itemsave100PNGs");
            // savePng_ is read through C like any private field. The wait needs it at 0 and at
            // least 20 files in the PNG folder.
            w.WaitFor(() => Directory.GetFiles("PNGs").Length >= 20 && w.C<int>("savePng_") == 0, "a series of PNGs");

            w.Click("itemSetXYZ");
            // Frame mode XYZ lists three channels, and Intensities one.
            w.WaitFor(() => w.C<Label>("lbChannelNames").Text == "X:" + NL + "Y:" + NL + "Z:", "frame mode XYZ");
            w.Click("itemSetIntensities");
            w.WaitFor(() => w.C<Label>("lbChannelNames").Text == "GrayScale:", "frame mode Intensities");

            w.Click("itemSetOffset");
            // The offset dialog's first text box is filled with 25 before OK.
            w.Answer("Set global offset", DialogResult.OK, dialog => dialog.Controls.OfType<TextBox>().First().Text = "25");
            float offset = 0;
            w.WaitFor(() => camera_.Api.getGlobalOffset(ref offset) == Status.Ok && offset == 25, "global offset set");

            Assert.Equal(Status.Ok, camera_.Api.setIntegrationTime(600));
            // Waiting for the device's answer to the save keeps the 650 written next from racing
            // ahead of it. Reset must then bring back the saved 600, and Restore must bring back
            // 1000.
            clickAndWaitForTheDevice(w, "itemSaveRegMap");
            Assert.Equal(Status.Ok, camera_.Api.setIntegrationTime(650));
            w.Click("itemReset");
            uint integrationTime = 0;
            w.WaitFor(() => camera_.Api.getIntegrationTime(ref integrationTime) == Status.Ok && integrationTime == 600, "reset to the saved registers");
            w.Click("itemRestoreRegMap");
            w.WaitFor(() => camera_.Api.getIntegrationTime(ref integrationTime) == Status.Ok && integrationTime == 1000, "default registers");

            w.Click("itemSensorInfo");
            Assert.Contains("Serial number: 20417", w.Answer("Sensor information", DialogResult.OK));
        }
    }

    [Fact]
    public void HelpButtonsAndLogoShowTheirMessages()
    {
        using (VisualizerWindow w = new VisualizerWindow(camera_.Api))
        {
            // Each entry is "button:title"; each help text must contain its title followed by a
            // newline.
            foreach (string help in new[] { "bttnHelpDisplay:Display", "bttnHelpTint:Basic registers", "bttnHelpCustomRegs:Extended registers",
                                            "bttnHelpAnalysis:Data analysis", "bttnHelpDataInterface:Data header information" })
            {
                w.Click(help.Split(':')[0]);
                Assert.Contains(help.Split(':')[1] + NL, w.Answer("Visualizer", DialogResult.OK));
            }
            // Clicking the logo opens the About dialog.
            w.Raise("pbLogo", "OnClick", EventArgs.Empty);
            Assert.Contains("Visualizer V", w.Answer("About this software", DialogResult.OK));
        }
    }

    [Fact]
    public void ProgramModesWindowPlacementAndSettingsKeptOverClose()
    {
        using (VisualizerWindow w = new VisualizerWindow(camera_.Api, ProgramMode.demo, 4, 1, 1))
        {
            // Demo mode hides the menu, the analysis group and the custom registers, and starts
            // with auto and smooth colour map on.
            Assert.False(w.Ui(() => w.C<MenuStrip>("msShortcuts").Visible || w.C<GroupBox>("groupDataAnalysis").Visible || w.C<ComboBox>("comboCustomReg1").Visible));
            Assert.True(w.Ui(() => w.C<CheckBox>("cbPic0ColorMapAuto").Checked && w.C<CheckBox>("cbPic0ColorMapSmooth").Checked));
            // With the window state and position passed above, the window must cover the
            // bottom-right quarter of the primary screen.
            Rectangle screen = Screen.PrimaryScreen.Bounds;
            Assert.Equal(new Rectangle(screen.Width / 2, screen.Height / 2, screen.Width / 2, screen.Height / 2), w.Ui(() => w.Form.Bounds));

            // setProgramMode switches visibility at run time: simple shows the menu and analysis
            // but not the custom registers, and expert shows those too.
            w.Ui(() => ((WindowInterface)w.Form).setProgramMode(ProgramMode.simple));
            Assert.True(w.Ui(() => w.C<MenuStrip>("msShortcuts").Visible && w.C<GroupBox>("groupDataAnalysis").Visible && !w.C<ComboBox>("comboCustomReg1").Visible));
            w.Ui(() => ((WindowInterface)w.Form).setProgramMode(ProgramMode.expert));
            Assert.True(w.Ui(() => w.C<ComboBox>("comboCustomReg1").Visible));

            // These changes must be in the settings when the window closes.
            w.Ui(() => w.C<NumericUpDown>("numPic0Channel").Value = 1);
            w.Type("txtStatsFrameCount", "7");
            w.Type("comboCustomReg2", "FrameRate");
        }
        // keepSettings skips the reset to defaults, so this window loads what the first one saved
        // when it closed.
        using (VisualizerWindow w = new VisualizerWindow(camera_.Api, keepSettings: true))
        {
            Assert.Equal(1, w.Ui(() => w.C<NumericUpDown>("numPic0Channel").Value));
            Assert.Equal("7", w.Text("txtStatsFrameCount"));
            Assert.Equal("FrameRate", w.Text("comboCustomReg2"));
            Assert.True(w.Ui(() => w.C<CheckBox>("cbPic0ColorMapSmooth").Checked));
        }
    }
}
