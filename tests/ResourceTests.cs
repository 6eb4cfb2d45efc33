/*
 * Tests shared services of the canvas library: palette-driven pens and brushes, disposal groups,
 * the cursor manager, the OP30 keypad mappings, application settings read from the host's
 * configuration file, and trace-log filters. Several of these are singletons or static state, so
 * checks that need unset settings or a failing static initializer are passed to
 * Harness.Unconfigured or Harness.InHost as delegates. The settings test shows that checks run
 * through Harness.Unconfigured see default values. TraceCapture collects trace output as text so
 * messages can be asserted on.
 */
using System;
using System.Drawing;
using System.IO;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.Logging;
using Torrimex.Navsuite.UICanvas.Example;
using Torrimex.Toolkit.ExceptionManagement;
using Welmelio.Pegasus.Keypad;
using Xunit;

namespace Torrimex.Navsuite.UICanvas.Tests
{
    public class ResourceTests
    {
        /// <summary>
        /// Records whether Dispose was called, so a group's disposal can be observed.
        /// </summary>
        private class Resource : IDisposable
        {
            public bool Disposed;

            public void Dispose()
            {
                Disposed = true;
            }
        }

        /// <summary>
        /// PenSet and BrushSet hold palette indexes, not colours: pen 0 reads index 1, red under
        /// "Night". Selecting "Dawn" and calling CreatePens again keeps the same Pen object and
        /// recolours it, so pen 0 turns blue and pen 1, reading index 0, white. The "Dusk" values
        /// are distinct integers, so each asserted colour shows which entry the canvas pen and
        /// brush read after SetPalette. Selecting an unknown palette throws ArgumentException.
        /// </summary>
        [Fact]
        public void Palettes()
        {
            Palette.Create("Night", new int[] { Color.Black.ToArgb(), Color.Red.ToArgb() });
            Palette.Create("Dawn", new int[] { Color.White.ToArgb(), Color.Blue.ToArgb() });
            Palette.Select("Night");
            PenSet pens = new PenSet(new int[] { 1, 0 });
            pens.CreatePens();
            BrushSet brushes = new BrushSet(new int[] { 1 });
            brushes.CreateBrushes();
            Pen pen = pens[0];
            Assert.Equal(Color.Red.ToArgb(), Palette.GetColor(1).ToArgb());
            Assert.Equal(Color.Red.ToArgb(), pen.Color.ToArgb());

            Palette.Select("Dawn");
            pens.CreatePens();
            brushes.CreateBrushes();
            Assert.Same(pen, pens[0]);
            Assert.Equal(Color.Blue.ToArgb(), pen.Color.ToArgb());
            Assert.Equal(Color.White.ToArgb(), pens[1].Color.ToArgb());
            Assert.Equal(Color.Blue.ToArgb(), ((SolidBrush)brushes[0]).Color.ToArgb());

            ChartCanvas canvas = Harness.Chart(10, 10, Torrimex.Navsuite.Geo.GlobePoint.Zero);
            Palette.Create("Dusk", new int[] { 1, 2, 3, 4, 5 });
            Palette.Select("Dusk");
            canvas.SetPalette();
            Assert.Equal(4, canvas.PenSet[ChartCanvas.SnapColor].Color.ToArgb());
            Assert.Equal(5, ((SolidBrush)canvas.BrushSet[ChartCanvas.MovingColor]).Color.ToArgb());

            Assert.Throws<ArgumentException>(delegate { Palette.Select("Unknown"); });
        }

        /// <summary>
        /// Add returns each resource's position in the group. A resource removed before disposal is
        /// left undisposed, and a second Dispose does not throw.
        /// </summary>
        [Fact]
        public void AResourceGroupDisposesItsResourcesTogether()
        {
            ResourceGroup group = new ResourceGroup();
            Resource kept = new Resource();
            Resource removed = new Resource();
            Assert.Equal(0, group.Add(kept));
            Assert.Equal(1, group.Add(removed));
            group.Remove(removed);
            group.Dispose();
            group.Dispose();
            Assert.True(kept.Disposed);
            Assert.False(removed.Disposed);
        }

        /// <summary>
        /// CursorManager.Instance is shared; its starting type Free is the same value the
        /// InitialCursorType setting holds below. The camera-angle cursor is the stock SizeNS
        /// cursor, and CursorShowing sets what IsCursorShowing then reports.
        /// </summary>
        [Fact]
        public void Cursors()
        {
            CursorManager cursors = CursorManager.Instance;
            Assert.Equal(CursorType.Free, cursors.CursorType);
            Assert.True(cursors.HasFeature(CursorFeature.Drag));
            Assert.True(cursors.MissingFeature(CursorFeature.Clipped));
            Assert.NotNull(cursors.EditCursor);
            Assert.Same(System.Windows.Forms.Cursors.SizeNS, cursors.CamAngleCursor);

            cursors.CursorShowing(false);
            Assert.False(cursors.IsCursorShowing);
            cursors.CursorShowing(true);
            Assert.True(cursors.IsCursorShowing);
        }

        /// <summary>
        /// A failing static initializer surfaces as TypeInitializationException; its inner message
        /// names the missing cursor folder, with the path built by Path.Combine so the separator
        /// fits the platform.
        /// </summary>
        private static void AMissingCursorFolderIsNamed()
        {
            TypeInitializationException error = Assert.Throws<TypeInitializationException>(delegate { Assert.NotNull(CursorManager.Instance); });
            Assert.Contains(Path.Combine("NoSuchFolder", "Cursors") + " not found", error.InnerException.Message);
        }

