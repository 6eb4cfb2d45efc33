using System;
using System.Collections;
using System.Drawing;

namespace Torrimex.Navsuite.UICanvas
{
	/// <summary>
	/// Provides access to aggregations of fonts, bitmaps, cursors and other
	/// images labelled by an ID.
	/// The card returns references to items in the card which are looked up
	/// using an ID from an enumerated type.
	/// </summary>
	internal class CanvasTheme
	{
		public static void Create(object id, Font[] fonts, Image[] images)
		{
			CanvasTheme t = new CanvasTheme(fonts, images);
			// Creating under an existing id replaces that theme. Callers still see the old one
			// until Select is called again.
			_Themes[id] = t;
		}
		
		public static void Select(object id)
		{
			// The dictionary returns null for an unknown id, hence the explicit check.
			CanvasTheme t = (CanvasTheme) _Themes[id];
			if ( t == null ) throw new ArgumentException("Theme not found: " + id);
			_Current = t;
		}
		
		public static Font GetFont(int id)
		{
			return _Current._Fonts[id];
		}

		public static Image GetImage(int id)
		{
			return _Current._Images[id];
		}
		
		public static void ClearAll()
		{
			// The current theme is kept, so GetFont and GetImage keep working until the next
			// Select.
			_Themes.Clear();
		}

		private CanvasTheme(Font[] fonts, Image[] images)
		{
			_Fonts = fonts;
			_Images = images;
		}
		private static CanvasTheme _Current;
		private static IDictionary _Themes = new System.Collections.Specialized.HybridDictionary(7);
		
		Font[] _Fonts;
		Image[] _Images;
	}
}
