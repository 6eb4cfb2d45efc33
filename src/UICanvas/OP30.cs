/*
 * Holds three key mappings, loaded from XML files in the working directory during type
 * initialisation unless IgnoreOP30 is set. Setting OP30Mapping activates the chosen mapping.
 * Exceptions raised in the setter are logged instead of being thrown.
 */
using System;
using System.IO;
using Welmelio.Pegasus.Keypad;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.Logging;

namespace Torrimex.Navsuite.UICanvas
{
	public static class OP30
	{
	    private static KeyMapping _OP30AsKeyboard;
		private static KeyMapping _OP30AsMouse;
		private static KeyMapping _OP30AsFullMouse;
		private static OP30MappingEnum _OP30Mapping;

		static OP30()
		{
			if (AppSettingsHelper.IgnoreOP30 == false)
			{
				try
				{
					// The files load in order. A failure stops the later ones, and any earlier
					// mappings stay loaded.
					_OP30AsKeyboard = new KeyMapping(Path.Combine(".", @"KeyMap.xml"));
					_OP30AsMouse = new KeyMapping(Path.Combine(".", @"MouseMap.xml"));
					_OP30AsFullMouse = new KeyMapping(Path.Combine(".", @"FullMouseMap.xml"));
				}
				catch (Exception exception)
				{
					TraceLogFilter.Default.WriteLine(System.Diagnostics.TraceLevel.Error,
                        "OP30 mapping file not found", exception.ToString());
				}
			}
		}

		public static void FullMouse()
		{
			// A mapping file that failed to load at start leaves its mapping null
			if (AppSettingsHelper.IgnoreOP30 == false && _OP30AsFullMouse != null)
			{
				_OP30AsFullMouse.UseThisMapping();
			}
		}

		public static OP30MappingEnum OP30Mapping
		{
			get { return _OP30Mapping; }
#pragma warning disable 168
			[System.Reflection.Obfuscation(Exclude = true)]
			set
			{
				try
				{
                    bool useOP30 = AppSettingsHelper.IgnoreOP30 == false;

					switch (value)
					{

						case OP30MappingEnum.Keyboard:
							// The cursor is hidden even when the mapping is already Keyboard,
							// before the early return.
							CursorManager.Instance.CursorShowing(false);

							// Setting the current value again returns without reapplying the
							// mapping.
							if (_OP30Mapping == OP30MappingEnum.Keyboard)
								return;

                            if (useOP30)
							_OP30AsKeyboard.UseThisMapping();

							break;

						case OP30MappingEnum.FullMouse:
							if (_OP30Mapping == OP30MappingEnum.FullMouse)
								return;

							if (useOP30)
								_OP30AsFullMouse.UseThisMapping();
							break;

						case OP30MappingEnum.Mouse:
							if (_OP30Mapping == OP30MappingEnum.Mouse)
								return;

                            if (useOP30)
								_OP30AsMouse.UseThisMapping();
							break;
					}
					// The value is stored only after the mapping call succeeds. If a mapping is
					// null because its file did not load, the call throws, the exception is
					// logged, and the previous value is kept.
					_OP30Mapping = value;
				}
				catch (Exception exception)
				{
					TraceLogFilter.Default.WriteLine(exception.ToString());
				}
			}
		}
	}
}
