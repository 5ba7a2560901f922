/*
 * The page that MainWindow shows in its TestPanel: the file browser, the report, or the editor of
 * an image reached by stepping through a folder (Edit, with previous/next) or opened alone
 * (EditOne). UIVisibility switches the toolbars from it.
 */
namespace TelmeRa
{
    /// <summary>
    /// Which page the main window shows.
    /// </summary>
    public enum PageTypeEnum
    {
        File,
        Report,
        Edit,
        EditOne
    }
}
