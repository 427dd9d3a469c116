using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using EvdeLix;
using FenvoNo;
using SensorStandIn;
using Xunit;
using Address = FenvoNo.Register.RegisterAddress;

// GarleDex's visualizer (issue 7): the real window on ElneTro and FenvoNo, on the sensor stand-in under Xvfb
[Collection("visualizer window")]
public class GarleDexVisualizerTests
{
    private const int CONTROL_PORT = 41301, DATA_PORT = 41302, UDP_PORT = 41303;

    static double number(string text)
    {
        return double.Parse(new string(text.TakeWhile(c => char.IsDigit(c) || c == '.' || c == '-').ToArray()), CultureInfo.InvariantCulture);
    }

    static double read(FenvoNo.FenvoNo fenvoNo, Address address)
    {
        Register register;
        Assert.Equal(FenvoNo.FenvoNo.ErrorCode.Ok, fenvoNo.readRegister(address, out register));
        return register[0];
    }

    [Fact]
    public void FramesRatesAndStatisticsOfElneTroAndRegistersThroughFenvoNo()
    {
        Sensor sensor = Sensor.start(new[] { "-control", CONTROL_PORT.ToString(), "-data", DATA_PORT.ToString(), "-udp", "127.0.0.1:" + UDP_PORT });
        ElneTro.ElneTro elneTro = new ElneTro.ElneTro { udpDataIpAddr = IPAddress.Loopback, udpDataPort = UDP_PORT };
        FenvoNo.FenvoNo fenvoNo = new FenvoNo.FenvoNo { port = CONTROL_PORT, nofTriesPerTask = 3 };
        try
        {
            elneTro.connect();
            using (VisualizerWindow w = new VisualizerWindow(() => new EvdeLixForm(elneTro, fenvoNo)))
            {
                w.WaitFor(() => w.C<PictureBox>("pbImagePic1").Image != null && w.C<Label>("lbPic1Name").Text == "Amplitude", "both pictures drawn");
                Assert.Equal("Distance", w.Text("lbPic0Name"));
                w.WaitFor(() => number(w.C<Label>("lbFrameRateProduced").Text) > 20 && number(w.C<Label>("lbFrameRateReceived").Text) > 20, "ElneTro's frame rates");
                w.WaitFor(() => w.C<Label>("lbStatsAverage").Text.Split('\n')[0].EndsWith("mm") && w.C<Label>("lbStatsStdDev").Text.Contains("mm"), "ElneTro's statistics");

                w.Type("tbIntegrationTime", "1500", true);
                w.WaitFor(() => read(fenvoNo, Address.IntegrationTime) == 1500, "integration time set");
                w.Type("tbModulationFreq", "");
                w.Click("bttnModulationFreqGet");
                w.WaitFor(() => w.C<TextBox>("tbModulationFreq").Text == "20", "modulation frequency read");

                w.Type("comboCustomReg3", "userdefined0");
                w.Type("tbCustomReg3", "4660");
                w.Click("bttnCustomRegSet3");
                w.WaitFor(() => read(fenvoNo, Address.UserDefined0) == 4660, "custom register set by name");
                w.Ui(() => w.C<CheckBox>("cbCustomRegHex3").Checked = true);
                w.Type("tbCustomReg3", "");
                w.Type("comboCustomReg3", "0x100", true);
                w.WaitFor(() => w.C<TextBox>("tbCustomReg3").Text == "0x1234", "custom register read by address");
                Assert.Equal("0x0100: UserDefined0", w.Text("comboCustomReg3"));

                w.Click("itemSetXYZ");
                w.WaitFor(() => w.C<Label>("lbPic0Name").Text == "X", "frame mode XYZ");
                w.Click("itemReset");
                w.WaitFor(() => w.C<Label>("lbPic0Name").Text == "Distance" && read(fenvoNo, Address.IntegrationTime) == 1000, "reset");

                Assert.False(w.Ui(() => w.C<CheckBox>("cbAec").Visible || w.C<ToolStripItem>("itemSaveRegMap").Available || w.C<ToolStripItem>("itemSetRawPhases").Available));
                Assert.True(w.Ui(() => w.C<ToolStripItem>("itemSetXYZAmp").Available));
            }
        }
        finally
        {
            elneTro.disconnect();
            fenvoNo.close();
            sensor.stop();
        }
    }
}
