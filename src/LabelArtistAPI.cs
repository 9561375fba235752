/*
 * Routes every label call to one of two native bindings, chosen again on each call:
 * LabelArtistAPI_x86 when PROCESSOR_ARCHITECTURE is exactly x86, LabelArtistAPI_x64 otherwise.
 * Each method forwards its arguments unchanged and returns the binding's status code. Methods
 * taking a DesignObject pass its obj field by ref, so native calls read and write that object's
 * record in place. Method pairs without and with a W suffix pass ANSI and UTF-16 text, as declared
 * on the x86 binding.
 */
using System;
using System.Text;

namespace Sample_PrintLabel
{
    class LabelArtistAPI
    {
        /// <summary>
        /// Only the exact, case-sensitive string x86 selects the 32-bit binding; an unset variable
        /// (null), AMD64, ARM64 or any other value selects the 64-bit one. On Windows a 32-bit
        /// process sees x86 here even on a 64-bit machine, so the choice follows the process and
        /// not the hardware.
        /// </summary>
        public static Boolean Is64Bit()
        {
            Boolean ret = true;
            var bits = System.Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE");
            if (bits == "x86") ret = false;
            return ret;
        }

        /// <summary>
        /// Returns the native status unchanged; LabelArtist.OpenLabel reads variables only when
        /// this is CYROVIA_SUCCESS.
        /// </summary>
        public static int OpenLabel(string filePath, string printerName)
        {
            if (Is64Bit())
            {
                return LabelArtistAPI_x64.OpenLabel(filePath, printerName);
            }
            else
            {
                return LabelArtistAPI_x86.OpenLabel(filePath, printerName);
            }
        }
        public static int OpenLabelW(string filePath, string printerName)
        {
            if (Is64Bit())
            {
                return LabelArtistAPI_x64.OpenLabelW(filePath, printerName);
            }
            else
            {
                return LabelArtistAPI_x86.OpenLabelW(filePath, printerName);
            }
        }
        /// <summary>
        /// No handle is passed to this or the calls below, so the label they act on is whichever
        /// one the native library has open.
        /// </summary>
        public static int CloseLabel()
        {
            if (Is64Bit())
            {
                return LabelArtistAPI_x64.CloseLabel();
            }
            else
            {
                return LabelArtistAPI_x86.CloseLabel();
            }
        }
        public static int PrintOut()
        {
            if (Is64Bit())
            {
                return LabelArtistAPI_x64.PrintOut();
            }
            else
            {
                return LabelArtistAPI_x86.PrintOut();
            }
        }
        public static int SaveLabel()
        {
            if (Is64Bit())
            {
                return LabelArtistAPI_x64.SaveLabel();
            }
            else
            {
                return LabelArtistAPI_x86.SaveLabel();
            }
        }
        /// <summary>
        /// count is written by the native call through the ref; LabelArtist starts it at 0, so a
        /// call that writes nothing reads as no variables.
        /// </summary>
        public static int GetVariableCount(ref int count)
        {
            if (Is64Bit())
            {
                return LabelArtistAPI_x64.GetVariableCount(ref count);
            }
            else
            {
                return LabelArtistAPI_x86.GetVariableCount(ref count);
            }
        }
        /// <summary>
        /// The caller owns the buffer and must give it enough capacity before the call. pos may be
        /// CYROVIA_IN_ORDER to get the next name in sequence.
        /// </summary>
        public static int GetVariableName(StringBuilder name, int pos)
        {
            if (Is64Bit())
            {
                return LabelArtistAPI_x64.GetVariableName(name, pos);
            }
            else
            {
                return LabelArtistAPI_x86.GetVariableName(name, pos);
            }
        }
        /// <summary>
        /// Same buffer rule as GetVariableName, with the text exchanged as UTF-16.
        /// </summary>
        public static int GetVariableNameW(StringBuilder name, int pos)
        {
            if (Is64Bit())
            {
                return LabelArtistAPI_x64.GetVariableNameW(name, pos);
            }
            else
            {
                return LabelArtistAPI_x86.GetVariableNameW(name, pos);
            }
        }
        /// <summary>
        /// name carries the variable name in and value receives its text; LabelArtist gives value a
        /// 256-character capacity.
        /// </summary>
        public static int GetVariableValue(StringBuilder name, StringBuilder value)
        {
            if (Is64Bit())
            {
                return LabelArtistAPI_x64.GetVariableValue(name, value);
            }
            else
            {
                return LabelArtistAPI_x86.GetVariableValue(name, value);
            }
        }
        public static int GetVariableValueW(StringBuilder name, StringBuilder value)
        {
            if (Is64Bit())
            {
                return LabelArtistAPI_x64.GetVariableValueW(name, value);
            }
            else
            {
                return LabelArtistAPI_x86.GetVariableValueW(name, value);
            }
        }
        /// <summary>
        /// Writes a variable in the open label; nothing on the managed side, such as
        /// LabelArtist.NamedSubStrings, is updated.
        /// </summary>
        public static int SetVariableValue(string name, string value)
        {
            if (Is64Bit())
            {
                return LabelArtistAPI_x64.SetVariableValue(name, value);
            }
            else
            {
                return LabelArtistAPI_x86.SetVariableValue(name, value);
            }
        }
        public static int SetVariableValueW(string name, string value)
        {
            if (Is64Bit())
            {
                return LabelArtistAPI_x64.SetVariableValueW(name, value);
            }
            else
            {
                return LabelArtistAPI_x86.SetVariableValueW(name, value);
            }
        }
        /// <summary>
        /// Only the obj field is handed on by ref, so the native lookup fills the struct inside the
        /// existing DesignObject; the DesignObject reference itself is not reassigned here.
        /// </summary>
        public static int FindObject(string objectName, ref DesignObject obj)
        {
            if (Is64Bit())
            {
                return LabelArtistAPI_x64.FindObject(objectName, ref obj.obj);
            }
            else
            {
                return LabelArtistAPI_x86.FindObject(objectName, ref obj.obj);
            }
        }
        public static int FindObjectW(string objectName, ref DesignObject obj)
        {
            if (Is64Bit())
            {
                return LabelArtistAPI_x64.FindObjectW(objectName, ref obj.obj);
            }
            else
            {
                return LabelArtistAPI_x86.FindObjectW(objectName, ref obj.obj);
            }
        }
        /// <summary>
        /// Sends the object's current ID, position and size to the native library; LabelArtist.Save
        /// calls this for each tracked object before SaveLabel.
        /// </summary>
        public static int SetObject(DesignObject obj)
        {
            if (Is64Bit())
            {
                return LabelArtistAPI_x64.SetObject(ref obj.obj);
            }
            else
            {
                return LabelArtistAPI_x86.SetObject(ref obj.obj);
            }
        }
        /// <summary>
        /// The image calls pass the record by ref alongside the path, so the native call sees this
        /// object's own struct and not a copy.
        /// </summary>
        public static int LoadImageFile(DesignObject obj, string imagePath)
        {
            if (Is64Bit())
            {
                return LabelArtistAPI_x64.LoadImageFile(ref obj.obj, imagePath);
            }
            else
            {
                return LabelArtistAPI_x86.LoadImageFile(ref obj.obj, imagePath);
            }
        }
        public static int LoadImageFileW(DesignObject obj, string imagePath)
        {
            if (Is64Bit())
            {
                return LabelArtistAPI_x64.LoadImageFileW(ref obj.obj, imagePath);
            }
            else
            {
                return LabelArtistAPI_x86.LoadImageFileW(ref obj.obj, imagePath);
            }
        }
        public static int SaveImageFile(DesignObject obj, string imagePath)
        {
            if (Is64Bit())
            {
                return LabelArtistAPI_x64.SaveImageFile(ref obj.obj, imagePath);
            }
            else
            {
                return LabelArtistAPI_x86.SaveImageFile(ref obj.obj, imagePath);
            }
        }
        public static int SaveImageFileW(DesignObject obj, string imagePath)
        {
            if (Is64Bit())
            {
                return LabelArtistAPI_x64.SaveImageFileW(ref obj.obj, imagePath);
            }
            else
            {
                return LabelArtistAPI_x86.SaveImageFileW(ref obj.obj, imagePath);
            }
        }
    }
}
