using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing.Imaging;
using System.Drawing;
using System.Runtime.InteropServices;

namespace JalveTia
{
    public class ElneTroFrameExt
    {
        public byte firmwareVersionMinor;                   // use "getFirmwareVersion" instead
        public byte firmwareVersionMajor;                   // use "getFirmwareVersion" instead
        public byte firmwareVersionNonFunc;                 // use "getFirmwareVersion" instead
        public double mainTemp;                     // if not available: -2^31
        public double ledTemp;                     // if not available: -2^31
        public double genericTemp;                     // if not available: -2^31
        public UInt32 frameCounter;                       // if not available: 0
        public UInt32 timeStamp;                          // if not available: -2^31; Counts the time since reset of the camera. Frequency may vary depending on its value. Usually running at 100MHz
        public List<Channel> channelExts;
        public DateTime timeStampLocal;

        /// <summary>
        /// A value type: copying it copies the fields, but data stays a shared list, so an
        /// independent copy needs clone(). data is row-major with xRes * yRes values.
        /// </summary>
        public struct Channel
        {
            #region fields
            public ChannelId id;
            public UInt16 xRes;
            public UInt16 yRes;
            public Unit unit;
            public UInt32 integrationTime;
            public UInt32 modulationFrequency;
            public List<float> data;
            public String postProcessingNotes;
            #endregion

            #region clone
            /// <summary>
            /// Deep copy of the pixel list, so data must not be null. postProcessingNotes is
            /// shared, since strings are immutable.
            /// </summary>
            internal Channel clone()
            {
                Channel c = new Channel();

                c.id = this.id;
                c.xRes = this.xRes;
                c.yRes = this.yRes;
                c.unit = this.unit;
                c.integrationTime = this.integrationTime;
                c.modulationFrequency = this.modulationFrequency;
                c.data = new List<float>(this.data.Count);
                c.postProcessingNotes = this.postProcessingNotes;

                foreach (float f in this.data)
                {
                    c.data.Add(f);
                }

                return c;
            }
            #endregion
        }

        #region constructors
        /// <summary>
        /// Copies all header fields and deep-copies each channel, so later edits to either frame's
        /// pixel lists do not reach the other. A null channel list stays null. timeStampLocal is
        /// taken from the source rather than set to now.
        /// </summary>
        public ElneTroFrameExt(ElneTroFrameExt frameExt)
        {
            this.firmwareVersionMinor = frameExt.firmwareVersionMinor;
            this.firmwareVersionMajor = frameExt.firmwareVersionMajor;
            this.firmwareVersionNonFunc = frameExt.firmwareVersionNonFunc;
            this.mainTemp = frameExt.mainTemp;
            this.ledTemp = frameExt.ledTemp;
            this.genericTemp = frameExt.genericTemp;
            this.frameCounter = frameExt.frameCounter;
            this.timeStamp = frameExt.timeStamp;
            if (frameExt.channelExts != null)
            {
                this.channelExts = new List<Channel>(frameExt.channelExts.Count);
                foreach (Channel channel in frameExt.channelExts)
                {
                    this.channelExts.Add(channel.clone());
                }
            }
            this.timeStampLocal = frameExt.timeStampLocal;
        }

        /// <summary>
        /// timeStampLocal records the local time of construction. channelExts stays null until it
        /// is set.
        /// </summary>
        public ElneTroFrameExt()
        {
            this.timeStampLocal = DateTime.Now;
        }
        #endregion

        #region create scale
        /// <summary>
        /// Builds a single-channel test frame with the gradient along the longer axis. When xRes
        /// &lt;= yRes, the first row holds end and the rows fall towards start; otherwise columns
        /// rise from start towards end. The far end is never reached: start 0, end 100 and 4 rows
        /// give 100, 75, 50, 25. Rgb565 gets 65535 everywhere, which is white. Only id, xRes, yRes
        /// and data are set.
        /// </summary>
        public static ElneTroFrameExt createScale(float start, float end, int xRes, int yRes, ChannelId id)
        {
            Channel c = new Channel();
            c.data = new List<float>(xRes * yRes);
            if (id == ChannelId.Rgb565)
            {
                for (int i = 0; i < yRes; i++)
                {
                    for (int j = 0; j < xRes; j++)
                    {
                        c.data.Add(65535.0f);
                    }
                }
            }
            else if (xRes <= yRes)
            {
                float r;
                for (int i = 0; i < yRes; i++)
                {
                    // The arithmetic is done in float, so i / yRes does not truncate to 0.
                    r = (float)(end - (end - start) * i / yRes);
                    for (int j = 0; j < xRes; j++)
                    {
                        c.data.Add(r);
                    }
                }
            }
            else
            {
                for (int i = 0; i < yRes; i++)
                {
                    for (int j = 0; j < xRes; j++)
                    {
                        c.data.Add((float)(start + (end - start) * j / xRes));
                    }
                }
            }

            c.xRes = (ushort)xRes;
            c.yRes = (ushort)yRes;
            c.id = id;

            ElneTroFrameExt frame = new ElneTroFrameExt();
            frame.channelExts = new List<Channel>(1);
            frame.channelExts.Add(c);

            return frame;
        }
        #endregion

        #region output as BMP
        /// <summary>
        /// The colormac/mode how the values of the channel are interpreted.
        /// </summary>
        public enum ColorMode { Default,
                                Monochrome,
                                RedYellowGreenCyanBlue,
                                MagentaRedYellowGreenCyanBlue,
                                MagentaYellowGreenCyanBlue,
                                WhiteMagentaYellowGreenCyanBlueBlack,
                                WhiteMagentaRedYellowGreenCyanBlueBlack,
                                BlueMagentaYellowGreenCyanBlue,
                                WhiteMagentaYellowGreenCyanBlueMagentaYellowGreenCyanBlueBlack,
                                SaturationHueHueValue
        };

        /// <summary>
        /// Can be used to map specific values to specific colors.
        /// </summary>
        public struct ColorValuePair
        {
            /// <summary>
            /// The value that is supposed to result in the specified color
            /// </summary>
            public Int64 value;
            /// <summary>
            /// Red part of the color that the value is supposed to have
            /// </summary>
            public byte r;
            /// <summary>
            /// Green part of the color that the value is supposed to have
            /// </summary>
            public byte g;
            /// <summary>
            /// Blue part of the color that the value is supposed to have
            /// </summary>
            public byte b;
        }

