using System;
using System.Windows.Forms;

namespace Torrimex.Navsuite.UICanvas.InteractionHandlers
{
	/// <summary>
	/// Interaction handler used when no view provides one.
	/// </summary>
	public class DefaultInteractionHandler : InteractionHandler
	{
		/// <summary>
		/// Passing true makes move, down and up report handled. Together with enter and leave, this
		/// handler accepts every event, which stops a CascadingIH loop.
		/// </summary>
		public DefaultInteractionHandler() : base(true)
		{
		}

		public override string TypeName
		{
			get { return "DefaultInteractionHandler"; }
		}

		/// <summary>
		/// Called when the mouse enters the canvas.
		/// Aims to cater for the case where a mouse leave event happens and then the
		/// mouse enters the canvas again.
		/// </summary>
		/// <param name="sender">The control sending the message.</param>
		/// <param name="ev">Event arguments.<br></br></param>
		/// <returns></returns>
		public override bool MouseEnter(object sender, EventArgs ev)
		{
			return true;
		}

		public override bool MouseLeave(object sender, EventArgs ev)
		{
			return true;
		}
	}
}
