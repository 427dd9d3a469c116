/*
 * Holds one sensor frame as up to four channels of integer samples plus metadata, and renders one
 * channel as colour pixels. Four static tables, indexed by [(int)imgMode, channel], give each
 * channel's name, signedness, bytes per pixel and default colour mode. calcColorData is the shared
 * core: it scales a channel's samples between rangeMin and rangeMax and maps them to a grey level
 * or to a blue-green-red ramp. It emits three bytes per pixel and repeats each pixel and each row
 * bloatFactor times. generateColors turns those bytes into Color values, and generateBmp copies
 * them into a 24-bit Bitmap.
 */
using System;

namespace ElneTro
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security;
    using System.Security.Permissions;

    /// <summary>
    /// The channel lists in rawData are read in row-major order, and calcColorData expects each
    /// rendered channel to hold at least xRes * yRes samples.
    /// </summary>
    public class SentisFrame
    {
        /// <summary>
        /// Outer index is the channel (0-3), inner index is the pixel at y * xRes + x; a list
        /// shorter than xRes * yRes makes calcColorData throw while rendering that channel.
        /// </summary>
        public List<List<int>> rawData;
        public List<string> channelNames;

        public ushort xRes;
        public ushort yRes;
        public byte nofChannels;
        public byte bytesPerPixel;
        /// <summary>
        /// Cast to int, this selects the row in every static table, so it must lie in 0..12 to
        /// match the thirteen rows each table has.
        /// </summary>
        public ElneTro.ImgMode imgMode;
        public DateTime timeStampLocal;
        public uint timeStamp;
        public ushort frameCounter;
        public sbyte mainTemp;
        public sbyte ledTemp;
        public ushort firmwareVersion;

        /// <summary>
        /// Rows follow (int)imgMode and columns follow the channel index 0-3, the same layout as
        /// the other three tables.
        /// </summary>
        public static string[,] channelDefNames = new string[,] { {"Dist","Amp", "N.a.",   "N.a." },
                                                                {"Dist","Amp", "Conf",  "N.a." },
                                                                {"N.a.","N.a.","N.a.","N.a." },
                                                                {"X", "Y", "Z",  "N.a." },
                                                                {"X", "Y", "Z", "Amp" },
                                                                {"X", "Y", "Z", "Color" },
                                                                {"N.a.", "N.a.","N.a.","N.a."},
                                                                {"Ph0", "Ph90","Ph180","Ph270"},
                                                                {"Ph270","Ph180","Ph90","Ph0"},
                                                                {"Dist","X","Y","Z"},
                                                                {"X","Amp","N.a.","N.a.",},
                                                                {"i","0xbeef","i*i",         "0"},
                                                                {"Dist","N.a.", "N.a.",  "N.a."} };

        /// <summary>
        /// A true entry makes the RGB branch of calcColorData skip its special values 0, 1 and
        /// 65535/-1 and colour every sample from the range.
        /// </summary>
        public static bool[,] channelDefSigned = new bool[,] { {false,false,false,false},
                                                               {false,false,false,false}, 
                                                               {false,false,false,false},
                                                               {false,true,true,false}, 
                                                               {false,true,true,false},
                                                               {false,true,true,false}, 
                                                               {false,false,false,false},
                                                               {false,false,false,false},
                                                               {false,false,false,false},
                                                               {false,true,true,true},
                                                               {false,false,false,false},
                                                               {false,false,false,false},
                                                               {false,false,false,false} };

        /// <summary>
        /// Same [mode, channel] layout as channelDefNames.
        /// </summary>
        public static int[,] channelDefBytesPerPixel = new int[,] { {2,2,0,0},
                                                                    {2,2,2,0},
                                                                    {0,0,0,0}, 
                                                                    {2,2,2,0},
                                                                    {2,2,2,2},
                                                                    {2,2,2,2}, 
                                                                    {0,0,0,0},
                                                                    {2,2,2,2},
                                                                    {2,2,2,2},
                                                                    {2,2,2,2},
                                                                    {2,2,0,0},
                                                                    {2,2,2,2},
                                                                    {2,0,0,0}
                                                                };

        /// <summary>
        /// Default asks calcColorData to look up bmpModes_ for the frame's mode and channel; None,
        /// in either case, yields an empty byte list.
        /// </summary>
        public enum ColorMode
        {
            None = 0,
            Default = 1,
            Monochrome = 2,
            RedGreenBlue = 3
        }

        /// <summary>
        /// Default colour mode per [mode, channel]; a None entry makes Default rendering of that
        /// channel produce no pixels at all.
        /// </summary>
        private static ColorMode[,] bmpModes_ = new ColorMode[,] { {ColorMode.RedGreenBlue, ColorMode.Monochrome,ColorMode.None,ColorMode.None },
                                                                  {ColorMode.RedGreenBlue, ColorMode.Monochrome,ColorMode.Monochrome,ColorMode.None }, 
                                                                  {ColorMode.None,         ColorMode.None,ColorMode.None,ColorMode.None },
                                                                  {ColorMode.RedGreenBlue, ColorMode.RedGreenBlue,ColorMode.RedGreenBlue,ColorMode.None }, 
                                                                  {ColorMode.RedGreenBlue, ColorMode.RedGreenBlue,ColorMode.RedGreenBlue,ColorMode.Monochrome },
                                                                  {ColorMode.RedGreenBlue, ColorMode.RedGreenBlue,ColorMode.RedGreenBlue,ColorMode.Monochrome }, 
                                                                  {ColorMode.None,         ColorMode.None,ColorMode.None,ColorMode.None },
                                                                  {ColorMode.Monochrome,   ColorMode.Monochrome,ColorMode.Monochrome,ColorMode.Monochrome },
                                                                  {ColorMode.Monochrome,   ColorMode.Monochrome,ColorMode.Monochrome,ColorMode.Monochrome },
                                                                  {ColorMode.RedGreenBlue, ColorMode.RedGreenBlue,ColorMode.RedGreenBlue,ColorMode.RedGreenBlue },
                                                                  {ColorMode.RedGreenBlue, ColorMode.Monochrome,ColorMode.None,ColorMode.None },
                                                                  {ColorMode.Monochrome,   ColorMode.Monochrome,ColorMode.Monochrome,ColorMode.Monochrome },
                                                                  {ColorMode.RedGreenBlue, ColorMode.None,ColorMode.None,ColorMode.None }
        };

        /// <summary>
        /// Creates four empty channels and four "N.a." names so indexes 0-3 are valid at once; the
        /// size and metadata fields stay zero until set.
        /// </summary>
        public SentisFrame()
        {
            rawData = new List<List<int>>();

            channelNames = new List<string>();
            for (int i = 0; i < 4; i++)
            {
                channelNames.Add("N.a.");

                rawData.Add(new List<int>());
            }
        }

        /// <summary>
        /// Deep-copies the channel lists and the name list, so changing samples in the copy leaves
        /// the source frame untouched; the value-type fields are copied as they are.
        /// </summary>
        public SentisFrame(SentisFrame frame)
        {
            rawData = new List<List<int>>();

            foreach (List<int> chanList in frame.rawData)
            {
                rawData.Add(new List<int>(chanList));
            }

            channelNames = new List<string>(frame.channelNames);
            xRes = frame.xRes;
            yRes = frame.yRes;
            nofChannels = frame.nofChannels;
            bytesPerPixel = frame.bytesPerPixel;
            imgMode = frame.imgMode;
            timeStampLocal = frame.timeStampLocal;
            timeStamp = frame.timeStamp;
            frameCounter = frame.frameCounter;
            mainTemp = frame.mainTemp;
            ledTemp = frame.ledTemp;
            firmwareVersion = frame.firmwareVersion;
        }

        /// <summary>
        /// Returns packed bytes, three per output pixel, row by row, for an image of (xRes *
        /// bloatFactor) by (yRes * bloatFactor) pixels; a None mode gives an empty list.
        /// </summary>
        private List<byte> calcColorData(int channel, ColorMode bmpMode, int rangeMin, int rangeMax, int bloatFactor)
        {
            // These bounds keep the divisor lRange_ positive for ordinary input: rangeMin = 500
            // with rangeMax = 500, or any rangeMax below it, gives lMax_ = 501 and lRange_ = 1.
            int lMin_ = Math.Min(rangeMin, int.MaxValue - 1);
            int lMax_ = Math.Max(rangeMax, rangeMin + 1);
            int lRange_ = lMax_ - lMin_;

            // A factor under 1 is raised to 1 here, so each pixel is written at least once.
            bloatFactor = Math.Max(bloatFactor, 1);

            List<byte> rawList = new List<byte>();

            int index = 0;
            // Byte count of one output row: for xRes = 176 and bloatFactor 2 it is 3 * 176 * 2 =
            // 1056.
            int oneLineLength_ = 3 * xRes * bloatFactor;
            
            // Default is resolved per frame mode and channel before branching.
            if (bmpMode == ColorMode.Default)
            {
                bmpMode = bmpModes_[(int)imgMode, channel];
            }

            if (bmpMode == ColorMode.Monochrome)
            {
                for (int iy = 0; iy < yRes; iy++)
                {
                    for (int ix = 0; ix < xRes; ix++)
                    {
                        // Widening to long keeps the product with 0xffff from overflowing; with
                        // range 0..1000 a sample of 500 gives 500 * 65535 / 1000 = 32767, and
                        // 32767 >> 8 = 127.
                        long scaled_ = ((long)rawData[channel][index] - lMin_) * 0xffff / lRange_;

                        byte color;
                        // Samples at or beyond the range ends clamp to full white or black instead
                        // of wrapping the byte.
                        if (scaled_ >= 0xffff)
                            color = 0xff;
                        else if (scaled_ <= 0)
                            color = 0x00;
                        else
                            color = (byte)(scaled_ >> 8);

                        // The same grey is written to all three bytes, bloatFactor times, which
                        // widens the pixel horizontally.
                        for (int i = 0; i < bloatFactor; ++i)
                        {
                            rawList.Add(color);
                            rawList.Add(color);
                            rawList.Add(color);
                        }
                        ++index;
                    }
                    
                    // for bloating add lines once more, peek at sample
                    if (bloatFactor > 1)
                    {
                        // Runs only after the whole source row is written: the last oneLineLength_
                        // bytes are that widened row, and appending it bloatFactor - 1 more times
                        // stretches the image vertically.
                        List<byte> oneLineRange = rawList.GetRange(rawList.Count - oneLineLength_, oneLineLength_);

                        for (int i = 0; i < (bloatFactor - 1); ++i)
                        {
                            rawList.AddRange(oneLineRange);
                        }
                    }
                }
            }
            else if (bmpMode == ColorMode.RedGreenBlue)
            {
                // Maps each sample onto a four-band colour ramp, with fixed colours for some
                // sample values of unsigned channels.
                for (int iy = 0; iy < yRes; iy++)
                {
                    for (int ix = 0; ix < xRes; ix++)
                    {
                        byte red, green, blue;

                        // For unsigned channels, sample 0 becomes white and sample 1 mid grey,
                        // whatever the range is.
                        if (!channelDefSigned[(int)imgMode, channel] && rawData[channel][index] == 0)
                        {
                            red = 0xff;
                            green = 0xff;
                            blue = 0xff;
                        }
                        else if (!channelDefSigned[(int)imgMode, channel] && rawData[channel][index] == 1)
                        {
                            red = 0x7f;
                            green = 0x7f;
                            blue = 0x7f;
                        }
                        else
                        {
                            // Unsigned samples of 65535 or -1 become black; signed channels reach
                            // the ramp for every value.
                            if (!channelDefSigned[(int)imgMode, channel] && (rawData[channel][index] == 65535 || rawData[channel][index] == -1))
                            {
                                red = 0x00;
                                green = 0x00;
                                blue = 0x00;
                            }
                            else
                            {
                                // The scaled value is clamped to 0..0xffff before choosing a band.
                                long scaled_ = (((long)rawData[channel][index] - lMin_)) * 0xffff / lRange_;
                                if (scaled_ < 0)
                                    scaled_ = 0;
                                if (scaled_ > 0xffff)
                                    scaled_ = 0xffff;

                                // Four bands of 0x3fff each: blue with green rising, green with
                                // blue falling, green with red rising, red with green falling. For
                                // example 0x6000 minus 0x3fff is 8193, so blue = 255 - 8193 * 255
                                // / 16383 = 128, green 255, red 0.
                                int colorBandWidth_ = 0x3fff;

                                if (scaled_ <= colorBandWidth_)
                                {
                                    {
                                        blue = 0xff;
                                        green = (byte)((scaled_ * 0xff) / colorBandWidth_);
                                        red = 0x00;
                                    }
                                }
                                else
                                {
                                    scaled_ -= colorBandWidth_;
                                    if (scaled_ <= colorBandWidth_)
                                    {
                                        blue = (byte)(0xff - (scaled_ * 0xff) / colorBandWidth_);
                                        green = 0xff;
                                        red = 0x00;
                                    }
                                    else
                                    {
                                        scaled_ -= colorBandWidth_;
                                        if (scaled_ <= colorBandWidth_)
                                        {
                                            blue = 0x00;
                                            green = 0xff;
                                            red = (byte)((scaled_ * 0xff) / colorBandWidth_);
                                        }
                                        else
                                        {
                                            scaled_ -= colorBandWidth_;
                                            if (scaled_ <= colorBandWidth_)
                                            {
                                                blue = 0x00;
                                                green = (byte)(0xff - (scaled_ * 0xff) / colorBandWidth_);
                                                red = 0xff;
                                            }
                                            else
                                            {
                                                // Reached only for scaled values 0xfffd to 0xffff,
                                                // which lie past the four bands that together span
                                                // 0xfffc.
                                                blue = 0x00;
                                                green = 0x00;
                                                red = 0xff;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Each coloured pixel is repeated bloatFactor times across the row, in the
                        // same byte order as the monochrome branch.
                        for (int i = 0; i < bloatFactor; ++i)
                        {
                            rawList.Add(red);
                            rawList.Add(green);
                            rawList.Add(blue);
                        }
                        ++index;
                    }

                    // for bloating add lines once more, peek at sample
                    if (bloatFactor > 1)
                    {
                        // Same vertical repetition as in the monochrome branch, so both modes give
                        // equal-sized output.
                        List<byte> oneLineRange = rawList.GetRange(rawList.Count - oneLineLength_, oneLineLength_);

                        for (int i = 0; i < (bloatFactor - 1); ++i)
                        {
                            rawList.AddRange(oneLineRange);
                        }
                    }
                }
            }

            // Count is 3 * xRes * yRes * bloatFactor squared for a rendered mode, or zero for
            // None.
            return rawList;
        }

        /// <summary>
        /// Yields one Color per output pixel in row-major order, covering the enlarged image.
        /// </summary>
        public List<Color> generateColors(int channel, ColorMode bmpMode, int rangeMin, int rangeMax, int bloatFactor)
        {
            var rawList_ = calcColorData(channel, bmpMode, rangeMin, rangeMax, bloatFactor);

            // - copy color data into a List of Colors
            List<Color> colorList_ = new List<Color>();

            for (int i = 0; i < (rawList_.Count); i += 3)
            {
                // Bytes are read as the third, second and first of each triple, which matches how
                // the bitmap from generateBmp shows the same triple.
                colorList_.Add(Color.FromArgb(rawList_[i + 2], rawList_[i + 1], rawList_[i]));
            }

            return colorList_;
        }

        /// <summary>
        /// The caller owns the returned Bitmap and should dispose it.
        /// </summary>
        public Bitmap generateBmp(int channel, ColorMode bmpMode, int rangeMin, int rangeMax, int bloatFactor)
        {
            var rawList_ = calcColorData(channel, bmpMode, rangeMin, rangeMax, bloatFactor);

            // - create bmp and get LockBits
            Bitmap bmpOut = new Bitmap(bloatFactor * xRes, bloatFactor * yRes, PixelFormat.Format24bppRgb);
            // Locking gives direct access to the pixel memory through Scan0 and Stride until
            // UnlockBits is called.
            BitmapData bmpData = bmpOut.LockBits(new Rectangle(0, 0, bloatFactor * xRes, bloatFactor * yRes),  ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);

            // - finally copy colors into bmp and unlock it
            byte[] bytes = rawList_.ToArray();
            // Copying row by row is needed because Stride is rounded up to a multiple of four
            // bytes; a 3-pixel row holds 9 bytes of data but has a stride of 12.
            for (int row = 0; row < bloatFactor * yRes; row++)
            {
                // The source offset steps through the packed list with no padding. Format24bppRgb
                // stores each pixel as blue, green, red in memory, so the first byte of each
                // triple is shown as the blue component.
                Marshal.Copy(bytes, row * 3 * bloatFactor * xRes, bmpData.Scan0 + row * bmpData.Stride, 3 * bloatFactor * xRes);
            }

            // Unlocking after the copy writes the data back into the bitmap; the bitmap should not
            // be used before this.
            bmpOut.UnlockBits(bmpData);

            return bmpOut;
        }
    }



}
