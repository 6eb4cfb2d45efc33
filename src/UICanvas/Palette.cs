using System;
using System.Drawing;
using System.Collections;

namespace Torrimex.Navsuite.UICanvas
{
	/// <summary>
	/// Provides access to a set of colours labelled by an id. Colour sets can be
	/// grouped together by id. The settings can then be switched by id by calling
	/// Select. The data of all currently loaded colour sets can be cleared by
	/// calling ClearAll.
	/// </summary>
	public class Palette
	{
		public static void Create(object id, int[] colorDefs)
		{
			Palette p = new Palette(colorDefs);
			// The same id replaces the stored palette. _Current keeps pointing at the old one
			// until Select is called again.
			_Palettes[id] = p;
		}
		
		public static void Select(object id)
		{
			// A missing key yields null from the dictionary, which becomes an ArgumentException
			// here.
			Palette p = (Palette)_Palettes[id];
			if ( p == null ) throw new ArgumentException("Palette not found: " + id);
			_Current = p;
		}
		
		public static Color GetColor(int id)
		{
			// Select must have been called first, and id must be less than the number of colours
			// passed to Create.
			return _Current._Colors[id];
		}

		// Create a pen using the current palette and add it to the specified group
		// so it can be disposed all at once.
		//
		public static Pen CreatePen(ResourceGroup group, int id)
		{
			if ( group == null ) throw new ArgumentNullException();

			Pen pen = new Pen(GetColor(id));
			group.Add(pen);
			return pen;
		}

		// Create a brush using the current palette and add it to the specified group
		// so it can be disposed all at once.
		//
		public static SolidBrush CreateBrush(ResourceGroup group, int id)
		{
			if ( group == null ) throw new ArgumentNullException();

			SolidBrush brush = new SolidBrush(GetColor(id));
			group.Add(brush);
			return brush;
		}
		
		public static void ClearAll()
		{
			// _Current is not reset, so the selected palette keeps working after ClearAll.
			_Palettes.Clear();
		}

		private Palette(int[] colors)
		{
			_Colors = new Color[colors.Length];
			for (int i = 0; i < colors.Length; ++i )
			{
				// Each value is packed ARGB with alpha in the top byte, so 0x00FF0000 is a fully
				// transparent red.
				_Colors[i] = Color.FromArgb(colors[i]);
			}
		}

		private static Palette _Current;
		private static IDictionary _Palettes = new System.Collections.Specialized.HybridDictionary(7);
		private Color[] _Colors;	// Contains stored Color objects.
	}
}
