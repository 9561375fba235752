/*
 * Each test runs against a fresh temporary folder holding a label text file, an empty printer file
 * and a small image. The label file uses "variable Name=Value" and "object Name X Y W H" lines. A
 * test opens the label, works on it through LabelArtist and the DesignObject that Find returns,
 * then checks return codes and file contents. xUnit builds a new instance for every test, so the
 * constructor and Dispose run around each one. A label must be open before values are set or it is
 * printed, and closed before it is opened again.
 */
using System;
using System.IO;
using Xunit;

namespace Sample_PrintLabel.Tests
{
    /// <summary>
    /// Opens, fills, prints, saves and closes labels through LabelArtist and DesignObject on the
    /// replacement of the native library. The native side keeps one open label, so the tests stay
    /// in one class, which runs them one at a time, and each closes what it opened.
    /// </summary>
    public class LabelArtistTests : IDisposable
    {
        private readonly string folder;
        private readonly string labelPath;
        private readonly string printerPath;
        private readonly string imagePath;
        /// <summary>
        /// This is a new LabelArtist for each test instance, so no state is kept from one test to
        /// the next through this object.
        /// </summary>
        private readonly LabelArtist label = new LabelArtist();

        public LabelArtistTests()
        {
            // The subdirectory name is unique for each run, and the file names hold non-ASCII
            // characters, so the plain and W calls are both run against such paths.
            folder = Directory.CreateTempSubdirectory("label").FullName;
            labelPath = Path.Combine(folder, "étiquette.txt");
            printerPath = Path.Combine(folder, "printer");
            imagePath = Path.Combine(folder, "logo é.png");
            // The file has a comment line, two variables, a blank line and two objects; Frame, the
            // second object, is expected to have ID 2.
            File.WriteAllText(labelPath,
                "# a label\nvariable Name=Anna\nvariable Größe=名前\n\nobject Logo 10 20 30 40\nobject Frame 1 2 3 4\n");
            // PrintOut writes its output into this file, which the print tests then read back.
            File.WriteAllText(printerPath, "");
            // SaveImage must give back these six bytes unchanged.
            File.WriteAllBytes(imagePath, new byte[] { 137, 80, 78, 71, 0, 255 });
        }

