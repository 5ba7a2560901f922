/*
 * A value type that groups the left and top offsets and size of a designer item with a connector's
 * point and orientation.
 */
using System.Windows;

namespace TelmeRa
{
    internal struct ConnectorInfo
    {
        public double DesignerItemLeft { get; set; }
        public double DesignerItemTop{ get; set; }
        public Size DesignerItemSize { get; set; }
        public Point Position { get; set; }
        public ConnectorOrientation Orientation { get; set; }
    }

    /// <summary>
    /// The side of a designer item that a connector sits on.
    /// </summary>
    public enum ConnectorOrientation
    {
        None,
        Left,
        Top,
        Right,
        Bottom
    }
}
