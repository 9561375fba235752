/*
 * Holds one label design object's record, ID plus position and size, and exposes its fields as
 * properties that read and write the public obj struct in place. Because obj is a field and not a
 * property, LabelArtistAPI can pass it by ref, so native lookup and image calls work on this
 * instance's own record.
 */
using System;

namespace Sample_PrintLabel
{
    public class DesignObject
    {
        public LabelArtist.Object obj;

        public DesignObject()
        {
            obj.ID = 0;
            obj.X  = 0;
            obj.Y  = 0;
            obj.Width  = 0;
            obj.Height = 0;
        }

        /// <summary>
        /// Setters change only this managed record; the label sees the change when LabelArtist.Save
        /// sends it with SetObject.
        /// </summary>
        public int ID {
            get
            {
                return obj.ID;
            }
            set
            {
                obj.ID = value;
            }
        }
        public int X {
            get
            {
                return obj.X;
            }
            set
            {
                obj.X = value;
            }
        }
        public int Y {
            get
            {
                return obj.Y;
            }
            set
            {
                obj.Y = value;
            }
        }
        public int Width {
            get
            {
                return obj.Width;
            }
            set
            {
                obj.Width = value;
            }
        }
        public int Height {
            get
            {
                return obj.Height;
            }
            set
            {
                obj.Height = value;
            }
        }

        /// <summary>
        /// Returns the native status, 0 on success; the W form sends the path as UTF-16.
        /// </summary>
        public int LoadImage(string imagePath)
        {
            return LabelArtistAPI.LoadImageFile(this, imagePath);
        }
        public int LoadImageW(string imagePath)
        {
            return LabelArtistAPI.LoadImageFileW(this, imagePath);
        }
        public int SaveImage(string imagePath)
        {
            return LabelArtistAPI.SaveImageFile(this, imagePath);
        }
        public int SaveImageW(string imagePath)
        {
            return LabelArtistAPI.SaveImageFileW(this, imagePath);
        }
    }
}