        public void Dispose()
        {
            // Closing here frees the single native label even when a test failed midway. The
            // return value is ignored because many tests have already closed the label, and then
            // it reports NOT_OPEN.
            label.CloseLabel();
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Joins each name and value in list order so they can be compared with an expected array.
        /// </summary>
        private string[] Variables()
        {
            return label.NamedSubStrings.ConvertAll(s => s.Name + "=" + s.Value).ToArray();
        }

        [Fact]
        public void OpenLabelReadsTheVariablesInOrder()
        {
            Assert.Equal(0, label.OpenLabel(labelPath, printerPath));
            Assert.Equal(new[] { "Name=Anna", "Größe=名前" }, Variables());
            Assert.Equal(0, label.CloseLabel());
            // A label that was closed can be reopened through the W variant, and it yields the
            // same list.
            Assert.Equal(0, label.OpenLabelW(labelPath, printerPath));
            Assert.Equal(new[] { "Name=Anna", "Größe=名前" }, Variables());
        }

        [Fact]
        public void OpenLabelErrorsKeepThePreviousLists()
        {
            // Failed opens leave nothing open, since the plain open two steps later returns 0.
            Assert.Equal(LabelArtist.CYROVIA_ERR_SEARCH_FILE, label.OpenLabel(Path.Combine(folder, "none"), printerPath));
            Assert.Equal(LabelArtist.CYROVIA_ERR_SEARCH_PRINTER, label.OpenLabelW(labelPath, Path.Combine(folder, "none")));
            Assert.Equal(0, label.OpenLabel(labelPath, printerPath));
            // A second open while one is open returns ALREADY_OPEN before the missing file is
            // checked, and the variable list from the first open is kept.
            Assert.Equal(LabelArtist.CYROVIA_ERR_ALREADY_OPEN, label.OpenLabelW(folder + "/none", printerPath));
            Assert.Equal(new[] { "Name=Anna", "Größe=名前" }, Variables());
        }

        [Fact]
        public void SetNamedSubStringValueFillsTheLabel()
        {
            label.OpenLabel(labelPath, printerPath);
            Assert.Equal(0, label.SetNamedSubStringValue("Name", "Bob"));
            Assert.Equal(0, label.SetNamedSubStringValueW("Größe", "大きい"));
            Assert.Equal(LabelArtist.CYROVIA_ERR_VARIABLE_NAME, label.SetNamedSubStringValue("Nobody", "x"));
            // Setting a value does not update NamedSubStrings; the new values appear only after a
            // save and a reopen.
            Assert.Equal("Anna", label.NamedSubStrings[0].Value);
            Assert.Equal(0, label.Save());
            label.CloseLabel();
            label.OpenLabelW(labelPath, printerPath);
            Assert.Equal(new[] { "Name=Bob", "Größe=大きい" }, Variables());
        }

        [Fact]
        public void PrintOutSendsTheCurrentLabel()
        {
            label.OpenLabel(labelPath, printerPath);
            label.SetNamedSubStringValue("Name", "Bob");
            Assert.Equal(0, label.PrintOut());
            // Output lists the current variable values, then the objects without the "object"
            // keyword, then one extra blank line; the comment line is dropped.
            Assert.Equal("Name=Bob\nGröße=名前\nLogo 10 20 30 40\nFrame 1 2 3 4\n\n", File.ReadAllText(printerPath));
        }

        [Fact]
        public void FoundObjectIsMovedResizedAndSaved()
        {
            label.OpenLabel(labelPath, printerPath);
            Assert.Null(label.Find("Nothing"));
            var frame = label.FindW("Frame");
            Assert.Equal(new[] { 2, 1, 2, 3, 4 }, new[] { frame.ID, frame.X, frame.Y, frame.Width, frame.Height });
            // Writes to the found object's properties are kept by Save.
            frame.X = 5;
            frame.Y = 6;
            frame.Width = 70;
            frame.Height = 80;
            Assert.Equal(0, label.Save());
            label.CloseLabel();
            Assert.Contains("object Frame 5 6 70 80\n", File.ReadAllText(labelPath));
            label.OpenLabel(labelPath, printerPath);
            frame = label.Find("Frame");
            Assert.Equal(new[] { 2, 5, 6, 70, 80 }, new[] { frame.ID, frame.X, frame.Y, frame.Width, frame.Height });
        }

        [Fact]
        public void LoadImageGivesTheObjectItsImage()
        {
            label.OpenLabel(labelPath, printerPath);
            var logo = label.Find("Logo");
            Assert.Equal(LabelArtist.CYROVIA_ERR_SEARCH_FILE, logo.LoadImage(Path.Combine(folder, "none.png")));
            Assert.Equal(0, logo.LoadImageW(imagePath));
            // A DesignObject that was not returned by Find has no native object behind it.
            Assert.Equal(LabelArtist.CYROVIA_ERR_SEARCH_OBJECT, new DesignObject().LoadImage(imagePath));
            label.PrintOut();
            // A loaded image adds its path to the end of the object's printed line.
            Assert.Contains("Logo 10 20 30 40 " + imagePath + "\n", File.ReadAllText(printerPath));
        }

        [Fact]
        public void SaveImageWritesTheImageBytes()
        {
            label.OpenLabel(labelPath, printerPath);
            var logo = label.Find("Logo");
            // Saving before any image has been loaded returns CYROVIA_ERR_RESOURCE.
            Assert.Equal(LabelArtist.CYROVIA_ERR_RESOURCE, logo.SaveImage(Path.Combine(folder, "copy.png")));
            logo.LoadImage(imagePath);
            Assert.Equal(0, logo.SaveImage(Path.Combine(folder, "copy.png")));
            Assert.Equal(0, logo.SaveImageW(Path.Combine(folder, "コピー.png")));
            Assert.Equal(File.ReadAllBytes(imagePath), File.ReadAllBytes(Path.Combine(folder, "copy.png")));
            Assert.Equal(File.ReadAllBytes(imagePath), File.ReadAllBytes(Path.Combine(folder, "コピー.png")));
        }

        [Fact]
        public void CloseLabelEndsTheLabel()
        {
            label.OpenLabel(labelPath, printerPath);
            Assert.Equal(0, label.CloseLabel());
            Assert.Equal(LabelArtist.CYROVIA_ERR_NOT_OPEN, label.CloseLabel());
            Assert.Equal(LabelArtist.CYROVIA_ERR_NOT_OPEN, label.PrintOut());
            Assert.Equal(0, label.OpenLabel(labelPath, printerPath));
        }

        [Fact]
        public void ProcessorArchitectureChoosesTheLibrary()
        {
            var before = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE");
            try
            {
                // The variable is read on each call: after the switch to x86, PrintOut finds no
                // open label, and a new open succeeds even though the AMD64 side still has one
                // open.
                Environment.SetEnvironmentVariable("PROCESSOR_ARCHITECTURE", "AMD64");
                Assert.Equal(0, label.OpenLabel(labelPath, printerPath));
                Environment.SetEnvironmentVariable("PROCESSOR_ARCHITECTURE", "x86");
                Assert.Equal(LabelArtist.CYROVIA_ERR_NOT_OPEN, label.PrintOut());
                Assert.Equal(0, label.OpenLabelW(labelPath, printerPath));
                Assert.Equal(new[] { "Name=Anna", "Größe=名前" }, Variables());
                Assert.Equal(0, label.PrintOut());
            }
            finally
            {
                // Closes the label opened under x86 and restores the variable even when an
                // assertion fails.
                label.CloseLabel();
                Environment.SetEnvironmentVariable("PROCESSOR_ARCHITECTURE", before);
            }
        }

        [Fact]
        public void ExamplePrintsTheLabelWithTheValuesGiven()
        {
            // An unknown variable name in the arguments does not make Main fail.
            Assert.Equal(0, Program.Main(new[] { labelPath, printerPath, "Name=Bob", "Nobody=x" }));
            Assert.StartsWith("Name=Bob\nGröße=名前\n", File.ReadAllText(printerPath));
            Assert.Equal(LabelArtist.CYROVIA_ERR_SEARCH_FILE, Program.Main(new[] { folder + "/none", printerPath }));
            // Main leaves no label open after it succeeds or fails, so this open returns 0 rather
            // than ALREADY_OPEN.
            Assert.Equal(0, label.OpenLabel(labelPath, printerPath));
        }
    }
}
