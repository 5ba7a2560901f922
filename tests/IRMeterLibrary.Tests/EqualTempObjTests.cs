/*
 * The isotherm bands: which palette steps PaintPalette gives a band's colour, blended by its alpha
 * (the renderer then colours those pixels). The window used has one AD per step
 * (level 1000, span 255) and AD = temperature, so step i holds AD 1000 + i.
 */
using System.Drawing;
using IRMeterLibrary;
using Xunit;

public class EqualTempObjTests
{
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
    public void BetweenBlendsItsColourFromItsLowerToItsUpperThreshold()
    {
        int[,] table = Paint(new EqualTempObj { Enable = true, Mode = EqualTempObj.EqualMode.Between, Temp1 = 1010, Temp2 = 1020, Color = Color.FromArgb(128, 255, 0, 0) });
        Assert.Equal(100, table[9, 0]);
        Assert.Equal((255 * 128 + 100 * 127) / 255, table[10, 0]);
        Assert.Equal(100 * 127 / 255, table[20, 1]);
        Assert.Equal(100, table[21, 0]);
    }

    [Fact]
    public void HighAndLowPaintUpToTheEndsOfThePaletteAndDisabledBandsNothing()
    {
        int[,] table = Paint(
            new EqualTempObj { Enable = true, Mode = EqualTempObj.EqualMode.High, Temp1 = 1250, Color = Color.Red },
            new EqualTempObj { Enable = true, Mode = EqualTempObj.EqualMode.Low, Temp2 = 1005, Color = Color.Blue },
            new EqualTempObj { Enable = false, Mode = EqualTempObj.EqualMode.Between, Temp1 = 1100, Temp2 = 1200, Color = Color.Red });
        Assert.Equal(100, table[249, 0]);
        Assert.Equal(255, table[255, 0]);
        Assert.Equal(255, table[0, 2]);
        Assert.Equal(255, table[5, 2]);
        Assert.Equal(100, table[6, 2]);
        Assert.Equal(100, table[150, 0]);
    }
}
