/*
 * Turns data produced off the UI thread into what the form shows: each camera frame becomes two
 * bitmaps plus hover, click, channel-name, color-range and temperature text, and frame rates,
 * custom register reads, statistics and alerts are shown as they arrive. Work that needs no
 * control, such as filling the bitmaps from the color buffers returned by jalveTia_ and building
 * message strings, runs on the calling thread. Every control write goes through this.Invoke, which
 * runs the delegate on the UI thread and blocks the caller until it finishes. The methods share
 * the form's selected channels, color-map ranges, mouse positions, orientation flag and
 * temperature-warning flag.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using JalveTia;

namespace EvdeLix
{
    public partial class EvdeLixForm : Form, WindowInterface
    {
        static int DRAW_INTERVALS_MAX_LEN = 30;

        //////////////////////////////////////////////////////////////////////////
        //
        // update GUI with new image
        //
        //////////////////////////////////////////////////////////////////////////

        public void updateGuiWithNewImage(JalveTia.ElneTroFrameExt frame,
                                          int height0, 
                                          int width0, 
                                          int height1, 
                                          int width1)
        {
            // The selected channels are read once into locals, so the bitmaps, the value lookups
            // and the delegates run later through Invoke all use the same pair of channel indices
            // within one call.
            int pic0Channel = pic0Channel_;
            int pic1Channel = pic1Channel_;

            //
            // update image
            //

            // get images

            Bitmap pic0 = null;
            // A zero width or height means picture 0 is not produced; pic0 stays null, and the UI
            // step later puts null into the picture box and skips the color-range text.
            if (height0 != 0 && width0 != 0)
            {
                // The byte count copied below is width0 * height0 * 3 (3 bytes per pixel in this
                // format). For example, 320 x 240 gives 230400 bytes.
                pic0 = new Bitmap(width0, height0, PixelFormat.Format24bppRgb);
                BitmapData pic0Data = pic0.LockBits(new Rectangle(0, 0, width0, height0), 
                                                    ImageLockMode.ReadWrite, 
                                                    PixelFormat.Format24bppRgb);
                // The color buffer for the chosen channel, mapped with the current min/max range
                // and no rotation, is copied straight into the locked pixel memory.
                Marshal.Copy((IntPtr)jalveTia_.getColorImageFromChannel(
                             frame, pic0Channel, 
                             pic0ColorMapMin_, pic0ColorMapMax_, JalveTia.Orientation.ROTATE_0).ToPointer(),
                             0, 
                             pic0Data.Scan0, 
                             width0 * height0 * 3);
                // Unlocking commits the copied bytes to the bitmap, so it has to happen before the
                // bitmap is handed to the picture box.
                pic0.UnlockBits(pic0Data);
            }

            Bitmap pic1 = null;
            if (height1 != 0 && width1 != 0)
            {
                pic1 = new Bitmap(width1, height1, PixelFormat.Format24bppRgb);
                BitmapData pic1Data = pic1.LockBits(new Rectangle(0, 0, width1, height1),
                                                    ImageLockMode.ReadWrite, 
                                                    PixelFormat.Format24bppRgb);
                Marshal.Copy((IntPtr)jalveTia_.getColorImageFromChannel(
                             frame, pic1Channel,
                             pic1ColorMapMin_, pic1ColorMapMax_, JalveTia.Orientation.ROTATE_0).ToPointer(),
                             0, 
                             pic1Data.Scan0, 
                             width1 * height1 * 3);
                pic1.UnlockBits(pic1Data);
            }

            // update hover value

            String hoverValueMsg = "hover: ";
            // An X of -1 marks that there is no hover position, and the message then stays "hover:
            // ".
            if (hoverMouseLoc_.X != -1)
            {
                // When the image is not shown top-down, the row is mirrored against the main
                // label's height. For example, with Height 240 and mouse Y 10, the row used is
                // 229.
                int yLoc = topDownBottomUp_ ? hoverMouseLoc_.Y :
                                              lbMainGui.Height - 1 - hoverMouseLoc_.Y;


                // Index 0 takes picture 0's size and channel, and any other index takes picture
                // 1's. The same mouse position is therefore looked up in both images.
                for (int j = 0; j < NM; ++j)
                {
                    int w = j == 0 ? width0 : width1;
                    int h = j == 0 ? height0 : height1;
                    // The pixel index is row-major. For example, row 10, width 320 and X 5 give
                    // 3205. Only the total range is checked, and a position outside it adds
                    // nothing for that picture.
                    int loc = yLoc * w + hoverMouseLoc_.X;
                    if (loc >= 0 && loc < w * h)
                    {
                        int channel = j == 0 ? pic0Channel : pic1Channel;

                        int intValue = frame.channelExts[channel].data[loc];
                        // Millimeter channels are also shown divided by 1000. For example, raw
                        // 1234 is shown as "1.23" with F2, and other units are shown unscaled.
                        double doubleValue = frame.channelExts[channel].unit == JalveTia.Unit.MILLIMETERS ?
                                                frame.channelExts[channel].data[loc] / 1000.0 :
                                                frame.channelExts[channel].data[loc];

                        // In RAW_DIST_AMPLITUDE_MODE only the raw integer appears. Otherwise the
                        // scaled value follows in parentheses, giving for example "hover: 1234
                        // (1.23) / 567 (567.00)".
                        hoverValueMsg += (j == 0 ? "" : " / ") + 
                                         intValue.ToString() + 
                                         ((frame.programMode == ProgramMode.RAW_DIST_AMPLITUDE_MODE) ? "" : 
                                         " (" + doubleValue.ToString("F2") + ")");
                    }
                }
            }

            // update clicked values

            const String NULL_VALUE = "xxxxx";

            String clickValuesMsg = "click:";
            // The first click point is looked up in picture 0's channel and size. A point outside
            // that buffer is still reported with its coordinates, but with the "xxxxx" placeholder
            // as its value.
            if (clickMouseLoc0_.X != -1)
            {
                int yLoc0 = topDownBottomUp_ ? clickMouseLoc0_.Y :
                                              lbMainGui.Height - 1 - clickMouseLoc0_.Y;

                int loc = yLoc0 * width0 + clickMouseLoc0_.X;
                if (loc >= 0 && loc < width0 * height0)
                {
                    int intValue = frame.channelExts[pic0Channel].data[loc];
                    double doubleValue = frame.channelExts[pic0Channel].unit == JalveTia.Unit.MILLIMETERS ?
                                             frame.channelExts[pic0Channel].data[loc] / 1000.0 :
                                             frame.channelExts[pic0Channel].data[loc];

                    // The row shown is the possibly mirrored yLoc0, not the raw mouse Y, so the
                    // coordinates match the data index used.
                    clickValuesMsg += (" (" + clickMouseLoc0_.X.ToString() + ", " + (yLoc0).ToString() + ") = " +
                                    intValue.ToString() +
                                    ((frame.programMode == ProgramMode.RAW_DIST_AMPLITUDE_MODE) ? "" :
                                     " (" + doubleValue.ToString("F2") + ")"));
                }
                else
                {
                    clickValuesMsg += (" (" + clickMouseLoc0_.X.ToString() + ", " + (yLoc0).ToString() + ") = " +
                                       NULL_VALUE);
                }
            }
            // The second click point is looked up in picture 1 and skipped when it equals the
            // first point, so one position is not reported twice.
            if ((clickMouseLoc1_.X != -1) && (clickMouseLoc1_ != clickMouseLoc0_))
            {
                int yLoc1 = topDownBottomUp_ ? clickMouseLoc1_.Y :
                                              lbMainGui.Height - 1 - clickMouseLoc1_.Y;
               
                int loc = yLoc1 * width1 + clickMouseLoc1_.X;
                if (loc >= 0 && loc < width1 * height1)
                {
                    int intValue = frame.channelExts[pic1Channel].data[loc];
                    double doubleValue = frame.channelExts[pic1Channel].unit == JalveTia.Unit.MILLIMETERS ?
                                             frame.channelExts[pic1Channel].data[loc] / 1000.0 :
                                             frame.channelExts[pic1Channel].data[loc];


                    clickValuesMsg += " / (" + (clickMouseLoc1_.X.ToString() + ", " + yLoc1.ToString() + ") = " +
                                      intValue.ToString() +
                                      ((frame.programMode == ProgramMode.RAW_DIST_AMPLITUDE_MODE) ? "" :
                                        " (" + doubleValue.ToString("F2") + ")"));
                }
                else
                {
                    clickValuesMsg += (" / (" + clickMouseLoc1_.X.ToString() + ", " + yLoc1.ToString() + ") = " +
                                       NULL_VALUE);
                }
            }

            // The hover and click labels are written on the UI thread before the channel names are
            // built, so they change before the images do.
            this.Invoke(new MethodInvoker(delegate()
            {
                lbMouseHoverValue.Text = hoverValueMsg;
                lbMouseClickValue.Text = clickValuesMsg;
            }));

            // update channels

            String channelNamesMsg = "output: ";
            String pic0ChannelName = "";
            String pic1ChannelName = "";

            // Each processing-map entry adds an abbreviation joined by "-". For example, DISTANCE
            // then AMPLITUDE gives "output: D-A", and an unlisted channel gives "*". If a selected
            // channel index is not in the map, its name stays empty.
            for (int i = 0; i < frame.processingMap.channel.Length; ++i)
            {
                channelNamesMsg += frame.processingMap.channel[i] == JalveTia.Channel.AMPLITUDE ? "A" :
                                   frame.processingMap.channel[i] == JalveTia.Channel.DISTANCE_AMPLITUDE ? "D_A" :
                                   frame.processingMap.channel[i] == JalveTia.Channel.DISTANCE ? "D" :
                                   frame.processingMap.channel[i] == JalveTia.Channel.DISTANCE_NOISE ? "D_N" :
                                   frame.processingMap.channel[i] == JalveTia.Channel.AMPLITUDE_NOISE ? "A_N" :
                                   "*";
                channelNamesMsg += i == (frame.processingMap.channel.Length - 1) ? "" : "-";

                if (i == pic0Channel)
                {
                    pic0ChannelName = frame.processingMap.channel[i] == JalveTia.Channel.AMPLITUDE ? "amplitude" :
                                      frame.processingMap.channel[i] == JalveTia.Channel.DISTANCE_AMPLITUDE ? "distAmp" :
                                      frame.processingMap.channel[i] == JalveTia.Channel.DISTANCE ? "distance" :
                                      frame.processingMap.channel[i] == JalveTia.Channel.DISTANCE_NOISE ? "noise" :
                                      frame.processingMap.channel[i] == JalveTia.Channel.AMPLITUDE_NOISE ? "ampNoise" :
                                      "unknown";
                }
                if (i == pic1Channel)
                {
                    pic1ChannelName = frame.processingMap.channel[i] == JalveTia.Channel.AMPLITUDE ? "amplitude" :
                                      frame.processingMap.channel[i] == JalveTia.Channel.DISTANCE_AMPLITUDE ? "distAmp" :
                                      frame.processingMap.channel[i] == JalveTia.Channel.DISTANCE ? "distance" :
                                      frame.processingMap.channel[i] == JalveTia.Channel.DISTANCE_NOISE ? "noise" :
                                      frame.processingMap.channel[i] == JalveTia.Channel.AMPLITUDE_NOISE ? "ampNoise" :
                                      "unknown";
                }
            }

            // update color map

            this.Invoke(new MethodInvoker(delegate()
            {
                // Only auto-ranged pictures that exist get their range boxes refreshed. Millimeter
                // channels round to 2 decimals and other channels to whole numbers, so 1234.567
                // becomes "1234.57" or "1235". Resetting the background to white clears any other
                // color left in the box.
                if (pic0 != null && pic0ColorMapAuto_)
                {
                    if (frame.channelExts[pic0Channel].unit == JalveTia.Unit.MILLIMETERS)
                    {
                        tbPic0ColorMapMin.Text = Math.Round(pic0ColorMapMin_, 2).ToString(CultureInfo.CurrentCulture);
                        tbPic0ColorMapMax.Text = Math.Round(pic0ColorMapMax_, 2).ToString(CultureInfo.CurrentCulture);
                    }
                    else
                    {
                        tbPic0ColorMapMin.Text = Math.Round(pic0ColorMapMin_, 0).ToString(CultureInfo.CurrentCulture);
                        tbPic0ColorMapMax.Text = Math.Round(pic0ColorMapMax_, 0).ToString(CultureInfo.CurrentCulture);
                    }

                    tbPic0ColorMapMin.BackColor = Color.White;
                    tbPic0ColorMapMax.BackColor = Color.White;
                }

                if (pic1 != null && pic1ColorMapAuto_)
                {
                    if (frame.channelExts[pic1Channel].unit == JalveTia.Unit.MILLIMETERS)
                    {
                        tbPic1ColorMapMin.Text = Math.Round(pic1ColorMapMin_, 2).ToString(CultureInfo.CurrentCulture);
                        tbPic1ColorMapMax.Text = Math.Round(pic1ColorMapMax_, 2).ToString(CultureInfo.CurrentCulture);
                    }
                    else
                    {
                        tbPic1ColorMapMin.Text = Math.Round(pic1ColorMapMin_, 0).ToString(CultureInfo.CurrentCulture);
                        tbPic1ColorMapMax.Text = Math.Round(pic1ColorMapMax_, 0).ToString(CultureInfo.CurrentCulture);
                    }

                    tbPic1ColorMapMin.BackColor = Color.White;
                    tbPic1ColorMapMax.BackColor = Color.White;
                }

                lbChannelNames.Text = channelNamesMsg;

                // images

                pbImagePic0.Width = width0;
                // The picture box takes the bitmap's exact size. Picture 1's position below is
                // based on this width.
                pbImagePic0.Height = height0;
                pbImagePic0.WaitOnLoad = true;
                // Each call creates new bitmaps, so the one being replaced is disposed first to
                // release it.
                if (pbImagePic0.Image != null) pbImagePic0.Image.Dispose();
                pbImagePic0.Image = pic0;

                pbImagePic1.Width = width1;
                pbImagePic1.Height = height1;
                // Picture 1 and its label are placed 5 pixels to the right of picture 0, so their
                // position follows width0 on every frame.
                lbPic1Name.Left = pbImagePic0.Right + 5;
                pbImagePic1.Left = pbImagePic0.Right + 5;
                pbImagePic1.WaitOnLoad = true;
                if (pbImagePic1.Image != null) pbImagePic1.Image.Dispose();
                pbImagePic1.Image = pic1;

                // update common image parameters

                lblFrameCounter.Text = frame.frameCounter.ToString();

                // Only readings between -100 and 150 are shown, as the value and its conversion
                // 1.8 * t + 32. For example, 90 is shown as "90.0 / 194.0".
                if (frame.ledTemp > -100 && frame.ledTemp < 150)
                {
                    lbTempLed.Text = frame.ledTemp.ToString("F1") + " / " +
                                        (1.8 * frame.ledTemp + 32).ToString("F1");

                    // At 90 or above the reading turns red and bold. The warning dialog appears
                    // only once while temperatureExceeded_ stays set, and never in
                    // CALIB_FIXED_MOD_MODE.
                    if (frame.ledTemp >= 90)
                    {
                        lbTempLed.ForeColor = System.Drawing.Color.Red;
                        lbTempLed.Font = new Font(lbTempLed.Font, FontStyle.Bold);
                        label13.ForeColor = System.Drawing.Color.Red;

                        if (!temperatureExceeded_ && programMode_ != ProgramMode.CALIB_FIXED_MOD_MODE)
                        {
                            temperatureExceeded_ = true;

                            String warning = "The temperature is dangerously high." + 
                                              Environment.NewLine;
                            warning += "Automatically setting the integration time to a save value (100µs).";
                            // The dialog is modal on the UI thread, so the frame thread waiting in
                            // Invoke stays blocked until the user answers. Only OK writes the
                            // integration time of 100, and Cancel leaves the register unchanged.
                            DialogResult result = MessageBox.Show(warning, "Warning",
                                MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
                            if (result == System.Windows.Forms.DialogResult.OK)
                            {
                                jalveTia_.writeRegister(JalveTia.BltTofRegister.RegisterName.LED_INTEGRATION_TIME, 100);
                            }
                        }
                    }
                    else
                    {
                        // Readings from 70 up to below 90 turn orange. Only this band clears
                        // temperatureExceeded_, so a later reading of 90 or more warns again only
                        // after a frame has reported a value in this band.
                        if (frame.ledTemp != 255 && frame.ledTemp >= 70)
                        {
                            temperatureExceeded_ = false;

                            lbTempLed.ForeColor = System.Drawing.Color.Orange;
                            lbTempLed.Font = new Font(lbTempLed.Font, FontStyle.Bold);
                            label13.ForeColor = System.Drawing.Color.Orange;
                        }
                        else
                        {
                            // Below 70 the normal text color and a regular font are restored.
                            lbTempLed.ForeColor = System.Drawing.SystemColors.ControlText;
                            lbTempLed.Font = new Font(lbTempLed.Font, FontStyle.Regular);
                            label13.ForeColor = System.Drawing.SystemColors.ControlText;
                        }
                    }
                }
                else
                {
                    // An out-of-range reading replaces the text only, and the color and font from
                    // the last valid reading stay.
                    lbTempLed.Text = "sensor error";
                }

                // The main temperature uses the same valid range and conversion, with no color
                // thresholds or warning.
                if (frame.mainTemp > -100 && frame.mainTemp < 150)
                {
                    lbTempMain.Text = frame.mainTemp.ToString("F1") + " / " +
                                        (1.8 * frame.mainTemp + 32).ToString("F1");
                }
                else
                {
                    lbTempMain.Text = "sensor error";
                }

                lbPic0Name.Text = pic0ChannelName;
                lbPic1Name.Text = pic1ChannelName;
            }));
        }

        //////////////////////////////////////////////////////////////////////////
        //
        // update GUI with frame rates
        //
        //////////////////////////////////////////////////////////////////////////

        public void updateGuiWithFrameRates(String frameRateProduced,
                                            String frameRateReceived,
                                            String frameRateDrawn)
        {
            this.Invoke(new MethodInvoker(delegate()
            {
                lbFrameRateProduced.Text = frameRateProduced;
                lbFrameRateReceived.Text = frameRateReceived;
                lbFrameRateDrawn.Text = frameRateDrawn;
            }));
        }

        //////////////////////////////////////////////////////////////////////////
        //
        // update GUI with control values
        //
        //////////////////////////////////////////////////////////////////////////

        public void updateGuiWithControlValue(int i)
        {
            // Row i of the custom-register table holds the register name combo box in column 0 and
            // its value text box in column 1. The casts throw if a different control is in either
            // cell.
            ComboBox comboBox = (ComboBox)(panCustRegs.GetControlFromPosition(0, i));
            TextBox textBox = (TextBox)(panCustRegs.GetControlFromPosition(1, i));

            int registerAddress = 0;
            // The combo box text is read on the UI thread, and the name is converted to an address
            // there, before the register is read.
            this.Invoke(new MethodInvoker(delegate()
            {
                registerAddress = jalveTia_.stringToRegisterAddress(comboBox.Text);
            }));

            Status status;
            // The register read runs on the calling thread between the two Invokes, so the UI
            // thread is not held while it runs.
            JalveTia.BltTofRegister register = 
                        jalveTia_.readRegister(registerAddress, out status);

            this.Invoke(new MethodInvoker(delegate()
            {
                // A failed read marks the control interface as bad and leaves the text box showing
                // its previous value.
                if (status != JalveTia.Status.OK)
                {
                    signalControlInterfaceBad();
                    return;
                }

                signalControlInterfaceGood();

                // Each row has its own hex check box. When it is checked, the raw value is shown
                // as uppercase hex, so 255 becomes "0xFF". Otherwise the register's own text form
                // is used.
                if (cbCustomRegsHex_[i].Checked)
                {
                    textBox.Text = "0x" + register.rawValue.ToString("x").ToUpper();
                }
                else
                {
                    textBox.Text = register.ToString();
                }
            }));
        }

        //////////////////////////////////////////////////////////////////////////
        //
        // update GUI with stats
        //
        //////////////////////////////////////////////////////////////////////////

        public void updateGuiWithStats(String averagesMsg, 
                                       String stdDevsMsg)
        {
            // Both statistics labels are set in one UI-thread call, so they change together.
            this.Invoke(new MethodInvoker(delegate()
            {
                lbStatsAverage.Text = averagesMsg;
                lbStatsStdDev.Text = stdDevsMsg;
            }));
        }

        //////////////////////////////////////////////////////////////////////////
        //
        // update GUI with alert
        //
        //////////////////////////////////////////////////////////////////////////

        public void updateGuiWithAlert(String msg)
        {
            // The message box is shown on the UI thread, and because Invoke waits, the caller
            // stays blocked until the user closes it.
            this.Invoke(new MethodInvoker(delegate()
            {
                MessageBox.Show(msg);
            }));
        }
    }
}
