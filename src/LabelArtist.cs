/*
 * Drives one label session on top of LabelArtistAPI: opening a label file for a printer, reading
 * its named variables into NamedSubStrings, setting variable values, locating design objects,
 * printing and saving. Found objects are remembered in Objects so Save can write their edited
 * records back before saving the label. Each method returns the native status code, with 0 meaning
 * success and the negative constants naming errors.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Sample_PrintLabel
{
    public class LabelArtist
    {
        /// <summary>
        /// Native record for one design object, passed by ref to the library; C# structs default to
        /// sequential layout, so field order is the memory layout the native side reads, and
        /// reordering or adding fields changes it.
        /// </summary>
        public struct Object
        {
            public int ID;
            public int X;
            public int Y;
            public int Width;
            public int Height;
        }

        /// <summary>
        /// Status codes from the native calls: 0 on success and a negative code from -100 to -113
        /// on failure.
        /// </summary>
        public const int CYROVIA_SUCCESS = 0;
        public const int CYROVIA_ERR_SEARCH_FILE = -100;
        public const int CYROVIA_ERR_SEARCH_PRINTER = -101;
        public const int CYROVIA_ERR_SEARCH_OBJECT = -102;
        public const int CYROVIA_ERR_OPEN_FILE = -103;
        public const int CYROVIA_ERR_OPEN_PRINTER = -104;
        public const int CYROVIA_ERR_SUPPORT_FILE = -105;
        public const int CYROVIA_ERR_SUPPORT_PRINTER = -106;
        public const int CYROVIA_ERR_PARAMETER = -107;
        public const int CYROVIA_ERR_ALREADY_OPEN = -108;
        public const int CYROVIA_ERR_NOT_OPEN = -109;
        public const int CYROVIA_ERR_VARIABLE_NAME = -110;
        public const int CYROVIA_ERR_PRINT_RESOURCE = -111;
        public const int CYROVIA_ERR_PRINT = -112;
        public const int CYROVIA_ERR_RESOURCE = -113;

        /// <summary>
        /// Passed as the pos argument to GetVariableName to ask for the next name in sequence and
        /// not a fixed index.
        /// </summary>
        public const int CYROVIA_IN_ORDER = -1;

        /// <summary>
        /// Snapshot of the label's variables, filled on each successful open;
        /// SetNamedSubStringValue does not update it.
        /// </summary>
        public List<SubString> NamedSubStrings;
        /// <summary>
        /// Design objects handed out by Find and FindW; Save writes each back, and only a
        /// successful open clears it.
        /// </summary>
        private List<DesignObject> Objects;

        public LabelArtist()
        {
            NamedSubStrings = new List<SubString>();
            Objects = new List<DesignObject>();
        }

        /// <summary>
        /// A failed open returns the native code at once and leaves both lists from the previous
        /// label untouched. On success the lists are cleared and variables are read in order until
        /// the library returns an empty name; the count only decides whether reading starts. For
        /// example, a label with variables A and B yields two SubString entries, then a third call
        /// gives an empty name and ends the loop. The value returned at the end is always
        /// CYROVIA_SUCCESS.
        /// </summary>
        public int OpenLabel(string filePath, string printerName)
        {
            int ret = LabelArtistAPI.OpenLabel(filePath, printerName);
            if (ret != CYROVIA_SUCCESS)
                return ret;

            if (NamedSubStrings.Count != 0)
                NamedSubStrings.Clear();
            if (Objects.Count != 0)
                Objects.Clear();

            int variableCount = 0;
            LabelArtistAPI.GetVariableCount(ref variableCount);

            if (variableCount != 0)
            {
                // The library writes into these buffers, so their 256-character capacity is the
                // most each name or value can hold.
                var subName  = new StringBuilder(256);
                var subValue = new StringBuilder(256);

                LabelArtistAPI.GetVariableName(subName, CYROVIA_IN_ORDER);

                while (subName.Length != 0)
                {
                    // subName goes back in as input to look up the value of the name just read.
                    LabelArtistAPI.GetVariableValue(subName, subValue);
                    NamedSubStrings.Add(new SubString(subName.ToString(), subValue.ToString()));

                    // Both buffers are reused, so they are emptied before the next name is
                    // requested; an empty name is the stop signal.
                    subName.Clear();
                    subValue.Clear();
                    LabelArtistAPI.GetVariableName(subName, CYROVIA_IN_ORDER);
                }
            }
            return ret;
        }
        /// <summary>
        /// Same steps as OpenLabel, but the path, printer and variable text go through the W entry
        /// points as UTF-16.
        /// </summary>
        public int OpenLabelW(string filePath, string printerName)
        {
            int ret = LabelArtistAPI.OpenLabelW(filePath, printerName);
            if (ret != CYROVIA_SUCCESS)
                return ret;

            if (NamedSubStrings.Count != 0)
                NamedSubStrings.Clear();
            if (Objects.Count != 0)
                Objects.Clear();

            int variableCount = 0;
            LabelArtistAPI.GetVariableCount(ref variableCount);

            if (variableCount != 0)
            {
                var subName = new StringBuilder(256);
                var subValue = new StringBuilder(256);

                LabelArtistAPI.GetVariableNameW(subName, CYROVIA_IN_ORDER);

                while (subName.Length != 0)
                {
                    LabelArtistAPI.GetVariableValueW(subName, subValue);
                    NamedSubStrings.Add(new SubString(subName.ToString(), subValue.ToString()));

                    subName.Clear();
                    subValue.Clear();
                    LabelArtistAPI.GetVariableNameW(subName, CYROVIA_IN_ORDER);
                }
            }
            return ret;
        }
        public int CloseLabel()
        {
            return LabelArtistAPI.CloseLabel();
        }
        /// <summary>
        /// Changes the value in the open label only; the matching NamedSubStrings entry keeps the
        /// value read at open.
        /// </summary>
        public int SetNamedSubStringValue(string name, string value)
        {
            return LabelArtistAPI.SetVariableValue(name, value);
        }
        public int SetNamedSubStringValueW(string name, string value)
        {
            return LabelArtistAPI.SetVariableValueW(name, value);
        }

        /// <summary>
        /// Returns a new DesignObject filled by the native lookup, or null when the lookup fails.
        /// Each success adds another entry to Objects, so finding the same name twice tracks two
        /// instances and Save writes both back in the order found.
        /// </summary>
        public DesignObject Find(string objectName)
        {
            var designObj = new DesignObject();
            var ret = LabelArtistAPI.FindObject(objectName, ref designObj);
            if (ret == CYROVIA_SUCCESS)
            {
                Objects.Add(designObj);
            }
            else
            {
                designObj = null;
            }
            return designObj;
        }
        public DesignObject FindW(string objectName)
        {
            var designObj = new DesignObject();
            var ret = LabelArtistAPI.FindObjectW(objectName, ref designObj);
            if (ret == CYROVIA_SUCCESS)
            {
                Objects.Add(designObj);
            }
            else
            {
                designObj = null;
            }
            return designObj;
        }

        public int PrintOut()
        {
            return LabelArtistAPI.PrintOut();
        }
        /// <summary>
        /// Property changes on found objects reach the label only here: each tracked record is
        /// pushed with SetObject, whose status is not checked, and only SaveLabel's result is
        /// returned.
        /// </summary>
        public int Save()
        {
            foreach (var item in Objects)
            {
                LabelArtistAPI.SetObject(item);
            }
            return LabelArtistAPI.SaveLabel();
        }
    }
}