        /// <summary>
        /// returns standard mode for the channel
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        static ElneTroFrameExt.ColorMode getStdColorMode(ChannelId id)
        {
            // Distance, coordinate, phase and test channels get the color ramp. The other listed
            // ids and any unlisted id get Monochrome.
            switch (id)
            {
                case ChannelId.Amplitude:
                case ChannelId.Confidence:
                case ChannelId.Flags:
                case ChannelId.Phase0:
                case ChannelId.Phase90:
                case ChannelId.Phase180:
                case ChannelId.Phase270: return ColorMode.Monochrome;
                case ChannelId.Distance:
                case ChannelId.Test:
                case ChannelId.X:
                case ChannelId.Y:
                case ChannelId.Z:
                case ChannelId.Phase: return ColorMode.RedYellowGreenCyanBlue;
                default: return ColorMode.Monochrome;
            }
        }

        /// <summary>
        /// Generate an array of the colors as defined by the input parameters/settings.
        /// </summary>
        /// <param name="channel">The ShortIR channel number as in the internal channel list</param>
        /// <param name="bmpMode">The colormac/mode that is used for the bitmap</param>
        /// <param name="rangeMin">The min value of the range, all lesser values (without extra mapping) will be saturated.</param>
        /// <param name="rangeMax">The max value of the range, all greater values (without extra mapping) will be saturated.</param>
        /// <param name="loopRange">Wrapping of rangeMin and rangeMax lead to loopRange*(rangeMax-rangeMin) range in which the colors loop 1.0..2.0 and so on times</param>
        /// <param name="bloatFactor">The value/factor with which the unscaled matrix is multiplied, e.g. 2x2 pixels for factor 2</param>
        /// <param name="extraMapping">Can be used to map specific values to specific colors without wrapping them</param>
        /// <param name="xRes">[out] The width of the resulting bitmap after the bloat factor has been applied, in pixels</param>
        /// <param name="yRes">[out] The height of the resulting bitmap after the bloat factor has been applied, in pixels</param>
        /// <returns>The color as 24 bit arrays, the last 8 bits may be left out. Start pixel is bottom left so that it can be directly used for reatime bitmap output.</returns>
        public byte[] calcColorData(int channel, ColorMode bmpMode, double rangeMin, double rangeMax, int loopRange, int bloatFactor, List<ColorValuePair> extraMapping, out int xRes, out int yRes)
        {
            xRes = yRes = 0;
            try
            {
                // An invalid channel index yields null, with xRes and yRes left at 0. The
                // channel's data must hold at least xRes * yRes values. Otherwise the indexing
                // throws an exception that the OutOfMemoryException handler does not catch.
                if (channel < 0 || channel >= this.channelExts.Count)
                {
                    return null;
                }
                // Zero or negative factors behave as 1.
                bloatFactor = Math.Max(bloatFactor, 1);
                loopRange = Math.Max(loopRange, 1);
                // Default is resolved from the channel id first, so the switch below never sees
                // Default.
                if (bmpMode == ColorMode.Default)
                {
                    bmpMode = getStdColorMode(channelExts[channel].id);
                }
                int i = 0;
                Channel c = channelExts[channel];
                #region sanity checks
                // A channel with zero width or height produces no image.
                if (c.xRes <= 0 || c.yRes <= 0)
                {
                    return null;
                }

                #endregion
                // Output is 3 bytes per pixel in B, G, R order, with rows packed back to back
                // without padding, already enlarged by bloatFactor in both directions. A 4x3
                // channel with bloatFactor 2 needs 3 * 8 * 6 = 144 bytes.
                byte[] bytes = new byte[3 * c.xRes * bloatFactor * c.yRes * bloatFactor];

                #region RGB565
                // RGB565 channels carry the color in the sample itself, so bmpMode, the range,
                // loopRange and extraMapping have no effect on them.
                if (c.id == ChannelId.Rgb565)
                {
                    int rowCompleted = 0;
                    UInt32 singleValue;
                    for (int y = 0; y < c.yRes; y++)
                    {
                        for (int x = 0; x < c.xRes; x++)
                        {
                            // The float is truncated to an integer holding a 5-6-5 word. Each
                            // field is widened to 8 bits by repeating its top bits in the low
                            // bits, so a full field gives 255 and zero gives 0. createScale fills
                            // such channels with 65535, which renders white.
                            singleValue = (UInt32)c.data[i];
                            // Each source pixel is written bloatFactor times side by side. The
                            // finished row is then repeated (bloatFactor - 1) more times by the
                            // block after the row loop.
                            for (int k = 0; k < bloatFactor; k++)
                            {
                                //firstByte: blue 5 bits from  << 3 and 3 bits form >> 2
                                bytes[rowCompleted + 0] = (byte)(((singleValue & 0x1f) << 3 | (singleValue & 0x1f) >> 2));
                                //secondByte: green 6 bits from  >> 3 and 2 bits from  >> 9
                                bytes[rowCompleted + 1] = (byte)(((singleValue & 0x7e0) >> 3 | (singleValue & 0x7e0) >> 9));
                                //thirdByte: red 5 bits from >> 8 and 3 bits from >> 13
                                bytes[rowCompleted + 2] = (byte)(((singleValue & 0xf800) >> 8 | (singleValue & 0xf800) >> 13));
                                rowCompleted += 3;
                            }
                            i++;
                        }
                        if (bloatFactor > 1)
                        {
                            // firstIndex is the start of the widened row just written, and every
                            // extra copy reads from that same row. With xRes 2 and bloatFactor 3,
                            // one source row yields three identical rows of 18 bytes.
                            int firstIndex = rowCompleted - (3 * c.xRes * bloatFactor); //3* because "RGB" is one index element
                            int lastIndex = rowCompleted;
                            for (int k = 0; k < (bloatFactor - 1); k++)  //bloat factor -1 because the first row is already in the array
                            {
                                for (int l = firstIndex; l < lastIndex; l++) //bloat horizontally, iterate over the pixels which are already in the array
                                {
                                    bytes[rowCompleted++] = bytes[l];
                                }
                            }
                        }
                    }

                    xRes = c.xRes * bloatFactor;
                    yRes = c.yRes * bloatFactor;
                    return bytes;
                }
                #endregion

                #region not RGB565
                int index = 0;
                // A rangeMin above this cap is treated as the cap, while the span still uses the
                // uncapped rangeMin + 1.
                double d_rangeMin = Math.Min(rangeMin, Int32.MaxValue - 1);
                // The span is always at least 1 because the upper bound is raised to rangeMin + 1,
                // so the division above never divides by zero. A rangeMax at or below rangeMin
                // gives a range one unit wide.
                double d_delta = Math.Max(rangeMax, rangeMin + 1) - d_rangeMin;
                #region iterate over pixels in rows
                for (int y = 0; y < c.yRes; y++)
                {
                    for (int x = 0; x < c.xRes; x++, i++)
                    {
                        bool found = false;
                        #region check if the pixel is a custom mapped one
                        if (extraMapping != null)
                        {
                            foreach (ColorValuePair p in extraMapping)
                            {
                                // extraMapping is checked before scaling. The integer key is
                                // compared with the float sample for exact equality, and the first
                                // matching entry wins. A matched pixel skips clamping and
                                // loopRange.
                                if (p.value == c.data[i])
                                {
                                    for (int j = 0; j < bloatFactor; j++)
                                    {
                                        bytes[index++] = p.b;
                                        bytes[index++] = p.g;
                                        bytes[index++] = p.r;
                                    }
                                    found = true;
                                    break;
                                }
                            }
                        }
                        #endregion
                        if (!found)
                        {
                            // Maps the sample linearly onto 0..65535 across [rangeMin, rangeMax].
                            // With rangeMin 0, rangeMax 1000 and a sample of 500 the result is
                            // 32767. Values outside the range are clamped just below, before any
                            // color is chosen.
                            Int64 value = (Int64)((c.data[i] - d_rangeMin) * 65535 / d_delta);
                            if (value < 0)
                            {
                                value = 0;
                            }
                            else if (value > 65535)
                            {
                                value = 65535;
                            }
                            // loopRange repeats the palette: the clamped value is multiplied and
                            // folded back by subtracting 65535. With loopRange 2, 40000 becomes
                            // 80000 and then 14465. An exact multiple of 65535 stays at 65535,
                            // because the loop only runs while the value is above it, so the top
                            // of the range keeps the last color.
                            value = value * loopRange;
                            while (value > 65535)
                            {
                                value -= 65535; //wrap colors
                            }
                            switch (bmpMode)
                            {
                                case ColorMode.Monochrome:
                                    {
                                        // The top 8 bits of the 16-bit level become the gray
                                        // value, so 65535 gives 255 and 255 gives 0.
                                        value = (byte)(value >> 8);
                                        for (int j = 0; j < bloatFactor; j++)
                                        {
                                            bytes[index++] = (byte)value;
                                            bytes[index++] = (byte)value;
                                            bytes[index++] = (byte)value;
                                        }
                                        break;
                                    }
                                case ColorMode.RedYellowGreenCyanBlue:
                                    {
                                        // zeroPos is 21845, one third of the range. The ramps
                                        // differ in width: red to yellow runs up to 21845, yellow
                                        // to green up to 32767, green to cyan up to 43690, and
                                        // cyan to blue up to 65535. The outer two segments are
                                        // therefore twice as wide as the middle two.
                                        const Int64 zeroPos = 1 * 65535 / 3;
                                        byte red, green, blue;
                                        if (value <= zeroPos)
                                        {
                                            red = 255;
                                            green = (byte)(value * 255 / zeroPos);
                                            blue = 0;
                                        }
                                        else if (value <= zeroPos + zeroPos / 2)
                                        {
                                            value -= zeroPos;
                                            red = (byte)(255 - value * 255 / (zeroPos / 2));
                                            green = 255;
                                            blue = 0;
                                        }
                                        else if (value <= 2 * zeroPos)
                                        {
                                            value -= zeroPos + zeroPos / 2;
                                            red = 0;
                                            green = 255;
                                            blue = (byte)(value * 255 / (zeroPos / 2));
                                        }
                                        else //<= 65535
                                        {
                                            value -= 2 * zeroPos;
                                            red = 0;
                                            green = (byte)(255 - value * 255 / zeroPos);
                                            blue = 255;
                                        }
                                        for (int j = 0; j < bloatFactor; j++)
                                        {
                                            bytes[index++] = blue;
                                            bytes[index++] = green;
                                            bytes[index++] = red;
                                        }
                                        break;
                                    }
                                case ColorMode.MagentaYellowGreenCyanBlue:
                                    {
                                        // Four segments of 16383 each: magenta to yellow, yellow
                                        // to green, green to cyan, and cyan to blue.
                                        const Int64 segLength = 65535 / 4;
                                        const Int64 zeroPos = 1 * 65535 / 4;
                                        byte red, green, blue;
                                        if (value <= zeroPos)
                                        {
                                            red = 255;
                                            green = (byte)(value * 255U / zeroPos);
                                            blue = (byte)(255U - value * 255U / zeroPos);
                                        }
                                        else if (value <= 2 * 65535 / 4)
                                        {
                                            value -= segLength;
                                            red = (byte)(255U - value * 255U / zeroPos);
                                            green = 255;
                                            blue = 0;
                                        }
                                        else if (value <= 3 * 65535 / 4)
                                        {
                                            value -= 2 * 65535 / 4;
                                            red = 0;
                                            green = 255;
                                            blue = (byte)(value * 255U / zeroPos);
                                        }
                                        else //<= 65535
                                        {
                                            value -= 3 * 65535 / 4;
                                            red = 0;
                                            green = (byte)(255U - value * 255U / zeroPos);
                                            blue = 255;
                                        }
                                        for (int j = 0; j < bloatFactor; j++)
                                        {
                                            bytes[index++] = blue;
                                            bytes[index++] = green;
                                            bytes[index++] = red;
                                        }
                                        break;
                                    }
                                case ColorMode.MagentaRedYellowGreenCyanBlue:
                                    {
                                        // Five segments of 13107 each: magenta to red, red to
                                        // yellow, yellow to green, green to cyan, and cyan to
                                        // blue.
                                        const Int64 segLength = 65535 / 5;
                                        const Int64 zeroPos = 1 * 65535 / 5;
                                        byte red, green, blue;
                                        if (value <= zeroPos)
                                        {
                                            red = 255;
                                            green = 0;
                                            blue = (byte)(255U - value * 255U / zeroPos);
                                        }
                                        else if (value <= 2 * zeroPos)
                                        {
                                            value -= segLength;
                                            red = 255;
                                            green = (byte)(value * 255U / zeroPos);
                                            blue = 0;
                                        }
                                        else if (value <= 3 * zeroPos)
                                        {
                                            value -= 2 * segLength;
                                            red = (byte)(255U - value * 255U / zeroPos);
                                            green = 255;
                                            blue = 0;
                                        }
                                        else if (value <= 4 * zeroPos)
                                        {
                                            value -= 3 * segLength;
                                            red = 0;
                                            green = 255;
                                            blue = (byte)(value * 255U / zeroPos);
                                        }
                                        else //<= 65535
                                        {
                                            value -= 4 * segLength;
                                            red = 0;
                                            green = (byte)(255U - value * 255U / zeroPos);
                                            blue = 255;
                                        }
                                        for (int j = 0; j < bloatFactor; j++)
                                        {
                                            bytes[index++] = blue;
                                            bytes[index++] = green;
                                            bytes[index++] = red;
                                        }
                                        break;
                                    }
                                case ColorMode.WhiteMagentaYellowGreenCyanBlueBlack:
                                    {
                                        // Six segments of 10922 each: white to magenta, magenta to
                                        // yellow, yellow to green, green to cyan, cyan to blue,
                                        // and then blue darkening.
                                        const Int64 segLength = 65535 / 6;
                                        const Int64 zeroPos = 1 * 65535 / 6;
                                        byte red, green, blue;
                                        if (value <= zeroPos)
                                        {
                                            red = 255;
                                            green = (byte)(255U - value * 255U / zeroPos);
                                            blue = 255;
                                        }
                                        else if (value <= 2 * 65535 / 6)
                                        {
                                            value -= segLength;
                                            red = 255;
                                            green = (byte)(value * 255U / zeroPos);
                                            blue = (byte)(255U - value * 255U / zeroPos);
                                        }
                                        else if (value <= 3 * 65535 / 6)
                                        {
                                            value -= 2 * 65535 / 6;
                                            red = (byte)(255U - value * 255U / zeroPos);
                                            green = 255;
                                            blue = 0;
                                        }
                                        else if (value <= 4 * 65535 / 6)
                                        {
                                            value -= 3 * 65535 / 6;
                                            red = 0;
                                            green = 255;
                                            blue = (byte)(value * 255U / zeroPos);
                                        }
                                        else if (value <= 5 * 65535 / 6)
                                        {
                                            value -= 4 * 65535 / 6;
                                            red = 0;
                                            green = (byte)(255U - value * 255U / zeroPos);
                                            blue = 255;
                                        }
                                        else //<= 65535
                                        {
                                            value -= 5 * 65535 / 6;
                                            red = 0;
                                            green = 0;
                                            // The last ramp is scaled by 8/10, so at 65535 blue
                                            // ends at 255 - 204 = 51 rather than 0.
                                            blue = (byte)(255U - value * 255U / zeroPos * 8 / 10);
                                        }
                                        for (int j = 0; j < bloatFactor; j++)
                                        {
                                            bytes[index++] = blue;
                                            bytes[index++] = green;
                                            bytes[index++] = red;
                                        }
                                        break;
                                    }
                                case ColorMode.WhiteMagentaRedYellowGreenCyanBlueBlack:
                                    {
                                        // Seven segments of 9362 each: white to magenta, magenta
                                        // to red, red to yellow, yellow to green, green to cyan,
                                        // cyan to blue, and then blue darkening.
                                        const Int64 segLength = 65535 / 7;
                                        const Int64 zeroPos = 1 * 65535 / 7;
                                        byte red, green, blue;
                                        if (value <= zeroPos)
                                        {
                                            red = 255;
                                            green = (byte)(255U - value * 255U / zeroPos);
                                            blue = 255;
                                        }
                                        else if (value <= 2 * zeroPos)
                                        {
                                            value -= segLength;
                                            red = 255;
                                            green = 0;
                                            blue = (byte)(255U - value * 255U / zeroPos);
                                        }
                                        else if (value <= 3 * zeroPos)
                                        {
                                            value -= 2 * segLength;
                                            red = 255;
                                            green = (byte)(value * 255U / zeroPos);
                                            blue = 0;
                                        }
                                        else if (value <= 4 * zeroPos)
                                        {
                                            value -= 3 * segLength;
                                            red = (byte)(255U - value * 255U / zeroPos);
                                            green = 255;
                                            blue = 0;
                                        }
                                        else if (value <= 5 * zeroPos)
                                        {
                                            value -= 4 * segLength;
                                            red = 0;
                                            green = 255;
                                            blue = (byte)(value * 255U / zeroPos);
                                        }
                                        else if (value <= 6 * zeroPos)
                                        {
                                            value -= 5 * segLength;
                                            red = 0;
                                            green = (byte)(255U - value * 255U / zeroPos);
                                            blue = 255;
                                        }
                                        else //<= 65535
                                        {
                                            value -= 6 * segLength;
                                            red = 0;
                                            green = 0;
                                            // The last ramp is scaled by 7/10, so at 65535 blue
                                            // ends at 255 - 178 = 77.
                                            blue = (byte)(255U - value * 255U / zeroPos * 7 / 10);
                                        }
                                        for (int j = 0; j < bloatFactor; j++)
                                        {
                                            bytes[index++] = blue;
                                            bytes[index++] = green;
                                            bytes[index++] = red;
                                        }
                                        break;
                                    }
                                case ColorMode.BlueMagentaYellowGreenCyanBlue:
                                    {
                                        // Five segments of 13107 each: blue to magenta, magenta to
                                        // yellow, yellow to green, green to cyan, and cyan to
                                        // blue. Both ends of the palette are therefore blue.
                                        const Int64 segLength = 65535 / 5;
                                        const Int64 zeroPos = 1 * 65535 / 5;
                                        byte red, green, blue;
                                        if (value <= zeroPos)
                                        {
                                            red = (byte)(value * 255U / zeroPos);
                                            green = 0;
                                            blue = 255;
                                        }
                                        else if (value <= 2 * zeroPos)
                                        {
                                            value -= segLength;
                                            red = 255;
                                            green = (byte)(value * 255U / zeroPos);
                                            blue = (byte)(255U - value * 255U / zeroPos);
                                        }
                                        else if (value <= 3 * zeroPos)
                                        {
                                            value -= 2 * segLength;
                                            red = (byte)(255U - value * 255U / zeroPos);
                                            green = 255;
                                            blue = 0;
                                        }
                                        else if (value <= 4 * zeroPos)
                                        {
                                            value -= 3 * segLength;
                                            red = 0;
                                            green = 255;
                                            blue = (byte)(value * 255U / zeroPos);
                                        }
                                        else //<= 65535
                                        {
                                            value -= 4 * segLength;
                                            red = 0;
                                            green = (byte)(255U - value * 255U / zeroPos);
                                            blue = 255;
                                        }
                                        for (int j = 0; j < bloatFactor; j++)
                                        {
                                            bytes[index++] = blue;
                                            bytes[index++] = green;
                                            bytes[index++] = red;
                                        }
                                        break;
                                    }
                                case ColorMode.WhiteMagentaYellowGreenCyanBlueMagentaYellowGreenCyanBlueBlack:
                                    {
                                        // The rainbow runs twice in eleven ramps: white to
                                        // magenta, magenta to yellow, yellow to green, green to
                                        // cyan, cyan to blue, blue to magenta, and then the same
                                        // ramps again down to blue, followed by blue darkening.
                                        // The yellow-to-green and green-to-cyan ramps use half
                                        // segments (zeroPosHalf, 3640), so all widths add up to
                                        // nine ninths.
                                        const Int64 segLength = 65535 / 9;
                                        const Int64 zeroPos = 1 * 65535 / 9;
                                        const Int64 zeroPosHalf = 1 * 65535 / 18;

                                        byte red, green, blue;
                                        if (value <= zeroPos)
                                        {
                                            red = 255;
                                            green = (byte)(255U - value * 255U / zeroPos);
                                            blue = 255;
                                        }
                                        else if (value <= 2 * 65535 / 9)
                                        {
                                            value -= segLength;
                                            red = 255;
                                            green = (byte)(value * 255U / zeroPos);
                                            blue = (byte)(255U - value * 255U / zeroPos);
                                        }
                                        else if (value <= 5 * 65535 / 18)
                                        {
                                            value -= 2 * 65535 / 9;
                                            red = (byte)(255U - value * 255U / (zeroPosHalf));
                                            green = 255;
                                            blue = 0;
                                        }
                                        else if (value <= 3 * 65535 / 9)
                                        {
                                            value -= 5 * 65535 / 18;
                                            red = 0;
                                            green = 255;
                                            blue = (byte)(value * 255U / (zeroPosHalf));
                                        }
                                        else if (value <= 4 * 65535 / 9)
                                        {
                                            value -= 3 * 65535 / 9;
                                            red = 0;
                                            green = (byte)(255U - value * 255U / zeroPos);
                                            blue = 255;
                                        }
                                        else if (value <= 5 * 65535 / 9)
                                        {
                                            value -= 4 * 65535 / 9;
                                            red = (byte)(value * 255U / zeroPos);
                                            green = 0;
                                            blue = 255;
                                        }
                                        else if (value <= 6 * 65535 / 9)
                                        {
                                            value -= 5 * 65535 / 9;
                                            red = 255;
                                            green = (byte)(value * 255U / zeroPos);
                                            blue = (byte)(255U - value * 255U / zeroPos);
                                        }
                                        else if (value <= 13 * 65535 / 18)
                                        {
                                            value -= 6 * 65535 / 9;
                                            red = (byte)(255U - value * 255U / zeroPosHalf);
                                            green = 255;
                                            blue = 0;
                                        }
                                        else if (value <= 7 * 65535 / 9)
                                        {
                                            value -= 13 * 65535 / 18;
                                            red = 0;
                                            green = 255;
                                            blue = (byte)(value * 255U / (zeroPosHalf));
                                        }
                                        else if (value <= 8 * 65535 / 9)
                                        {
                                            value -= 7 * 65535 / 9;
                                            red = 0;
                                            green = (byte)(255U - value * 255U / zeroPos);
                                            blue = 255;
                                        }
                                        else //<= 65535
                                        {
                                            value -= 8 * 65535 / 9;
                                            red = 0;
                                            green = 0;
                                            // At 65535 blue ends near 77 because of the 7/10
                                            // scaling.
                                            blue = (byte)(255U - value * 255U / zeroPos * 7 / 10);
                                        }

                                        for (int j = 0; j < bloatFactor; j++)
                                        {
                                            bytes[index++] = blue;
                                            bytes[index++] = green;
                                            bytes[index++] = red;
                                        }
                                        break;
                                    }
                                case ColorMode.SaturationHueHueValue:
                                    {
                                        // Four HSV ramps with widths of 1, 7, 6 and 2 sixteenths.
                                        // First, saturation rises from 0.2 to 1 at hue 330. Next,
                                        // hue falls from 330 to 30, then from 30 to -105, which
                                        // hsvToRgb wraps to 255. Last, value falls from 1 to 0.2
                                        // at hue 255. The thresholds are 4095, 32767 and 57343.
                                        const Int64 zeroPosSat = 1 * 65535 / 16;
                                        const Int64 zeroPosHue = 8 * 65535 / 16;
                                        const Int64 zeroPosValue = 14 * 65535 / 16;

                                        byte red, green, blue;
                                        if (value <= zeroPosSat)
                                        {
                                            hsvToRgb(330.0, 0.2d + value * 0.8d / (65535 / 16.0d), 1.0d, out red, out green, out blue);
                                        }
                                        else if (value <= zeroPosHue)
                                        {
                                            value -= zeroPosSat;
                                            hsvToRgb(330.0d - value * 300.0d / (7 * 65535 / 16.0d), 1.0d, 1.0d, out red, out green, out blue);
                                        }
                                        else if (value <= zeroPosValue)
                                        {
                                            value -= zeroPosHue;
                                            hsvToRgb(30.0d - value * 135.0d / (6 * 65535 / 16.0d), 1.0d, 1.0d, out red, out green, out blue);
                                        }
                                        else
                                        { //<= 65535
                                            value -= zeroPosValue;
                                            hsvToRgb(255.0d, 1.0d, 1.0d - value * 0.8d / (2 * 65535 / 16.0d), out red, out green, out blue);
                                        }

                                        for (int j = 0; j < bloatFactor; j++)
                                        {
                                            bytes[index++] = blue;
                                            bytes[index++] = green;
                                            bytes[index++] = red;
                                        }
                                        break;
                                    }
                            }
                        }
                    }
                    if (bloatFactor > 1)
                    {
                        int firstIndex = index - (3 * c.xRes * bloatFactor); //3* because "RGB" is one index element
                        int lastIndex = index;
                        for (int k = 0; k < (bloatFactor - 1); k++)  //bloat factor -1 because the first row is already in the array
                        {
                            for (int l = firstIndex; l < lastIndex; l++) //bloat horizontally, iterate over the pixels which are already in the array
                            {
                                bytes[index++] = bytes[l];
                            }
                        }
                    }
                }
                #endregion
                xRes = c.xRes * bloatFactor;
                yRes = c.yRes * bloatFactor;
                return bytes;
                #endregion
            }
            catch (OutOfMemoryException)
            {
            }
            return null;
        }

