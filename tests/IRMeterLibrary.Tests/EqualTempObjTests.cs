/*
 * The isotherm band rule that decides which temperatures IRColorView paints: each mode covers its
 * own side of the thresholds, thresholds included, and a disabled band covers nothing.
 */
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
}
