using System;
using System.Reflection;
using System.Windows.Forms;
using Torrimex.Navsuite.Geo;

namespace Torrimex.Navsuite.UICanvas
{
    /// <summary>
    /// Areas of the canvas, combined from row and column range flags
    /// </summary>
    [Obfuscation(Feature = "renaming")]
    [Flags]
    public enum CanvasArea {
        None        =  0,
        /// <summary>
        /// Each area is a row flag ORed with a column flag. For example, TopLeft 17 = RangeTop 0x01
        /// | RangeLeft 0x10, and BottomRight 68 = RangeBottom 0x04 | RangeRight 0x40. Rows sit in
        /// the low nibble and columns in the high nibble.
        /// </summary>
        TopLeft     = 17,
        Top         = 33,
        TopRight    = 65,
        Left        = 18,
        Center      = 34,
        Right       = 66,
        BottomLeft  = 20,
        Bottom      = 36,
        BottomRight = 68,
        // 16bit, bit flags
        RangeTop    = 0x01,
        RangeMiddle = 0x02,
        RangeBottom = 0x04,
        RangeLeft   = 0x10,
        RangeCenter = 0x20,
        RangeRight  = 0x40,
    };

    [Obfuscation(Feature = "renaming")]
    [Flags]
    public enum CursorFeature
    {
        Clipped  = 1,
        Drag     = 2,
        MoveOver = 4
    }
    
    [Obfuscation( Feature = "renaming")]
    public enum CursorType
    {
        /// <summary>
        /// The values are CursorFeature bit combinations, so HasFeature can AND them directly. For
        /// example, Free 6 = Drag 2 | MoveOver 4.
        /// </summary>
        Free   = 6, // Drag | MoveOver
        Touch  = 2, // Drag
        Canvas = 5  // Clipped | MoveOver
    }

    public enum FrameMode
    {
        Standard,	// Create new graphics context and draw background
        Shrink,	    // Create new graphics context for center only
        Extend,	    // Create new graphics context for border & don't draw background
        Free,		// Follow the cursor, canvas aspect not kept
        Center		// Pass existing graphics context, no background
    };

}