        /// <summary>
        /// Transform a HSV color to a RGB color
        /// </summary>
        /// <param name="hue">Colorangle</param>
        /// <param name="saturation">View corollary: stands for distance from 0° and 360°</param>
        /// <param name="value">Light value</param>
        /// <param name="r">The red-part</param>
        /// <param name="g">The green-part</param>
        /// <param name="b">The blue-part</param>
        static void hsvToRgb(double hue, double saturation, double value, out byte r, out byte g, out byte b)
        {
            // Hue is folded into 0..360, so -105 becomes 255. 360 itself stays and gets the same
            // sextant as 0 through the modulo below.
            while (hue < 0)
                hue += 360;
            while (hue > 360)
                hue -= 360;
            // h_i picks one of six 60-degree sextants and f is the position inside it. Hue 255
            // gives h_i 4 and f 0.25.
            int h_i = Convert.ToInt32(Math.Floor(hue / 60)) % 6;
            var f = hue / 60 - Math.Floor(hue / 60);

            value = value * 255;
            // Convert.ToInt32 rounds to the nearest integer with ties to even, rather than
            // truncating. With saturation and value in 0..1, every component lies in 0..255, which
            // the byte casts below rely on.
            int v = Convert.ToInt32(value);
            int p = Convert.ToInt32(value * (1 - saturation));
            int q = Convert.ToInt32(value * (1 - f * saturation));
            int t = Convert.ToInt32(value * (1 - (1 - f) * saturation));

            if (h_i == 0)
            {
                r = (byte)v; g = (byte)t; b = (byte)p;
            }
            else if (h_i == 1)
            {
                r = (byte)q; g = (byte)v; b = (byte)p;
            }
            else if (h_i == 2)
            {
                r = (byte)p; g = (byte)v; b = (byte)t;
            }
            else if (h_i == 3)
            {
                r = (byte)p; g = (byte)q; b = (byte)v;
            }
            else if (h_i == 4)
            {
                r = (byte)t; g = (byte)p; b = (byte)v;
            }
            else
            {
                r = (byte)v; g = (byte)p; b = (byte)q;
            }
        }

