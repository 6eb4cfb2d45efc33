using System;
using System.Configuration;

namespace Torrimex.Navsuite.Common
{
    /// <summary>
    /// The application's settings, read from the appSettings of its config file.
    /// </summary>
    public static class AppSettingsHelper
    {
        /// <summary>
        /// The name of the CursorType the cursor manager starts with.
        /// </summary>
        public static string InitialCursorType
        {
            get { return ConfigurationManager.AppSettings["InitialCursorType"]; }
        }

        /// <summary>
        /// The folder of the static data (cursors, ...).
        /// </summary>
        public static string NavsuiteStaticDataDirectory
        {
            get { return ConfigurationManager.AppSettings["NavsuiteStaticDataDirectory"]; }
        }

        /// <summary>
        /// The product the application is; Unknown when not set.
        /// </summary>
        public static ProductCode Product
        {
            get
            {
                string product = ConfigurationManager.AppSettings["Product"];
                if (product == null)
                    return ProductCode.Unknown;
                return (ProductCode)Enum.Parse(typeof(ProductCode), product);
            }
        }

        /// <summary>
        /// True when the OP30 keypad is not used; false when not set.
        /// </summary>
        public static bool IgnoreOP30
        {
            get
            {
                string ignore = ConfigurationManager.AppSettings["IgnoreOP30"];
                return ignore != null && bool.Parse(ignore);
            }
        }
    }
}
