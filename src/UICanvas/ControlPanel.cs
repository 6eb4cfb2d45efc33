using System;
using System.Windows.Forms;

namespace Torrimex.Navsuite.UICanvas
{
	/// <summary>
	/// ControlPanel abstract class.
	/// </summary>
	public abstract class ControlPanel : IDisposable
	{
		/// <summary>
		/// Initializes a new instance of the ControlPanel class.
		/// Abstract class.
		/// </summary>
		public ControlPanel()
		{
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		public void Dispose()
		{
		}
	}
}