        /// <summary>
        /// Helper function that allows to generate colors as array, can be used for real time bitmap generation which would be extremely slow with SetPixel
        /// </summary>
        /// <param name="channel">The ShortIR channel number as in the internal channel list</param>
        /// <param name="bmpMode">The colormac/mode that is used for the bitmap</param>
        /// <param name="rangeMin">The min value of the range, all lesser values (without extra mapping) will be saturated.</param>
        /// <param name="rangeMax">The max value of the range, all greater values (without extra mapping) will be saturated.</param>
        /// <param name="loopRange">Wrapping of rangeMin and rangeMax lead to loopRange*(rangeMax-rangeMin) range in which the colors loop 1.0..2.0 and so on times</param>
        /// <param name="bloatFactor">The value/factor with which the unscaled matrix is multiplied, e.g. 2x2 pixels for factor 2</param>
        /// <param name="extraMapping">Can be used to map specific values to specific colors without wrapping them</param>
        /// <param name="xRes">[out] The width of the resulting bitmap after the bloat factor has been applied, in pixels</param>
        /// <param name="yRes">[out] The height of the resulting bitmap after the bloat factor has been applied, in pixels</param>
        /// <returns>The colors of the pixels, start pixel is bottom left so that it can be directly used for reatime bitmap output.</returns>
        public Color[] generateColors(int channel, ColorMode bmpMode, double rangeMin, double rangeMax, int loopRange, int bloatFactor, List<ColorValuePair> extraMapping, out int xRes, out int yRes)
        {
            xRes = yRes = 0;
            // Returns null for an invalid channel index or when calcColorData yields null; xRes
            // and yRes are 0 in both cases.
            if (channel < 0 || channel >= this.channelExts.Count)
            {
                return null;
            }

            byte[] rawData = calcColorData(channel, bmpMode, rangeMin, rangeMax, loopRange, bloatFactor, extraMapping, out xRes, out yRes);

            if (rawData == null)
            {
                return null;
            }

            // There is one Color per 3 bytes. FromArgb takes R, G, B, so the stored B, G, R order
            // is reversed here, and alpha is 255.
            Color[] colors = new Color[rawData.Length / 3];
            int index = 0;
            for (int i = 0; i < rawData.Length; i += 3) //colors need duplicates, one "element" per B,G,R => first index increases by 3
            {
                colors[index++] = Color.FromArgb(rawData[i + 2], rawData[i + 1], rawData[i]);
            }
            return colors;
        }

