using System.Drawing;

namespace Torrimex.Navsuite.UICanvas
{
    // Receiver of synthesised mouse leave events
    //
    public interface ILeaveEventReceiver
    {
        void MouseExit();

        /// <summary>
        /// Compared against Cursor.Position, so it must be in screen coordinates.
        /// </summary>
        Rectangle Rectangle { get; }

        /// <summary>
        /// While this is false the sender skips the receiver entirely.
        /// </summary>
        bool IsValid();
    }

}
