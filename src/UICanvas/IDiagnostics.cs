namespace Torrimex.Navsuite.UICanvas
{
    // This interface defines the canvas diagnostics
    //
    public interface IDiagnostics
    {

	    // Check consistency of graphics layer
	    //
	    string CheckConsistency();
	    /// <summary>
	    /// Both operations hand back their outcome as a text report.
	    /// </summary>
	    string Repair();
    }

}
