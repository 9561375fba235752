/*
 * Declares the native entry points of the 64-bit label library as static extern methods, each
 * returning an int status code. CloseLabel, PrintOut and SaveLabel take no handle, so the library
 * itself must hold the open label between calls, and OpenLabel has to succeed before the others
 * have anything to act on. Strings go in as ANSI or UTF-16, and label objects pass by reference as
 * LabelArtist.Object.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Sample_PrintLabel
{
    /// <summary>
    /// These are imports for the 64-bit build of the library. Each entry point has an ANSI form
    /// using LPStr and a UTF-16 form using LPWStr with the W suffix. The two forms must not be
    /// mixed within one string pair.
    /// </summary>
    class LabelArtistAPI_x64
    {
        /// <summary>
        /// LPStr converts the managed strings through the system ANSI code page, so characters
        /// outside it may not reach the library intact; the W form below keeps them as UTF-16.
        /// </summary>
        [DllImport("LabelArtistAPI_x64.dll",
            EntryPoint = "OpenLabel")]
        extern public static int OpenLabel
            ([MarshalAs(UnmanagedType.LPStr)] string         filePath,
             [MarshalAs(UnmanagedType.LPStr)] string         printerName);
        [DllImport("LabelArtistAPI_x64.dll",
            EntryPoint = "OpenLabelW")]
        extern public static int OpenLabelW
            ([MarshalAs(UnmanagedType.LPWStr)] string        filePath,
             [MarshalAs(UnmanagedType.LPWStr)] string        printerName);

        /// <summary>
        /// There is no handle parameter, so this acts on whichever label the library currently
        /// holds open.
        /// </summary>
        [DllImport("LabelArtistAPI_x64.dll",
            EntryPoint = "CloseLabel")]
        extern public static int CloseLabel();

        /// <summary>
        /// This prints the label opened earlier, with whatever variable values were set since it
        /// was opened.
        /// </summary>
        [DllImport("LabelArtistAPI_x64.dll",
            EntryPoint = "PrintOut")]
        extern public static int PrintOut();

        [DllImport("LabelArtistAPI_x64.dll",
            EntryPoint = "SaveLabel")]
        extern public static int SaveLabel();

        /// <summary>
        /// The library writes the count into the caller's variable through the reference, so the
        /// variable is only meaningful when the call succeeds.
        /// </summary>
        [DllImport("LabelArtistAPI_x64.dll",
            EntryPoint = "GetVariableCount")]
        extern public static int GetVariableCount
            (ref int        count);
        /// <summary>
        /// A StringBuilder is marshaled as a buffer sized by its Capacity, and the library writes
        /// the name into it, so the caller must allocate enough capacity before the call.
        /// </summary>
        [DllImport("LabelArtistAPI_x64.dll",
            EntryPoint = "GetVariableName")]
        extern public static int GetVariableName
            ([MarshalAs(UnmanagedType.LPStr)] StringBuilder  name, int pos);
        [DllImport("LabelArtistAPI_x64.dll",
            EntryPoint = "GetVariableNameW")]
        extern public static int GetVariableNameW
            ([MarshalAs(UnmanagedType.LPWStr)] StringBuilder name, int pos);
        /// <summary>
        /// Both buffers are StringBuilders, which marshal in and out by default, so the name is
        /// read from the first buffer and the value is written into the second, sized by its
        /// capacity.
        /// </summary>
        [DllImport("LabelArtistAPI_x64.dll",
            EntryPoint = "GetVariableValue")]
        extern public static int GetVariableValue
            ([MarshalAs(UnmanagedType.LPStr)] StringBuilder  name,
             [MarshalAs(UnmanagedType.LPStr)] StringBuilder  value);
        [DllImport("LabelArtistAPI_x64.dll",
            EntryPoint = "GetVariableValueW")]
        extern public static int GetVariableValueW
            ([MarshalAs(UnmanagedType.LPWStr)] StringBuilder name,
             [MarshalAs(UnmanagedType.LPWStr)] StringBuilder value);

        /// <summary>
        /// Plain strings marshal in only, so nothing the library writes back reaches the caller.
        /// </summary>
        [DllImport("LabelArtistAPI_x64.dll",
            EntryPoint = "SetVariableValue")]
        extern public static int SetVariableValue
            ([MarshalAs(UnmanagedType.LPStr)] string         name,
             [MarshalAs(UnmanagedType.LPStr)] string         value);
        [DllImport("LabelArtistAPI_x64.dll",
            EntryPoint = "SetVariableValueW")]
        extern public static int SetVariableValueW
            ([MarshalAs(UnmanagedType.LPWStr)] string        name,
             [MarshalAs(UnmanagedType.LPWStr)] string        value);

        /// <summary>
        /// The library fills the caller's struct by object name, so LabelArtist.Object's field
        /// layout must match what the library expects.
        /// </summary>
        [DllImport("LabelArtistAPI_x64.dll",
            EntryPoint = "FindObject")]
        extern public static int FindObject
            ([MarshalAs(UnmanagedType.LPStr)] string         objectName,
                                              ref LabelArtist.Object obj);
        [DllImport("LabelArtistAPI_x64.dll",
            EntryPoint = "FindObjectW")]
        extern public static int FindObjectW
            ([MarshalAs(UnmanagedType.LPWStr)] string        objectName,
                                               ref LabelArtist.Object obj);

        /// <summary>
        /// The struct is passed back by reference, so the library receives the caller's current
        /// field values.
        /// </summary>
        [DllImport("LabelArtistAPI_x64.dll",
            EntryPoint = "SetObject")]
        extern public static int SetObject
                            (ref LabelArtist.Object             obj);

        /// <summary>
        /// This takes the same struct that FindObject fills to identify the target object, together
        /// with the image path.
        /// </summary>
        [DllImport("LabelArtistAPI_x64.dll",
            EntryPoint = "LoadImageFile")]
        extern public static int LoadImageFile
                            (ref LabelArtist.Object             obj,
             [MarshalAs(UnmanagedType.LPStr)] string         imagePath);
        [DllImport("LabelArtistAPI_x64.dll",
            EntryPoint = "LoadImageFileW")]
        extern public static int LoadImageFileW
                            (ref LabelArtist.Object             obj,
             [MarshalAs(UnmanagedType.LPWStr)] string        imagePath);

        [DllImport("LabelArtistAPI_x64.dll",
            EntryPoint = "SaveImageFile")]
        extern public static int SaveImageFile
                            (ref LabelArtist.Object             obj,
             [MarshalAs(UnmanagedType.LPStr)] string         imagePath);
        [DllImport("LabelArtistAPI_x64.dll",
            EntryPoint = "SaveImageFileW")]
        extern public static int SaveImageFileW
                            (ref LabelArtist.Object             obj,
             [MarshalAs(UnmanagedType.LPWStr)] string        imagePath);
    }
}
