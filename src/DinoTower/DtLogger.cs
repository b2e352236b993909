/*
 * Static logging helpers that wrap a message in a Unity rich-text color tag chosen by severity and
 * send it to the Unity console. Each public Write_ method only picks a color and passes the
 * message and its format arguments on to colorWrite.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using __Debug = System.Diagnostics.Debug;
using UnityDebug = UnityEngine.Debug;

namespace Zensator.DinoTower
{
    public class DtLogger {
        public enum eLoggerTextColor {
            RED_ERROR = 0,
            YELLOW_NOTICE,
            GREEN_GAMELOGIC,
            BLACK_NORMAL,
            CYAN_TEST,
            BLUE,
        }


        public static void Write_ERROR(string log, params object[] args) {
            colorWrite(eLoggerTextColor.RED_ERROR, log, args);
        }

        public static void Write_NOTICE(string log, params object[] args) {
            colorWrite(eLoggerTextColor.YELLOW_NOTICE, log, args);
        }

        public static void Write_GameLogic(string log, params object[] args) {
            colorWrite(eLoggerTextColor.GREEN_GAMELOGIC, log, args);
        }

        public static void Write_TEST(string log, params object[] args) {
            colorWrite(eLoggerTextColor.CYAN_TEST, log, args);
        }

        public static void Write_NORMAL(string log, params object[] args) {
            colorWrite(eLoggerTextColor.BLACK_NORMAL, log, args);
        }

        /// <summary>
        /// Builds the colored text with a switch on col, then formats it and logs it in a single
        /// Debug.Log call.
        /// </summary>
        private static void colorWrite(eLoggerTextColor col, string log, params object[] args)
        {
            string appendColorTag = string.Empty;
            switch (col)
            {
                case eLoggerTextColor.BLACK_NORMAL: appendColorTag = "<color=black>" + log + "</color>"; break;
                case eLoggerTextColor.RED_ERROR: appendColorTag = "<color=red>" + log + "</color>"; break;
                case eLoggerTextColor.YELLOW_NOTICE: appendColorTag = "<color=yellow>" + log + "</color>"; break;
                case eLoggerTextColor.GREEN_GAMELOGIC: appendColorTag = "<color=green>" + log + "</color>"; break;
                case eLoggerTextColor.CYAN_TEST: appendColorTag = "<color=cyan>" + log + "</color>"; break;
            }
            // The tag is wrapped around the message before formatting, so placeholders in log are
            // filled from args afterwards: Write_ERROR("hp {0}", 5) logs "<color=red>hp
            // 5</color>".
            UnityDebug.Log(string.Format(appendColorTag, args));
        }
    }
}
