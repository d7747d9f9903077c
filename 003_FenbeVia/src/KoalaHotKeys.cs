/*
 * Holds the four text-window hotkey strings in static fields. Init loads them from the add-in's
 * config client, and each setter writes a changed value back under the same "HotKeys/..." key.
 * Init returns false and leaves the fields as empty strings when the client is missing. The
 * *KeyLog properties are copies taken by Init and are not updated by the setters.
 */
using System;

namespace FenbeVia
{
    public static class KoalaHotKeys
    {
        /// <summary>
        /// Starts as an empty string rather than null, so the setter's Equals call works even
        /// before Init has run.
        /// </summary>
        private static String _TWLeftMove = "";
        private static String _TWRightMove = "";
        private static String _TWListUp = "";
        private static String _TWListDown = "";

        public static String rightKeyLog { get; set; }
        public static String leftKeyLog { get; set; }
        public static String downKeyLog { get; set; }
        public static String upKeyLog { get; set; }

        public static String TWLeftMove
        {
            get
            {
                return KoalaHotKeys._TWLeftMove;
            }
            set
            {
                // Assigning the current value does nothing, so no config write happens.
                if (!_TWLeftMove.Equals(value))
                {
                    KoalaHotKeys._TWLeftMove = value;
                    Globals.ThisAddIn.client.SetConfigValue("HotKeys/TWLeftMove", _TWLeftMove);
                }
            }
        }
        public static String TWRightMove
        {
            get
            {
                return KoalaHotKeys._TWRightMove;
            }
            set
            {
                if (!_TWRightMove.Equals(value))
                {
                    KoalaHotKeys._TWRightMove = value;
                    Globals.ThisAddIn.client.SetConfigValue("HotKeys/TWRightMove", _TWRightMove);
                }
            }
        }
        public static String TWListUp
        {
            get
            {
                return KoalaHotKeys._TWListUp;
            }
            set
            {
                if (!_TWListUp.Equals(value))
                {
                    KoalaHotKeys._TWListUp = value;
                    Globals.ThisAddIn.client.SetConfigValue("HotKeys/TWListUp", _TWListUp);
                }
            }
        }
        public static String TWListDown
        {
            get
            {
                return KoalaHotKeys._TWListDown;
            }
            set
            {
                if (!_TWListDown.Equals(value))
                {
                    KoalaHotKeys._TWListDown = value;
                    Globals.ThisAddIn.client.SetConfigValue("HotKeys/TWListDown", _TWListDown);
                }
            }
        }
        /// <summary>
        /// Init assigns the backing fields directly, so loading values does not trigger the
        /// setters' config writes.
        /// </summary>
        public static Boolean Init()
        {
            if (Globals.ThisAddIn.client == null)
            {
                return false;
            }
            _TWLeftMove = Globals.ThisAddIn.client.GetConfigValue("HotKeys/TWLeftMove", "Ctrl+J");
            _TWRightMove = Globals.ThisAddIn.client.GetConfigValue("HotKeys/TWRightMove", "Ctrl+L");
            _TWListUp = Globals.ThisAddIn.client.GetConfigValue("HotKeys/TWListUp", "Ctrl+I");
            _TWListDown = Globals.ThisAddIn.client.GetConfigValue("HotKeys/TWListDown", "Ctrl+K");
            // These hold the values as loaded. After TWLeftMove changes from Ctrl+J to Ctrl+U,
            // leftKeyLog still reads Ctrl+J until Init runs again.
            leftKeyLog = _TWLeftMove;
            rightKeyLog = _TWRightMove;
            upKeyLog = _TWListUp;
            downKeyLog = _TWListDown;
            return true;
        }
    }
}
