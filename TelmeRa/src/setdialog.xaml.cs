/*
 * Shows the viewer's settings in a borderless window and saves them. Window_Loaded_1 reads each
 * key through xmlConfig and turns the stored text into a combo index, a picker colour or a check
 * state. btnOK_Click reverses that mapping: it writes every key back and copies the same values
 * into the static Common and Languages members, so the running program has them without reloading.
 * Combo indices are tied to the item order in the XAML, so the loader, the saver and the item
 * lists must change together. Closing by any route other than OK leaves the stored settings
 * untouched.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace TelmeRa
{
	public partial class SetDialog : Window
	{
		public SetDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The window has no system title bar (WindowStyle None), so pressing on the title label
		/// drags the window instead.
		/// </summary>
		private void lblTile_MouseDown_1(object sender, MouseButtonEventArgs e)
		{
			DragMove();
		}

		/// <summary>
		/// Closes without writing anything, because all saving happens in btnOK_Click.
		/// </summary>
		private void btnSetClose_Click_1(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		private void Window_Loaded_1(object sender, RoutedEventArgs e)
		{
			// A stored value that matches no case in these switches leaves that combo with no
			// selected item. btnOK_Click then writes nothing for that key, so the stored value
			// stays as it was.
			xmlConfig xmlConfig = new xmlConfig();
			string text = xmlConfig.ReadConfig("Language");
			switch (text)
			{
				case "en-US":
					cboLanguage.SelectedIndex = 0;
					break;
				case "zh-CN":
					cboLanguage.SelectedIndex = 1;
					break;
				case "zh-TW":
					cboLanguage.SelectedIndex = 2;
					break;
				case "de-DE":
					cboLanguage.SelectedIndex = 3;
					break;
				case "es-ES":
					cboLanguage.SelectedIndex = 4;
					break;
				case "fr-FR":
					cboLanguage.SelectedIndex = 5;
					break;
				case "it-IT":
					cboLanguage.SelectedIndex = 6;
					break;
				case "pt-PT":
					cboLanguage.SelectedIndex = 7;
					break;
				case "nl-NL":
					cboLanguage.SelectedIndex = 8;
					break;
				case "pl-PL":
					cboLanguage.SelectedIndex = 9;
					break;
				case "tr-TR":
					cboLanguage.SelectedIndex = 10;
					break;
				case "ru-RU":
					cboLanguage.SelectedIndex = 11;
					break;
				case "ja-JP":
					cboLanguage.SelectedIndex = 12;
					break;
			}
			text = xmlConfig.ReadConfig("TempUnit");
			switch (text)
			{
				case "°C":
					cboTempUnit.SelectedIndex = 0;
					break;
				case "°F":
					cboTempUnit.SelectedIndex = 1;
					break;
				case "K":
					cboTempUnit.SelectedIndex = 2;
					break;
			}
			text = xmlConfig.ReadConfig("LengthUnit");
			if (text == "m")
			{
				cboLengthUnit.SelectedIndex = 0;
			}
			else if (text == "ft")
			{
				cboLengthUnit.SelectedIndex = 1;
			}
			// Unlike the other combos, an unknown or missing width falls back to the thin item, so
			// this combo always has a selection. For example, a stored "5" selects index 0 and is
			// saved back as "1".
			text = xmlConfig.ReadConfig("BrushWidth");
			switch (text)
			{
				default:
					cboPenWidth.SelectedIndex = 0;
					break;
				case "1":
					cboPenWidth.SelectedIndex = 0;
					break;
				case "2":
					cboPenWidth.SelectedIndex = 1;
					break;
				case "3":
					cboPenWidth.SelectedIndex = 2;
					break;
			}
			// Setting the pickers is enough to colour the buttons, because each button's
			// background brush is bound to its picker's SelectedColor. btnOK_Click reads the
			// colours back from those buttons, not from the pickers.
			string color = xmlConfig.ReadConfig("BorderColor");
			ColorPicker5.SelectedColor = (Color)ColorConverter.ConvertFromString(color);
			color = xmlConfig.ReadConfig("MaxTempColor");
			ColorPicker3.SelectedColor = (Color)ColorConverter.ConvertFromString(color);
			color = xmlConfig.ReadConfig("MinTempColor");
			ColorPicker4.SelectedColor = (Color)ColorConverter.ConvertFromString(color);
			color = xmlConfig.ReadConfig("SelectColor");
			ColorPicker1.SelectedColor = (Color)ColorConverter.ConvertFromString(color);
			color = xmlConfig.ReadConfig("UnSelColor");
			ColorPicker2.SelectedColor = (Color)ColorConverter.ConvertFromString(color);
			// Convert.ToBoolean accepts "True" or "False" in any letter case, which is the form
			// IsChecked.ToString() writes in btnOK_Click.
			chkLock.IsChecked = Convert.ToBoolean(xmlConfig.ReadConfig("Lock"));
			chkShowTemp.IsChecked = Convert.ToBoolean(xmlConfig.ReadConfig("ShowTemp"));
			chkShowMaxTemp.IsChecked = Convert.ToBoolean(xmlConfig.ReadConfig("ShowMaxTemp"));
			chkShowMinTemp.IsChecked = Convert.ToBoolean(xmlConfig.ReadConfig("ShowMinTemp"));
			// The path comes from Common rather than from config, so the box shows the value the
			// current session holds.
			txtSavePath.Text = Common.VideoSavePath;
		}

		private void cboLanguage_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
		{
		}

		/// <summary>
		/// Discards all edits, since only btnOK_Click writes to config or Common.
		/// </summary>
		private void btnCancel_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		private void btnOK_Click(object sender, RoutedEventArgs e)
		{
			xmlConfig xmlConfig = new xmlConfig();
			// Index order matches the XAML items and the loader's switch, so index 3, for example,
			// saves "de-DE". Each case stores the code in config and in Languages.Type, then
			// passes it to Languages.UpdateCulture.
			switch (cboLanguage.SelectedIndex)
			{
				case 0:
					xmlConfig.WriteConfig("Language", "en-US");
					Languages.Type = "en-US";
					Languages.UpdateCulture("en-US");
					break;
				case 1:
					xmlConfig.WriteConfig("Language", "zh-CN");
					Languages.Type = "zh-CN";
					Languages.UpdateCulture("zh-CN");
					break;
				case 2:
					xmlConfig.WriteConfig("Language", "zh-TW");
					Languages.Type = "zh-TW";
					Languages.UpdateCulture("zh-TW");
					break;
				case 3:
					xmlConfig.WriteConfig("Language", "de-DE");
					Languages.Type = "de-DE";
					Languages.UpdateCulture("de-DE");
					break;
				case 4:
					xmlConfig.WriteConfig("Language", "es-ES");
					Languages.Type = "es-ES";
					Languages.UpdateCulture("es-ES");
					break;
				case 5:
					xmlConfig.WriteConfig("Language", "fr-FR");
					Languages.Type = "fr-FR";
					Languages.UpdateCulture("fr-FR");
					break;
				case 6:
					xmlConfig.WriteConfig("Language", "it-IT");
					Languages.Type = "it-IT";
					Languages.UpdateCulture("it-IT");
					break;
				case 7:
					xmlConfig.WriteConfig("Language", "pt-PT");
					Languages.Type = "pt-PT";
					Languages.UpdateCulture("pt-PT");
					break;
				case 8:
					xmlConfig.WriteConfig("Language", "nl-NL");
					Languages.Type = "nl-NL";
					Languages.UpdateCulture("nl-NL");
					break;
				case 9:
					xmlConfig.WriteConfig("Language", "pl-PL");
					Languages.Type = "pl-PL";
					Languages.UpdateCulture("pl-PL");
					break;
				case 10:
					xmlConfig.WriteConfig("Language", "tr-TR");
					Languages.Type = "tr-TR";
					Languages.UpdateCulture("tr-TR");
					break;
				case 11:
					xmlConfig.WriteConfig("Language", "ru-RU");
					Languages.Type = "ru-RU";
					Languages.UpdateCulture("ru-RU");
					break;
				case 12:
					xmlConfig.WriteConfig("Language", "ja-JP");
					Languages.Type = "ja-JP";
					Languages.UpdateCulture("ja-JP");
					break;
			}
			switch (cboTempUnit.SelectedIndex)
			{
				case 0:
					xmlConfig.WriteConfig("TempUnit", "°C");
					Common.TempUnit = "°C";
					break;
				case 1:
					xmlConfig.WriteConfig("TempUnit", "°F");
					Common.TempUnit = "°F";
					break;
				case 2:
					xmlConfig.WriteConfig("TempUnit", "K");
					Common.TempUnit = "K";
					break;
			}
			switch (cboLengthUnit.SelectedIndex)
			{
				case 0:
					xmlConfig.WriteConfig("LengthUnit", "m");
					Common.LengthUnit = "m";
					break;
				case 1:
					xmlConfig.WriteConfig("LengthUnit", "ft");
					Common.LengthUnit = "ft";
					break;
			}
			switch (cboPenWidth.SelectedIndex)
			{
				case 0:
					xmlConfig.WriteConfig("BrushWidth", "1");
					// Common holds the width as a number, while config holds the text that the
					// loader's switch matches.
					Common.BrushWidth = 1;
					break;
				case 1:
					xmlConfig.WriteConfig("BrushWidth", "2");
					Common.BrushWidth = 2;
					break;
				case 2:
					xmlConfig.WriteConfig("BrushWidth", "3");
					Common.BrushWidth = 3;
					break;
			}
			// Background.ToString() on the bound SolidColorBrush gives the colour as hex text such
			// as #FFFF0000, which ColorConverter in Window_Loaded_1 parses on the next load.
			xmlConfig.WriteConfig("BorderColor", btnBorderColor.Background.ToString());
			Common.BorderColor = btnBorderColor.Background.ToString();
			xmlConfig.WriteConfig("SelectColor", btnSelColor.Background.ToString());
			Common.SelectColor = btnSelColor.Background.ToString();
			xmlConfig.WriteConfig("UnSelColor", btnUnSelColor.Background.ToString());
			Common.UnSelColor = btnUnSelColor.Background.ToString();
			xmlConfig.WriteConfig("MaxTempColor", btnMaxColor.Background.ToString());
			Common.MaxTempColor = btnMaxColor.Background.ToString();
			xmlConfig.WriteConfig("MinTempColor", btnMinColor.Background.ToString());
			Common.MinTempColor = btnMinColor.Background.ToString();
			// Lock is written only to config; no Common member is set for it here.
			xmlConfig.WriteConfig("Lock", chkLock.IsChecked.ToString());
			xmlConfig.WriteConfig("ShowTemp", chkShowTemp.IsChecked.ToString());
			// Passing through the string turns the nullable IsChecked into a plain bool for
			// Common.
			Common.ShowTemp = Convert.ToBoolean(chkShowTemp.IsChecked.ToString());
			xmlConfig.WriteConfig("ShowMaxTemp", chkShowMaxTemp.IsChecked.ToString());
			Common.ShowMaxTemp = Convert.ToBoolean(chkShowMaxTemp.IsChecked.ToString());
			xmlConfig.WriteConfig("ShowMinTemp", chkShowMinTemp.IsChecked.ToString());
			Common.ShowMinTemp = Convert.ToBoolean(chkShowMinTemp.IsChecked.ToString());
			// The path is saved exactly as it stands in the box, whether it was typed or picked.
			xmlConfig.WriteConfig("VideoSavePath", txtSavePath.Text);
			Common.VideoSavePath = txtSavePath.Text;
			this.Close();
		}

		private void btnChange_Click(object sender, RoutedEventArgs e)
		{
			// The folder picker comes from Windows Forms because WPF offers no folder browser
			// dialog.
			System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			folderBrowserDialog.SelectedPath = Common.VideoSavePath;
			// The dialog result is not checked. On Cancel, SelectedPath keeps the preset value, so
			// the box then shows Common.VideoSavePath.
			folderBrowserDialog.ShowDialog();
			txtSavePath.Text = folderBrowserDialog.SelectedPath;
		}

		private void btnOpen_MouseDown(object sender, MouseButtonEventArgs e)
		{
			// Only a left-button press opens the folder.
			if (e.LeftButton == MouseButtonState.Pressed)
			{
				try
				{
					// The /root, switch makes Explorer open with this folder as its top level, and
					// the quotes keep a path with spaces as one argument. If the start fails, the
					// error message is shown to the user instead of propagating.
					Process.Start("explorer.exe", $"/root,\"{txtSavePath.Text}\"");
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message);
				}
			}
		}
	}
}
