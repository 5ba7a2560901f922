/*
 * The settings store (xmlConfig) as the settings dialog and the main window use it: every key they
 * parse has a usable default, and what is written is read back by a later instance. The store is
 * pointed at a temporary folder through XDG_DATA_HOME, where Mono finds the local application data.
 */
using System;
using System.IO;
using TelmeRa;
using Xunit;

public class SettingsTests : IDisposable
{
    private readonly string home = Path.Combine(Path.GetTempPath(), "telmera-settings-" + Guid.NewGuid().ToString("N"));

    /// <summary>
    /// Environment variables are process-wide. Setting this in the constructor gives every
    /// xmlConfig a test creates this instance's fresh folder.
    /// </summary>
    public SettingsTests()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
    }

    public void Dispose()
    {
        // Directory.Delete throws on a missing folder, so it is checked first.
        if (Directory.Exists(home))
        {
            Directory.Delete(home, true);
        }
    }

    [Fact]
    public void FreshStoreGivesDefaultsTheCallersCanParse()
    {
        xmlConfig config = new xmlConfig();
        Assert.Equal("en-US", config.ReadConfig("Language"));
        Assert.Equal("°C", config.ReadConfig("TempUnit"));
        Assert.Equal("m", config.ReadConfig("LengthUnit"));
        // Callers parse these values with int.Parse and Convert.ToBoolean, so the defaults must be
        // "1" and "True"/"False" text that these calls accept.
        Assert.Equal(1, int.Parse(config.ReadConfig("BrushWidth")));
        foreach (string key in new[] { "ShowTemp", "ShowMaxTemp", "ShowMinTemp" })
        {
            Assert.True(Convert.ToBoolean(config.ReadConfig(key)));
        }
        Assert.False(Convert.ToBoolean(config.ReadConfig("Lock")));
        foreach (string key in new[] { "BorderColor", "SelectColor", "UnSelColor", "MaxTempColor", "MinTempColor" })
        {
            // Every colour is stored as # followed by eight uppercase hex digits.
            Assert.Matches("^#[0-9A-F]{8}$", config.ReadConfig(key));
        }
        Assert.Equal("#FFFF0000", config.ReadConfig("MaxTempColor"));
        // Both save paths default to an empty string rather than a folder.
        Assert.Equal("", config.ReadConfig("SavePath"));
        Assert.Equal("", config.ReadConfig("VideoSavePath"));
    }

    [Fact]
    public void WrittenValuesAreReadBackByALaterInstance()
    {
        xmlConfig config = new xmlConfig();
        config.WriteConfig("Language", "de-DE");
        // Writing the same key twice must keep only the last value, as the later read shows.
        config.WriteConfig("TempUnit", "K");
        config.WriteConfig("TempUnit", "°F");
        // The ampersand and angle brackets must survive the round trip through the XML file
        // unchanged.
        config.WriteConfig("SavePath", @"C:\Bilder & <Daten>");

        xmlConfig later = new xmlConfig();
        Assert.Equal("de-DE", later.ReadConfig("Language"));
        Assert.Equal("°F", later.ReadConfig("TempUnit"));
        Assert.Equal(@"C:\Bilder & <Daten>", later.ReadConfig("SavePath"));
        // A key that was never written still reads its default after other keys have been saved.
        Assert.Equal("m", later.ReadConfig("LengthUnit"));
    }

    [Fact]
    public void UnreadableFileFallsBackToDefaultsAndIsRewritten()
    {
        string folder = Path.Combine(home, "TelmeRa");
        Directory.CreateDirectory(folder);
        // The file lives at TelmeRa\config.xml under the data folder. Its content here is not XML
        // at all.
        File.WriteAllText(Path.Combine(folder, "config.xml"), "not xml");

        xmlConfig config = new xmlConfig();
        Assert.Equal("True", config.ReadConfig("ShowTemp"));
        config.WriteConfig("BrushWidth", "3");
        // A new instance reading 3 shows the write replaced the unreadable file with one that
        // parses.
        Assert.Equal("3", new xmlConfig().ReadConfig("BrushWidth"));
    }
}
