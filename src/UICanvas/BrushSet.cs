using System.Drawing;
using System;

namespace Torrimex.Navsuite.UICanvas
{
	/// <summary>
	/// Contains a set of references to SolidBrush items referred to by
	/// the enumeration values of a class and the corresponding colors
	/// used to determine their color properties.
	/// </summary>
	public class BrushSet : IDisposable
	{
		/// <summary>
		/// Constructor. The int[] is a look up table matching
		/// each item to a colour.
		/// </summary>
		/// <param name="colorIDs"></param>
		public BrushSet(int[] colorIDs)
		{
			_ColorMap = colorIDs;
			_Group = new ResourceGroup();
		}

		/// <summary>
		/// Indexor to retrieve references to solid brushes in the set.
		/// </summary>
		/// <param name="i">Enumeration value (ie i) of a SolidBrush.</param>
		/// <returns>Reference to a SolidBrush.</returns>
		public Brush this[int i]
		{
			// Valid only after CreateBrushes has run; before that the array is null. i indexes the
			// colour map passed to the constructor.
			get { return _Brushes[i]; }
		}
		
		/// <summary>
		/// Create (or re-create) the brushes using the current palette.
		/// </summary>
		public void CreateBrushes()
		{
			// The first call builds one brush per colour map entry. Later calls only recolour the
			// existing brushes, so brushes already taken from the indexer show the new palette.
			if ( _Brushes == null )
			{
				_Brushes = new SolidBrush[_ColorMap.Length];
				for ( int i = 0; i < _Brushes.Length; ++i )
				{
					_Brushes[i] = Palette.CreateBrush(_Group, _ColorMap[i]);
				}
			}
			else
			{
				for ( int i = 0; i < _Brushes.Length; ++i )
				{
					_Brushes[i].Color = Palette.GetColor(_ColorMap[i]);
				}
			}
		}

		#region Implementation of IDisposable
		public void Dispose()
		{			
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool appCall)
		{
			// Clearing the group makes repeated Dispose calls do nothing.
			if ( _Group != null )
			{
				if (appCall) 
				{
					_Group.Dispose();
				}
				_Group = null;
			}
		}
		#endregion

		private ResourceGroup _Group;
		private SolidBrush[] _Brushes;
		private int[] _ColorMap;
	}
}
