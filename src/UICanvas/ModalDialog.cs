using System;
using System.Windows.Forms;

namespace Torrimex.Navsuite.UICanvas
{
	/// <summary>
	/// ModalDialog abstract class.
	/// </summary>
	public abstract class ModalDialog : IDisposable
	{
		/// <summary>
		/// Initializes a new instance of the ModalDialog class.
		/// Abstract class.
		/// </summary>
		public ModalDialog()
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
