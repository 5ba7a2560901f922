/*
 * The isotherm bands: which temperatures a band covers, and which palette steps PaintPalette gives
 * the band's colour (the renderer then colours those pixels). The window used has one AD per step
 * (level 1000, span 255) and AD = temperature, so step i holds AD 1000 + i.
 */
using System.Drawing;
using IRMeterLibrary;
using Xunit;

public class EqualTempObjTests
{
    [Theory]
    [InlineData(EqualTempObj.EqualMode.High, 30f, true)]
    [InlineData(EqualTempObj.EqualMode.High, 29.9f, false)]
    [InlineData(EqualTempObj.EqualMode.Between, 40f, true)]
    [InlineData(EqualTempObj.EqualMode.Between, 40.1f, false)]
    [InlineData(EqualTempObj.EqualMode.Between, 29.9f, false)]
    [InlineData(EqualTempObj.EqualMode.Low, 40f, true)]
    [InlineData(EqualTempObj.EqualMode.Low, 40.1f, false)]
    public void BandCoversItsSideOfTheThresholds(EqualTempObj.EqualMode mode, float t, bool covered)
    {
        EqualTempObj band = new EqualTempObj { Enable = true, Mode = mode, Temp1 = 30f, Temp2 = 40f };
        Assert.Equal(covered, band.Contains(t));
    }

    [Fact]
    public void DisabledBandCoversNothing()
    {
        EqualTempObj band = new EqualTempObj { Enable = false, Mode = EqualTempObj.EqualMode.Between, Temp1 = 30f, Temp2 = 40f };
        Assert.False(band.Contains(35f));
    }

    private static int[,] Grey()
    {
        int[,] t = new int[256, 3];
        for (int i = 0; i < 256; i++)
        {
            t[i, 0] = t[i, 1] = t[i, 2] = 100;
        }
        return t;
    }

    private static int[,] Paint(params EqualTempObj[] bands)
    {
        int[,] table = Grey();
        EqualTempObj.PaintPalette(table, Grey(), 1000, 255, bands, t => (int)t);
        return table;
    }

    [Fact]
    public void BetweenPaintsTheStepsFromItsLowerToItsUpperThreshold()
    {
        int[,] table = Paint(new EqualTempObj { Enable = true, Mode = EqualTempObj.EqualMode.Between, Temp1 = 1010, Temp2 = 1020, Color = Color.Red });
        Assert.Equal(100, table[9, 0]);
        Assert.Equal(255, table[10, 0]);
        Assert.Equal(0, table[20, 1]);
        Assert.Equal(100, table[21, 0]);
    }

    [Fact]
    public void HighAndLowPaintUpToTheEndsOfThePalette()
    {
        int[,] table = Paint(
            new EqualTempObj { Enable = true, Mode = EqualTempObj.EqualMode.High, Temp1 = 1250, Color = Color.Red },
            new EqualTempObj { Enable = true, Mode = EqualTempObj.EqualMode.Low, Temp2 = 1005, Color = Color.Blue });
        Assert.Equal(100, table[249, 0]);
        Assert.Equal(255, table[255, 0]);
        Assert.Equal(255, table[0, 2]);
        Assert.Equal(255, table[5, 2]);
        Assert.Equal(100, table[6, 2]);
    }

    [Fact]
    public void TranslucentColourIsBlendedAndDisabledBandsLeaveThePalette()
    {
        int[,] table = Paint(
            new EqualTempObj { Enable = true, Mode = EqualTempObj.EqualMode.Between, Temp1 = 1000, Temp2 = 1001, Color = Color.FromArgb(128, 255, 0, 0) },
            new EqualTempObj { Enable = false, Mode = EqualTempObj.EqualMode.Between, Temp1 = 1100, Temp2 = 1200, Color = Color.Red });
        Assert.Equal((255 * 128 + 100 * 127) / 255, table[0, 0]);
        Assert.Equal(100 * 127 / 255, table[0, 1]);
        Assert.Equal(100, table[150, 0]);
    }
}