        [Fact]
        public void AMissingCursorFolderIsNamedInTheError()
        {
            // A type initializer runs once per application domain and Cursors may already have
            // created the instance here, so the check is run through Harness.Unconfigured.
            Harness.Unconfigured(AMissingCursorFolderIsNamed);
        }

        /// <summary>
        /// Reduces the active key map to its file name so assertions do not depend on the folder it
        /// came from.
        /// </summary>
        private static string Active()
        {
            return Path.GetFileName(KeyMapping.Active.File);
        }

        /// <summary>
        /// Assigning Mouse loads MouseMap.xml, but after FullMouse a later Mouse assignment leaves
        /// FullMouseMap.xml active. Keyboard switches to KeyMap.xml and leaves the cursor hidden,
        /// so the test shows it again before choosing FullMouse. The last check runs through
        /// Harness.InHost with this domain's configuration file.
        /// </summary>
        [Fact]
        public void OP30KeypadMapping()
        {
            OP30.OP30Mapping = OP30MappingEnum.Mouse;
            Assert.Equal("MouseMap.xml", Active());
            OP30.FullMouse();
            Assert.Equal("FullMouseMap.xml", Active());
            OP30.OP30Mapping = OP30MappingEnum.Mouse;
            Assert.Equal("FullMouseMap.xml", Active());

            OP30.OP30Mapping = OP30MappingEnum.Keyboard;
            Assert.Equal("KeyMap.xml", Active());
            Assert.False(CursorManager.Instance.IsCursorShowing);
            CursorManager.Instance.CursorShowing(true);
            OP30.OP30Mapping = OP30MappingEnum.FullMouse;
            Assert.Equal("FullMouseMap.xml", Active());
            Assert.Equal(OP30MappingEnum.FullMouse, OP30.OP30Mapping);
            Harness.InHost(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile, MissingKeyMapsAreNotUsed);
        }

        /// <summary>
        /// With the current directory moved to an empty temporary folder, FullMouse leaves no
        /// mapping active. The finally block restores the directory even if FullMouse throws, so
        /// later code resolves relative paths as before.
        /// </summary>
        private static void MissingKeyMapsAreNotUsed()
        {
            string folder = Environment.CurrentDirectory;
            Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "NoKeyMaps")).FullName;
            try
            {
                OP30.FullMouse();
            }
            finally
            {
                Environment.CurrentDirectory = folder;
            }
            Assert.Null(KeyMapping.Active);
        }

        /// <summary>
        /// With default settings IgnoreOP30 is true; neither FullMouse nor assigning Mouse loads a
        /// map, though the property still reports the value assigned.
        /// </summary>
        private static void IgnoredKeypadIsLeftAlone()
        {
            OP30.FullMouse();
            OP30.OP30Mapping = OP30MappingEnum.Mouse;
            Assert.Equal(OP30MappingEnum.Mouse, OP30.OP30Mapping);
            Assert.Null(KeyMapping.Active);
        }

        [Fact]
        public void AnIgnoredOP30KeypadIsNeitherLoadedNorSwitched()
        {
            Harness.Unconfigured(IgnoredKeypadIsLeftAlone);
        }

        /// <summary>
        /// Without configured values, Product falls back to Unknown and IgnoreOP30 to true.
        /// </summary>
        private static void UnsetSettingsTakeTheirDefaults()
        {
            Assert.Equal(ProductCode.Unknown, AppSettingsHelper.Product);
            Assert.True(AppSettingsHelper.IgnoreOP30);
        }

        /// <summary>
        /// These values come from the host's configuration file; the same properties are then read
        /// again through Harness.Unconfigured to check their defaults.
        /// </summary>
        [Fact]
        public void SettingsComeFromTheHostsConfigFile()
        {
            Assert.Equal("Free", AppSettingsHelper.InitialCursorType);
            Assert.Equal("StaticData", AppSettingsHelper.NavsuiteStaticDataDirectory);
            Assert.Equal(ProductCode.Marine, AppSettingsHelper.Product);
            Assert.False(AppSettingsHelper.IgnoreOP30);
            Harness.Unconfigured(UnsetSettingsTakeTheirDefaults);
        }

        /// <summary>
        /// A filter prefixes each line with its name and writes it only if its level passes:
        /// "Quiet" lets the error through but drops the warning and the line with no level. The
        /// default filter writes "{braces} kept" unchanged, so a message without arguments is not
        /// treated as a format string. An exception published through ExceptionManager also reaches
        /// the captured trace.
        /// </summary>
        [Fact]
        public void TraceLogFiltersWriteWhatTheirLevelPasses()
        {
            TraceLogFilter quiet = new TraceLogFilter("Quiet", "Errors only");
            using (TraceCapture trace = new TraceCapture())
            {
                quiet.WriteLine(System.Diagnostics.TraceLevel.Error, "error {0}", 1);
                quiet.WriteLine(System.Diagnostics.TraceLevel.Warning, "warning {0}", 2);
                quiet.WriteLine("info");
                TraceLogFilter.Default.WriteLine("{braces} kept");
                ExceptionManager.Publish(new InvalidOperationException("published"));

                Assert.Contains("Quiet: error 1", trace.Text);
                Assert.DoesNotContain("warning", trace.Text);
                Assert.DoesNotContain("info", trace.Text);
                Assert.Contains("Default: {braces} kept", trace.Text);
                Assert.Contains("published", trace.Text);
            }
        }
    }
}
