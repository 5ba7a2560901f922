/*
 * The records of a .rephir report package. PageRptList writes an image header (RPControl) and a
 * page layout record (RPPageControls) with Marshal.StructureToPtr; Common.ReadImg reads every
 * header with the size of RPControl, tells the two apart by Id and reinterprets a page record's
 * bytes as RPPageControls. Both must therefore have the same size and share Id, Length and Name.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using TelmeRa;
using Xunit;

public class ReportPackageTests
{
    private static byte[] Bytes(object record)
    {
        int size = Marshal.SizeOf(record);
        IntPtr buffer = Marshal.AllocHGlobal(size);
        try
        {
            Marshal.StructureToPtr(record, buffer, false);
            byte[] bytes = new byte[size];
            Marshal.Copy(buffer, bytes, 0, size);
            return bytes;
        }
        finally
        {
            Marshal.FreeHGlobal(buffer);
        }
    }

    private static T Read<T>(byte[] bytes)
    {
        IntPtr buffer = Marshal.AllocHGlobal(bytes.Length);
        try
        {
            Marshal.Copy(bytes, 0, buffer, bytes.Length);
            return (T)Marshal.PtrToStructure(buffer, typeof(T));
        }
        finally
        {
            Marshal.FreeHGlobal(buffer);
        }
    }

    [Fact]
    public void ImageAndPageRecordsReadBackThroughTheCommonHeader()
    {
        RPControl image = new RPControl { Id = (int)ControlType.Image, Length = 1234, Name = "IR_0001.hir", Comment = "pump", IsShowIR = true, IsShowInfo = true };
        RPPageControls page = new RPPageControls { Id = 1, Length = 0, Name = "IR_0001.hir", controlXY = new RPPageControlXY[6] };
        for (int key = 1; key <= 6; key++)
        {
            page.controlXY[key - 1] = new RPPageControlXY { Id = key, coordinate = new Rect(10 * key, 20, 300, 200 + key) };
        }

        byte[] imageBytes = Bytes(image);
        byte[] pageBytes = Bytes(page);
        Assert.Equal(imageBytes.Length, pageBytes.Length);

        RPControl imageHeader = Read<RPControl>(imageBytes);
        Assert.Equal(image, imageHeader);
        RPControl pageHeader = Read<RPControl>(pageBytes);
        Assert.Equal((int)ControlType.Page, pageHeader.Id);
        Assert.Equal(0, pageHeader.Length);
        Assert.Equal(image.Name, pageHeader.Name);

        RPPageControls layout = Read<RPPageControls>(pageBytes);
        Assert.Equal(6, layout.controlXY.Length);
        Assert.Equal(new Rect(60, 20, 300, 206), layout.controlXY[5].coordinate);
        Assert.Equal(4, layout.controlXY[3].Id);
    }
}
