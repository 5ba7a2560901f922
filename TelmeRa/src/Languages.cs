/*
 * Switches the UI language by moving the matching resource dictionary under ResourceLang to the
 * end of the application's merged dictionaries. It then raises UpdateLangEvent so listeners can
 * refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace TelmeRa
{
    public class Languages
    {
        public static string Type = "en-US";
        /// <summary>
        ///     程序语言更改时需调用  
        /// </summary>
        /// <param name="LanguageType"></param>
        public static void UpdateCulture(string LanguageType)
        {
            string requestedCulture = string.Format(@"pack://application:,,,/ResourceLang/{0}.xaml", LanguageType);

            List<ResourceDictionary> dictionaryList = new List<ResourceDictionary>();
            foreach (ResourceDictionary dictionary in Application.Current.Resources.MergedDictionaries)
            {
                dictionaryList.Add(dictionary);
            }
            ResourceDictionary resourceDictionary = dictionaryList.FirstOrDefault(d => d.Source.OriginalString.Equals(requestedCulture));
            // If no merged dictionary has that source, a new one loaded from en-US.xaml is used
            // instead.
            if (resourceDictionary == null)
            {
                resourceDictionary = new ResourceDictionary();
                resourceDictionary.Source = new Uri("pack://application:,,,/ResourceLang/en-US.xaml");
                Application.Current.Resources.MergedDictionaries.Remove(resourceDictionary);
                Application.Current.Resources.MergedDictionaries.Add(resourceDictionary);
            }
            if (resourceDictionary != null)
            {
                // WPF searches merged dictionaries from last to first, so re-adding this
                // dictionary at the end makes its keys win over older ones.
                Application.Current.Resources.MergedDictionaries.Remove(resourceDictionary);
                Application.Current.Resources.MergedDictionaries.Add(resourceDictionary);
            }
            UpdateLangEvent?.Invoke();
        }
        public delegate void UpdateLangEventHandle();
        public static event UpdateLangEventHandle UpdateLangEvent;
    }
}
