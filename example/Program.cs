using System;
using System.Windows.Forms;
using Torrimex.Navsuite.UICanvas.InteractionHandlers;

namespace Torrimex.Navsuite.UICanvas.Example
{
    internal static class Program
    {
        /// <summary>
        /// Shows the example window; the first argument is the PolylineEditMode (Append when none).
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            PolylineEditMode mode = PolylineEditMode.Append;
            if (args.Length > 0)
                mode = (PolylineEditMode)Enum.Parse(typeof(PolylineEditMode), args[0], true);

            Application.Run(new ExampleForm(mode));
        }
    }
}