        /// <summary>
        /// Return a bmp of the channel defined with the scaling and parameters that are defined outside of the frame.
        /// </summary>
        /// <param name="channel">The ShortIR channel number as in the internal channel list</param>
        /// <param name="bmpMode">The colormac/mode that is used for the bitmap</param>
        /// <param name="rangeMin">The min value of the range, all lesser values (without extra mapping) will be saturated.</param>
        /// <param name="rangeMax">The max value of the range, all greater values (without extra mapping) will be saturated.</param>
        /// <param name="loopRange">Wrapping of rangeMin and rangeMax lead to loopRange*(rangeMax-rangeMin) range in which the colors loop 1.0..2.0 and so on times</param>
        /// <param name="bloatFactor">The value/factor with which the unscaled matrix is multiplied, e.g. 2x2 pixels for factor 2</param>
        /// <param name="extraMapping">Can be used to map specific values to specific colors without wrapping them</param>
        /// <returns>The colors of the pixels, start pixel is bottom left so that it can be directly used for reatime bitmap output.</returns>
        public Bitmap generateBmp(int channel, ColorMode bmpMode, double rangeMin, double rangeMax, int loopRange, int bloatFactor, List<ColorValuePair> extraMapping)
        {
            #region sanity checks
            if (channel < 0 || channel >= this.channelExts.Count)
            {
                return null;
            }
            #endregion
            // The Bitmap constructor and LockBits report bad sizes with ArgumentException. Both
            // that and running out of memory end in null.
            try
            {
                bloatFactor = Math.Max(bloatFactor, 1);
                int yRes, xRes;

                byte[] bytes = calcColorData(channel, bmpMode, rangeMin, rangeMax, loopRange, bloatFactor, extraMapping, out xRes, out yRes);
                if (bytes == null)
                {
                    return null;
                }

                // Format24bppRgb stores pixels in memory as B, G, R, which is the order
                // calcColorData produces, so rows can be copied byte for byte.
                Bitmap newBmp = new Bitmap(xRes, yRes, PixelFormat.Format24bppRgb);

                BitmapData newData = newBmp.LockBits(new Rectangle(0, 0, xRes, yRes), System.Drawing.Imaging.ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
                #region move data to bmp
                for (int row = 0; row < yRes; row++)
                {
                    // Rows are copied one at a time because Stride is rounded up to a multiple of
                    // 4 bytes while the source rows are packed. Width 5 gives 15 data bytes per
                    // row but a stride of 16. Array row n lands at scan line n.
                    Marshal.Copy(bytes, row * 3 * xRes, newData.Scan0 + row * newData.Stride, 3 * xRes);
                }
                #endregion
                newBmp.UnlockBits(newData);

                return newBmp;
            }
            catch (ArgumentException)
            {
            }
            catch (OutOfMemoryException)
            {
            }
            return null;
        }
        #endregion

        #region mathematic/algo functions
        public ElneTroFrameExt cutToRoi(int xStart, int xEnd, int yStart, int yEnd)
        {
            // Negative arguments become very large unsigned values through this cast.
            return cutToRoi((uint)xStart, (uint)xEnd, (uint)yStart, (uint)yEnd);
        }
        /// <summary>
        /// Returns a new frame and leaves this one unchanged. Bounds are inclusive, and the end is
        /// clamped to each channel's last row or column, so channels of different sizes are cut
        /// separately. For xRes 320 with xStart 10 and xEnd 400, columns 10..319 are kept, a width
        /// of 310.
        /// </summary>
        public ElneTroFrameExt cutToRoi(UInt32 xStart, UInt32 xEnd, UInt32 yStart, UInt32 yEnd) //cut a region of interest of this frame into this frame
        {
            if (xStart > xEnd || yStart > yEnd)
            {
                return null;
            }
            try
            {
                // The copy constructor already deep-copies every channel. Each one is then
                // replaced by its cropped version at the same index.
                ElneTroFrameExt frameExt = new ElneTroFrameExt(this);
                for (int i = 0; i < this.channelExts.Count; i++)
                {
                    Channel c = channelExts[i].clone();
                    c.xRes = (UInt16)(Math.Min(xEnd, channelExts[i].xRes - 1u) + 1 - xStart);
                    c.yRes = (UInt16)(Math.Min(yEnd, channelExts[i].yRes - 1u) + 1 - yStart);
                    c.data.Clear();
                    #region clone raw data
                    for (int y = (int)yStart; y <= Math.Min(yEnd, channelExts[i].yRes - 1u); y++)
                    {
                        for (int x = (int)xStart; x <= Math.Min(xEnd, channelExts[i].xRes - 1u); x++)
                        {
                            // Source pixels are row-major: index = x + y * xRes of the source
                            // channel.
                            c.data.Add(channelExts[i].data[x + y * channelExts[i].xRes]);
                        }
                    }
                    #endregion

                    frameExt.channelExts[i] = c;
                }
                return frameExt;
            }
            catch (OutOfMemoryException)
            {
            }
            return null;
        }

        /// <summary>
        /// Return a new frame that has two pixels with the average and the standard deviation of the pixel values of the current frame, e.g. used for phase averaging
        /// </summary>
        /// <param name="valuesToIgnore">Values (with exactly that float value) that should be ignored, e.g. saturated values or invalid values</param>
        /// <param name="validSamples">[out] Amount of valid samples per channel</param>
        /// <returns>New frame, result stored in pixel 0,0 (avg) and 1,0 (stddev)</returns>
        public ElneTroFrameExt averagePixels(List<double> valuesToIgnore, out List<int> validSamples)
        {
            validSamples = new List<int>();
            try
            {
                ElneTroFrameExt targetFrame = new ElneTroFrameExt(this);
                for (int i = 0; i < this.channelExts.Count; i++)
                {
                    Channel c = this.channelExts[i].clone();
                    c.xRes = 0;
                    c.yRes = 0;
                    c.data.Clear();
                    List<float> nonSaturatedValues = new List<float>();
                    float avg = 0;
                    int validsample = 0;
                    if (channelExts[i].data.Count > 0)
                    {
                        #region calc average
                        foreach (float f in channelExts[i].data)
                        {
                            // The float sample is widened to double for the lookup, so an ignore
                            // value matches only if it equals that widened float exactly.
                            if (valuesToIgnore == null || !valuesToIgnore.Contains(f))
                            {
                                nonSaturatedValues.Add(f);
                                avg += f;
                                validsample++;
                            }
                        }
                        #endregion

                        if (validsample != 0)
                        {
                            avg /= validsample;
                            
                            float stdDev = (float)Math.Sqrt(nonSaturatedValues.Sum(d => (d - avg) * (d - avg)) / validsample);

                            c.data.Add(avg);
                            c.data.Add(stdDev);

                            c.xRes = 2;
                            c.yRes = 1;
                        }
                    }
                    targetFrame.channelExts[i] = c;
                    validSamples.Add(validsample);
                }
                return targetFrame;
            }
            catch (OutOfMemoryException)
            {
            }
            return null;
        }

        /// <summary>
        /// CAUTION: use averagePixels first and fill every pixel with the result
        /// 
        /// Prepares a frame that has the factors to the value in the center, e.g. can be used to generate the factors of an intensity map.
        /// 
        /// Warns if an uneven xRes or yRes is given with NotImplementedException
        /// </summary>
        /// <param name="valuesToIgnore">Values that should be ignored in the adaption, e.g. saturated values or invalid values</param>
        /// <param name="centerValue">[out] The center value which is used as 100%</param>
        /// <returns>The new frame with the factors</returns>
        public ElneTroFrameExt calcFactorsToCenter(List<double> valuesToIgnore, out float centerValue)
        {
            centerValue = 0;
            try
            {
                ElneTroFrameExt targetFrame = new ElneTroFrameExt(this);
                for (int i = 0; i < this.channelExts.Count; i++)
                {
                    int[] xResCenters;
                    if (channelExts[i].xRes % 2 == 0)
                    {
                        xResCenters = new int[] { (channelExts[i].xRes / 2) - 1, channelExts[i].xRes / 2 };
                    }
                    else
                    {
                        // NotImplementedException is not caught by the OutOfMemoryException
                        // handler, so an odd width or height reaches the caller.
                        throw new NotImplementedException();
                    }
                    int[] yResCenters;
                    if (channelExts[i].yRes % 2 == 0)
                    {
                        yResCenters = new int[] { (channelExts[i].yRes / 2) - 1, channelExts[i].yRes / 2 };
                    }
                    else
                    {
                        throw new NotImplementedException();
                    }
                    #region calculate average value
                    centerValue = 0;
                    int completedPixels = 0;
                    foreach (int y in yResCenters)
                    {
                        foreach (int x in xResCenters)
                        {
                            centerValue += channelExts[i].data[x + y * channelExts[i].xRes];
                                completedPixels++;
                        }
                    }
                    if (completedPixels == 0)
                    {
                        return null; //should not happen
                    }
                    centerValue /= completedPixels;
                    #endregion
                    #region calculate the factors
                    for (int y = 0; y < channelExts[i].yRes; y++)
                    {
                        for (int x = 0; x < channelExts[i].xRes; x++)
                        {
                            // valuesToIgnore must not be null here, because Contains is called on
                            // it directly.
                            if (valuesToIgnore.Contains(channelExts[i].data[x + y * channelExts[i].xRes]))
                            {
                                targetFrame.channelExts[i].data[x + y * channelExts[i].xRes] = 1;
                            }
                            else
                            {
                                // A zero pixel gives an infinite factor, or NaN when the center is
                                // also zero, following float division.
                                targetFrame.channelExts[i].data[x + y * channelExts[i].xRes] = centerValue / channelExts[i].data[x + y * channelExts[i].xRes];
                            }
                        }
                    }
                    #endregion
                }
                return targetFrame;
            }
            catch (OutOfMemoryException)
            {
            }
            return null;
        }

        /// <summary>
        /// Find min and max per channel.
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <param name="valuesToIgnore"></param>
        public void findMinMax(int channel, out float min, out float max, float[] valuesToIgnore)
        {
            // An invalid channel gives 0 and 0.
            if (channel < 0 || channel >= this.channelExts.Count)
            {
                min = max = 0;
                return;
            }
            // The Int32 extremes serve as "nothing found" markers. If every sample is ignored, or
            // the resolution is zero, both results become 0.
            min = Int32.MaxValue;
            max = Int32.MinValue;
            Channel c = channelExts[channel];
            // Only the first xRes * yRes samples are scanned, so data must hold at least that
            // many.
            for (int i = 0; i < c.xRes * c.yRes; i++)
            {
                if (valuesToIgnore == null || !valuesToIgnore.Contains(c.data[i]))
                {
                    if (c.data[i] > max)
                    {
                        max = c.data[i];
                    }
                    if (c.data[i] < min)
                    {
                        min = c.data[i];
                    }
                }
            }
            if (min == Int32.MaxValue || max == Int32.MinValue)
            {
                min = max = 0;
            }
        }
        #endregion

        #region specials
        #region overlay
        /// <summary>
        /// This methods draws a line to pic[] with a given color. The line goes from (x0|y0) to (x1|y1).
        /// Coordinates are calculated with connected line algorithm based on "Bresenham".
        /// pic[] is an array of bytes, where are the B,G,R values are stored as Bytes. For every pixel is 3 values (B,G,R).
        /// </summary>
        /// <param name="pic">Bytes arrays of colorvalues e.g. from calcColorData(...)</param>
        /// <param name="xRes">gridwidth as integer</param>
        /// <param name="yRes">gridheight as integer</param>
        /// <param name="x0">start-position of the line on the x-axis</param>
        /// <param name="y0">start-position of the line on the y-axis</param>
        /// <param name="x1">end-position of the line on the x-axis</param>
        /// <param name="y1">end-position of the line on the y-axis</param>
        /// <param name="c">color as System.Drawing.Color</param>
        public static void drawLine(ref byte[] pic, int xRes, int yRes, int x0, int y0, int x1, int y1, Color c)
        {
            // Steps one pixel at a time along the axis with the larger extent, so steep lines have
            // no gaps. The horizontal case is tested first, so a single point takes the shallow
            // branch and draws one pixel.
            double deltaX, deltaY, m;
            deltaX = x0 - x1;
            deltaY = y0 - y1;

            if (y0 == y1)      // Horizontal line (zero to zero ^^)
                m = 0;
            else if (x0 == x1) // Vertical line, Slope = infinity
                m = Double.PositiveInfinity;
            else             // Normal Line
                m = deltaY / deltaX;

            if (Math.Abs(m) <= 1)
            {
                int leftX = x0, rightX = x1;
                if (x0 > x1)
                {
                    leftX = x1;
                    rightX = x0;
                }
                // Starts from the y of the left-hand end, where the loop begins.
                double yPos = (x0 > x1) ? y1 : y0;
                for (int z = leftX; z <= rightX; z++)
                {
                    yPos += m;
                    drawPixel(ref pic, xRes, yRes, z, (int)yPos, c);
                }
            }
            else
            {
                // For a vertical line m is infinity and 1/m is 0, so x stays fixed.
                double xPos = (y0 > y1) ? x1 : x0;
                for (int z = Math.Min(y0, y1); z <= Math.Max(y0, y1); z++)
                {
                    xPos += (1 / m);
                    drawPixel(ref pic, xRes, yRes, (int)xPos, z, c);
                }
            }
        }
        /// <summary>
        /// This methods draws a circle to pic[] with a given color and radius.
        /// Coordinates are calculated with algorithm based on "Bresenham".
        /// pic[] is an array of bytes, where are the B,G,R values are stored as Bytes. For every pixel is 3 values (B,G,R).
        /// </summary>
        /// <param name="pic">Bytes arrays of colorvalues e.g. from calcColorData(...)</param>
        /// <param name="xRes">gridwidth as integer</param>
        /// <param name="yRes">gridheight as integer</param>
        /// <param name="x">x-center-value</param>
        /// <param name="y">y-center-value</param>
        /// <param name="radius">radius of the circle</param>
        /// <param name="c">color as System.Drawing.Color</param>
        public static void drawCircle(ref byte[] pic, int xRes, int yRes, int x, int y, int radius, Color c)
        {
            // Midpoint circle: walks one octant from (radius, 0) until F < G and mirrors each
            // point into the other seven. When E is negative F is kept; otherwise F moves one step
            // inwards. Radius 0 draws only the center.
            int F = radius, G = 0, E = 1 - F;

            while (F >= G)
            {
                drawPixel(ref pic, xRes, yRes, F + x, G + y, c);
                drawPixel(ref pic, xRes, yRes, G + x, F + y, c);
                drawPixel(ref pic, xRes, yRes, -F + x, G + y, c);
                drawPixel(ref pic, xRes, yRes, -G + x, F + y, c);
                drawPixel(ref pic, xRes, yRes, -F + x, -G + y, c);
                drawPixel(ref pic, xRes, yRes, -G + x, -F + y, c);
                drawPixel(ref pic, xRes, yRes, F + x, -G + y, c);
                drawPixel(ref pic, xRes, yRes, G + x, -F + y, c);
                G += 1;

                if (E < 0)  // Choose the next pixel
                {
                    E += 2 * G + 1;
                }
                else
                {
                    F -= 1;
                    E += 2 * (G - F + 1);
                }
            }
        }
        /// <summary>
        /// This methods draws a pixel to pic[] with a given color (c) on the given plane at pixel (x|y).
        /// </summary>
        /// <param name="pic">Bytes arrays of colorvalues e.g. from calcColorData(...)</param>
        /// <param name="xRes">gridwidth as integer</param>
        /// <param name="yRes">gridheight as integer</param>
        /// <param name="x">position of the pixel on the x-axis</param>
        /// <param name="y">position of the pixel on the y-axis</param>
        /// <param name="c">color as System.Drawing.Color</param>
        public static void drawPixel(ref byte[] pic, int xRes, int yRes, int x, int y, Color c)
        {
            // Uses the layout of calcColorData: 3 bytes per pixel in B, G, R order at 3 * (x + y *
            // xRes). Only negative coordinates and positions whose bytes would lie past the end of
            // the array are skipped.
            if (x >= 0 && y >= 0 && (3 * (x + y * xRes) + 2 < pic.Length))
            {
                pic[3 * (x + y * xRes) + 0] = c.B;
                pic[3 * (x + y * xRes) + 1] = c.G;
                pic[3 * (x + y * xRes) + 2] = c.R;
            }
        }
        #endregion
        #endregion
    }
}
