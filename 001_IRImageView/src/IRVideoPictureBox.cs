/*
 * Adds live thermal input to the picture control. When the control is created, it opens the first
 * USB camera whose name matches one of two expected names and copies that camera's resolution into
 * irdata's file parameters. After that, every raw byte frame the camera raises goes to irdata's
 * AdToBmp.
 */
using System;
using System.Windows.Forms;
namespace IRImageView
{
    /// <summary>
    /// 实时画面支持
    /// </summary>
    public class IRVideoPictureBox : IRPictureBoxLibrary
    {
        bool loadDefaulDev = true;
        /// <summary>
        /// Becomes true only when the opened device reports a thermal width greater than zero.
        /// </summary>
        bool IsDeviceOpen = false;
        UVCService.USBCamTools uSBCamTools;

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            uSBCamTools = new UVCService.USBCamTools();
            // The frame handler is attached before iniDev opens the device.
            uSBCamTools.IrRawEvent += new UVCService.USBCamTools.IrRawCallbackEvent(USBCamTools_IrRawEvent);
            iniDev();
        }

        /// <summary>
        /// irdata must be an Irimage_data, or this cast throws InvalidCastException on every frame.
        /// </summary>
        private void USBCamTools_IrRawEvent(object sendr, byte[] bytes)
        { 
            ((IRMeterLibrary.Irimage_data)irdata).AdToBmp(bytes);
        }

        void iniDev()
        {
           
            string[] devs = uSBCamTools.getDevices();

            if (devs != null)
            {
                for (int i = 0; i < devs.Length; i++)
                {
                    // Only the first matching name is opened. The break ends the scan even when
                    // that device reports zero width.
                    if (devs[i] == "CEM Camera" || devs[i] == "UVC Camera")
                    {
                        log("打开设备");
                        UVCService.UVC_VERSION_STRUCT uVC_VERSION_STRUCT = uSBCamTools.openDevice(i);

                        if (uVC_VERSION_STRUCT.ir_ad_width > 0)
                        {
                            // FilePara is copied out, changed and assigned back, so the new size
                            // reaches irdata through its setter.
                            IRMeterLibrary.IR160struct.File_Para_t tpara = ((IRMeterLibrary.Base_Irimage_data)irdata).FilePara;
                            tpara.IR_Width = uVC_VERSION_STRUCT.ir_ad_width;
                            tpara.IR_Height = uVC_VERSION_STRUCT.ir_ad_height;
                            ((IRMeterLibrary.Base_Irimage_data)irdata).FilePara = tpara;
                            IsDeviceOpen = true;
                        }
                        break;
                    }
                }
            }
            else
            {
                // Logged only when getDevices returns null. An empty array, or a list with no
                // matching name, logs nothing.
                log("未找到设备");
            }
        }

        void log(string msg)
        {
            Console.WriteLine(msg);
        }
    }
}
