using System;

namespace Torrimex.Navsuite.UICanvas
{
	public delegate void FrameFinishedEventHandler(object sender, FrameFinishedEventArgs e);

	public class FrameFinishedEventArgs : EventArgs
	{
		public FrameFinishedEventArgs()
		{
		}
	}
}
