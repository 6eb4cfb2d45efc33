/*
 * Contract for the object that owns the canvas, the current interaction handler and a navigable
 * set of AppViews, and that takes the canvas mouse events; it holds no behaviour of its own.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Torrimex.Navsuite.UICanvas.InteractionHandlers;

namespace Torrimex.Navsuite.UICanvas
{
    // This interface defines the view handler
    //
    public interface IViewHandler
    {

	    // The canvas
	    //
	    Canvas Canvas { get; }

	    // The interaction handler
	    //
	    InteractionHandler CurrentInteractionHandler { get; }

	    // The current view
	    //
	    AppView CurrentView { get; }
		
	    // Change the views
	    //
	    void Push( AppView view);
	    void Pop();
	    void ReturnToMainMenu();
	    int Depth{ get; }
	    int Find( string viewName);

	    // Events
	    //
	    void MouseEnter( object sender, EventArgs e);
	    /// <summary>
	    /// These signatures match EventHandler and MouseEventHandler, so the methods can be
	    /// subscribed directly to Windows Forms control mouse events.
	    /// </summary>
	    void MouseLeave( object sender, EventArgs e);
	    void MouseMove( object sender, MouseEventArgs e);
	    void MouseDown( object sender, MouseEventArgs e);
	    void MouseUp( object sender, MouseEventArgs e);

	    void SetMenuMode(bool menuMode);

	    // Query
	    //
	    Rectangle CursorClippingRectangle();
        bool SimDown { get; set; }
    }

}
