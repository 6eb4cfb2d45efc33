/*
 * Process-wide holder of the application's cursors and of the current cursor mode. The static
 * constructor builds the single instance and brackets it with SingletonRegistry state changes. The
 * private constructor reads the initial CursorType from app settings, requires a Cursors folder
 * under the static data directory and loads each .cur file, falling back to a stock Windows Forms
 * cursor when a load fails. CursorShowing keeps its own counter so that repeated show and hide
 * requests leave the OS display count balanced. HasFeature and MissingFeature test the CursorType
 * bits against CursorFeature flags.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Reflection;

using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.SingletonManagement;

namespace Torrimex.Navsuite.UICanvas
{

    public class CursorManager
    {

        // Singleton pattern
        //
        private static CursorManager _Instance;

        /// <summary>
        /// If the private constructor throws, for example on a missing Cursors folder, every access
        /// to Instance throws a TypeInitializationException instead of returning null.
        /// </summary>
        public static CursorManager Instance
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return _Instance;
            }
        }

        // Constructor
        //
        static CursorManager()
        {
            // The state goes to Instantiating before construction and to Instantiated only after
            // it; a throwing constructor leaves it at Instantiating.
            SingletonRegistry.SetInstantiationState(MethodInfo.GetCurrentMethod().DeclaringType, InstantiationState.Instantiating);

            _Instance = new CursorManager();

            SingletonRegistry.SetInstantiationState(MethodInfo.GetCurrentMethod().DeclaringType, InstantiationState.Instantiated);
        }


        // Rectangle Manager Cursors
        //
        //
        private Cursor _EmptyCursor;
        private Cursor _ViewCursor;
        private Cursor _EditCursor;
        private Cursor _QueryCursor;

        // Waypoint editor cursors
        //
        private Cursor _MoveCursor;
        private Cursor _DeleteCursor;

        private Cursor _MeasureCursor;

        private Cursor _CamAngleCursor;
        private Cursor _VScaleCursor;

        private Cursor _ScaleCursor;

        private Cursor _RotateCursor;
        private Cursor _PitchAndRotateCursor;

        private Cursor _RotateCursor2;
        private Cursor _PitchAndRotateCursor2;

        private Cursor _RadiusCursor;


        /// <summary>
        /// Count of Show or Hide calls this manager still owes: 0 means nothing outstanding, -1
        /// means one Hide is in effect; the code here only ever stores 0 or -1.
        /// </summary>
        private int _CursorShowing;

        private CursorType _CursorType;

        // Constructor
        //
        private CursorManager()
        {
            // Enum.Parse throws if the setting is not a CursorType name or number; e.g. "Canvas"
            // gives 5, meaning Clipped and MoveOver.
            _CursorType = (CursorType) Enum.Parse(typeof(CursorType), 
                                                  AppSettingsHelper.InitialCursorType);
            
            string cursorLocation = Path.Combine(AppSettingsHelper.NavsuiteStaticDataDirectory, "Cursors");

            DirectoryInfo dir = new DirectoryInfo(cursorLocation);

            // A missing folder is fatal for the whole manager, unlike a missing single file, which
            // only falls back.
            if (dir.Exists == false)
            {
                string msg = string.Format("Cursor Location {0} not found. Edit the config file.",
                                           cursorLocation);

                throw new ApplicationException(msg);
            }
            
            // Ensures a trailing backslash so file names can be appended directly, e.g.
            // "...\Cursors" becomes "...\Cursors\".
            if (cursorLocation[cursorLocation.Length-1] != '\\')
            {
                cursorLocation += '\\';
            }

            // Each load has its own try, so one bad or missing file only replaces that cursor; the
            // bare catch takes any exception.
            try
            {
                _EmptyCursor = new Cursor(cursorLocation + "empty.cur");
            }
            catch
            {
                _EmptyCursor = Cursors.Cross;
            }

            try
            {
                _ViewCursor = new Cursor(cursorLocation + "view.cur");
            }
            catch
            {
                _ViewCursor = Cursors.Cross;
            }
            try
            {
                _EditCursor = new Cursor(cursorLocation + "edit.cur");
            }
            catch
            {
                _EditCursor = Cursors.Cross;
            }
            try
            {
                _QueryCursor = new Cursor(cursorLocation + "query.cur");
            }
            catch
            {
                _QueryCursor = Cursors.Cross;
            }
            try
            {
                _MoveCursor = new Cursor(cursorLocation + "move.cur");
            }
            catch
            {
                _MoveCursor = Cursors.Cross;
            }
            try
            {
                _DeleteCursor = new Cursor(cursorLocation + "delete.cur");
            }
            catch
            {
                _DeleteCursor = Cursors.Cross;
            }
            try
            {
                _MeasureCursor = new Cursor(cursorLocation + "measure.cur");
            }
            catch
            {
                _MeasureCursor = Cursors.Cross;
            }
            try
            {
                // The camera-angle cursor loads from pitch.cur, and each fallback below is chosen
                // per cursor rather than always Cross.
                _CamAngleCursor = new Cursor(cursorLocation + "pitch.cur");
            }
            catch
            {
                _CamAngleCursor = Cursors.SizeNS;
            }
            try
            {
                _VScaleCursor = new Cursor(cursorLocation + "vscale.cur");
            }
            catch
            {
                _VScaleCursor = Cursors.UpArrow;
            }
            try
            {
                _ScaleCursor = new Cursor(cursorLocation + "scale.cur");
            }
            catch
            {
                _ScaleCursor = Cursors.NoMoveVert;
            }
            try
            {
                _RotateCursor = new Cursor(cursorLocation + "rotate.cur");
            }
            catch
            {
                _RotateCursor = Cursors.SizeWE;
            }
            try
            {
                _PitchAndRotateCursor = new Cursor(cursorLocation + "pitchrotate.cur");
            }
            catch
            {
                _PitchAndRotateCursor = Cursors.SizeAll;
            }
            try
            {
                _RotateCursor2 = new Cursor(cursorLocation + "rotate2.cur");
            }
            catch
            {
                _RotateCursor2 = Cursors.SizeWE;
            }
            try
            {
                _PitchAndRotateCursor2 = new Cursor(cursorLocation + "pitchrotate2.cur");
            }
            catch
            {
                _PitchAndRotateCursor2 = Cursors.SizeAll;
            }
            try
            {
                _RadiusCursor = new Cursor(cursorLocation + "radius.cur");
            }
            catch
            {
                _RadiusCursor = Cursors.Cross;
            }
        }


        public Cursor EmptyCursor { get { return _EmptyCursor; } }
        public Cursor ViewCursor { get { return _ViewCursor; } }
        public Cursor EditCursor { get { return _EditCursor; } }
        public Cursor QueryCursor { get { return _QueryCursor; } }

        public Cursor MoveCursor { get { return _MoveCursor; } }
        public Cursor DeleteCursor { get { return _DeleteCursor; } }

        public Cursor MeasureCursor { get { return _MeasureCursor; } }
        public Cursor CamAngleCursor { get { return _CamAngleCursor; } }
        public Cursor VScaleCursor { get { return _VScaleCursor; } }

        public Cursor ScaleCursor { get { return _ScaleCursor; } }
        public Cursor RotateCursor { get { return _RotateCursor; } }
        public Cursor PitchAndRotateCursor { get { return _PitchAndRotateCursor; } }
        public Cursor RotateCursor2 { get { return _RotateCursor2; } }
        public Cursor PitchAndRotateCursor2 { get { return _PitchAndRotateCursor2; } }
        public Cursor RadiusCursor { get { return _RadiusCursor; } }

        public bool IsCursorShowing
        {
            // True when nothing is outstanding; false only after a hide request left the counter
            // at -1.
            get { return _CursorShowing >= 0; }
        }

        public void CursorShowing( bool show)
        {
            // A call to Cursor.Hide() involves a Win32 call to ShowCursor() and decrements
            // a reference counter in the OS.

            // A call to Cursor.Show() involves a Win32 call to ShowCursor() and increments
            // a reference counter in the OS.

            // a call to 're-set' the the cursor involves a Wind32 call to SetCursor() with
            // the current cursor as a parameter.

            // In some OEM's (ie <INTER-2006-075: Display glitches when switching from map to
            // menu.>) these calls are botched somewhere. So csan we be smart and minimise
            // calls to Cursor.Show() and Cursor.Hide() and see if that makes the botch
            // disappear.

            // pre less than zero, then show

            if( _CursorShowing > 0)
            {
                // Unwinds any positive count with matching Hide calls, e.g. 2 gives two Hide
                // calls.
                for( ; _CursorShowing > 0 ; _CursorShowing--)
                {
                    Cursor.Hide();
                }
            }
            else
            {
                // Don't worry about overflowing the cursor count if we have an unbalanced set
                // of calls to CursorShowing().

                for( ; _CursorShowing < 0 ; _CursorShowing++)
                {
                    // Undoes an earlier hide, e.g. -1 gives one Show, which returns the OS count
                    // to where it was before that hide.
                    Cursor.Show();                    
                }
            }

            // After unwinding, show leaves nothing outstanding and hide issues exactly one Hide;
            // two hide requests in a row therefore give Hide, Show, Hide, so the OS count drops by
            // only one.
            if( show == true)
            {
                _CursorShowing = 0;
            }
            else
            {
                Cursor.Hide();
                _CursorShowing = -1;
            }
        }


        public bool HasFeature(CursorFeature features)
        {
            // True if any requested bit is set, e.g. Free (6) with Drag gives true and Canvas (5)
            // with Drag gives false.
            return ((int)_CursorType & (int)features) != 0;
        }

        public bool MissingFeature(CursorFeature features)
        {
            // True only when none of the requested bits are set, the exact opposite of HasFeature
            // for the same argument.
            return ((int)_CursorType & (int)features) == 0;
        }

        public CursorType CursorType
        {
            get
            {
                return _CursorType;
            }
            set
            {
                // Changing the mode loads no cursors; it only changes what later HasFeature and
                // MissingFeature calls return.
                _CursorType = value;
            }
        }
    }

}
