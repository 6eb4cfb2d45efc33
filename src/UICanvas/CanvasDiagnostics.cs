/*
 * Abstract base for canvas consistency checks that collect numbered error lines into one text
 * report. A subclass calls StartReport, then any of the Assert helpers, which look up layers and
 * shapes on the shared _Canvas and call Error for each mismatch, then EndReport to take the text.
 * Error needs an open report: outside a StartReport/EndReport pair the builder is null and
 * appending throws. Codes 101 to 109 tell the kind of mismatch apart.
 */
using System;
using System.Collections;
using System.Text;
using System.Reflection;

namespace Torrimex.Navsuite.UICanvas
{
    public abstract class CanvasDiagnostics
    {
        // Error report
        //
        private StringBuilder _Report;
        /// <summary>
        /// Every layer lookup in the Assert helpers goes through this canvas, which only the
        /// constructor sets.
        /// </summary>
        protected Canvas _Canvas;

        // Constructor
        //
        protected CanvasDiagnostics(Canvas canvas)
        {
            _Canvas = canvas;
        }

        // Reports
        //
        protected void StartReport()
        {
            _Report = new StringBuilder();
        }
        protected string EndReport()
        {
            // The builder is cleared after reading, so each report needs its own StartReport and a
            // second EndReport in a row throws.
            string report = _Report.ToString();
            _Report = null;
            return report;
        }

        protected void Error(int n, string fmt, params object[] text)
        {
            // Each error becomes one line, e.g. Error(104, "Layer Roads: does not exist") appends
            // "104: Layer Roads: does not exist" and a newline.
            _Report.AppendFormat("{0}: {1}{2}", n, string.Format(fmt, text), Environment.NewLine);
        }

        // Protected layer operations
        //
        protected Layer AssertDefaultLayerSettings(string layerName)
        {
            // The default expectation is a layer that exists, is findable and is enabled.
            return AssertLayerSettings(layerName, LayerSetting.On, LayerSetting.On, LayerSetting.On);
        }
        protected Layer AssertLayerSettings(string layerName, LayerSetting existence, LayerSetting findable, LayerSetting enabled)
        {
            string pfx = "Layer " + layerName + ": ";

            Layer layer = _Canvas.GetLayer(layerName);

            // With DontCare neither existence branch runs, but the status checks below still run
            // whenever the layer is found.
            if (existence == LayerSetting.Off)
            {
                // Existence
                //
                if (layer != null)
                {
                    Error(103, pfx + "exists");
                }
            }
            else if (existence == LayerSetting.On && layer == null)
            {
                Error(104, pfx + "does not exist");
            }

            // Status
            //
            if (layer != null)
            {
                // Findable and enabled are each compared only against On or Off, so DontCare
                // accepts either state; e.g. a disabled layer checked with enabled On gives error
                // 108.
                if (layer.Findable && findable == LayerSetting.Off)
                {
                    Error(105, pfx + "findable");
                }
                if (!layer.Findable && findable == LayerSetting.On)
                {
                    Error(106, pfx + "not findable");
                }
                if (layer.Enabled && enabled == LayerSetting.Off)
                {
                    Error(107, pfx + "enabled");
                }
                if (!layer.Enabled && enabled == LayerSetting.On)
                {
                    Error(108, pfx + "disabled");
                }
            }

            // Returns the found layer, or null when absent, so callers can go on to the shape
            // assertions with it.
            return layer;
        }

        // Protected shape operations
        //
        [Obfuscation(Feature = "renaming")]
        protected enum LayerSetting
        {
            /// <summary>
            /// DontCare is 0 and matches none of the Off/On comparisons above.
            /// </summary>
            DontCare = 0, Off, On
        }

        /// <summary>
        /// Matches by reference equality, so only the one given shape instance is found.
        /// </summary>
        protected class SearchShape : Layer.ISearch
        {
            private IShape _Shape;
            public SearchShape(IShape sh)
            {
                _Shape = sh;
            }
            public bool Match(IShape shape)
            {
                return shape == _Shape;
            }
        }

        protected void AssertShapeType(Layer ly, Type type)
        {
            // Not really nessesary because is the layer is search for that
            // type only then only that type will be found in it
            //
            string pfx;

            IList list = ly.FindAll();
            // Every shape must be assignable to type, so subclasses pass; each one that is not
            // yields its own error 109.
            foreach (IShape sh in list)
            {
                if (!type.IsAssignableFrom(sh.GetType()))
                {
                    pfx = "Layer " + ly.Name + ": expected " + type.FullName + " but found " + sh.GetType().FullName;
                    Error(109, pfx);
                }
            }
        }
        protected void AssertShapeCount(Layer layer, Type type, int min, int max)
        {
            string pfx;

            IList list = new ArrayList();
            // Counts only the shapes the TypeSearch matches; the bounds are inclusive, e.g. min 1
            // and max 1 gives 101 for 0 shapes and 102 for 2.
            layer.Find(new Layer.TypeSearch(type), list);

            pfx = string.Format("Layer {0}: count {1} = {2}", layer.Name, type.Name, list.Count);
            if (list.Count < min)
            {
                Error(101, pfx);
            }
            else if (list.Count > max)
            {
                Error(102, pfx);
            }
        }
    }

}
