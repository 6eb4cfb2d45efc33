/*
 * Declares the callback signature for frame-finished notifications and their arguments.
 */
using System;

namespace Torrimex.Navsuite.UICanvas
{
	public delegate void FrameFinishedEventHandler(object sender, FrameFinishedEventArgs e);
}
